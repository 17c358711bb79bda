/*
 * Adds a cool-down to controls through the CoolDown attached property. After the control's trigger
 * event fires, its IsEnabled (or CdEnable) property is held false for the given number of seconds.
 * The trigger event is Click by default and SelectionChanged for Selector-derived controls, looked
 * up through EventDict. Each change of CoolDown replaces the control's previous cool-down
 * EventTrigger, which carries the private IsCoolDownTrigger mark, with a new one that runs a
 * Storyboard. A value of zero or less only removes that trigger. DoubleClickCheck is a separate
 * static check that spots a repeat on the same object within 300 ms, using state shared by all
 * callers.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using ZalveLor.Controls.CustomButton;
using CustomButton = ZalveLor.Controls.CustomButton.CustomButton;
using System.Collections.Generic;

namespace ZalveLor.Helpers
{
    public class CdHelper
    {
        /// <summary>
        /// Last object passed to DoubleClickCheck, compared by reference with the next call's
        /// argument.
        /// </summary>
        private static object _clickObj = null;

        /// <summary>
        /// Marks the EventTrigger that OnSetCoolDown adds, so that only this one is removed again.
        /// </summary>
        private static readonly DependencyProperty IsCoolDownTriggerProperty =
            DependencyProperty.RegisterAttached("IsCoolDownTrigger", typeof(bool), typeof(CdHelper), new PropertyMetadata(false));

        //静默时间
        public static readonly DependencyProperty CoolDownProperty =
            DependencyProperty.RegisterAttached("CoolDown", typeof(double), typeof(CdHelper), new FrameworkPropertyMetadata(OnSetCoolDown));

        public static void SetCoolDown(UIElement element, double value)
        {
            element.SetValue(CoolDownProperty, value);
        }

        public static double GetCoolDown(UIElement element)
        {
            return (double)element.GetValue(CoolDownProperty);
        }

        public static void OnSetCoolDown(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var oldValue = (double)e.OldValue;
            var newValue = (double)e.NewValue;
            //点击触发事件类型
            var targetEvent = ButtonBase.ClickEvent;
            // A key type that the sender derives from or implements overrides the ButtonBase.Click
            // default, so a ListBox or ComboBox uses SelectionChanged.
            foreach (var type in EventDict.Keys)
            {
                if (type.IsAssignableFrom(sender.GetType()))
                {
                    targetEvent = EventDict[type];
                    break;
                }
            }

            if (newValue > 0)
            {
                //IsEnabled属性
                string enableProperty = "IsEnabled";
                // These controls get their CdEnable property animated instead of IsEnabled, which
                // changes the storyboard's target path for them.
                if (sender is CustomButton ||
                    sender is SimpleImageButton ||
                    sender is FlatButton ||
                    sender is ZalveLor.Controls.ImageTextButton ||
                    sender is SvgImageButton)
                {
                    enableProperty = "CdEnable"; //CustomButton不能真正禁用按钮，只有invisible，不可点击外观未消失
                }

                //动画时间轴
                BooleanAnimationUsingKeyFrames timeline = new BooleanAnimationUsingKeyFrames();
                Storyboard.SetTargetProperty(timeline, new PropertyPath(enableProperty));
                timeline.KeyFrames.Add(new DiscreteBooleanKeyFrame()
                {
                    KeyTime = TimeSpan.FromSeconds(0.0),
                    Value = false
                });
                // Example: CoolDown = 1.5 sets the target property to false at the moment the
                // event fires and back to true 1.5 seconds later.
                timeline.KeyFrames.Add(new DiscreteBooleanKeyFrame()
                {
                    KeyTime = TimeSpan.FromSeconds(newValue),
                    Value = true
                });
                Storyboard story = new Storyboard();
                story.Children.Add(timeline);
                //移除旧动画
                TryRemoveCoolDownTrigger(sender as FrameworkElement, targetEvent);
                //添加动画
                EventTrigger trigger = new EventTrigger { RoutedEvent = targetEvent };
                trigger.SetValue(IsCoolDownTriggerProperty, true);
                trigger.Actions.Add(new BeginStoryboard { Storyboard = story });
                (sender as FrameworkElement).Triggers.Add(trigger);
            }
            else
            {
                TryRemoveCoolDownTrigger(sender as FrameworkElement, targetEvent);
            }
        }

        /// <summary>
        /// Removes only the last cool-down EventTrigger on the given event; the control's own
        /// triggers stay.
        /// </summary>
        private static void TryRemoveCoolDownTrigger(FrameworkElement element, RoutedEvent evt)
        {
            TriggerBase coolDownTrigger = null;
            foreach (TriggerBase trigger in element.Triggers)
            {
                if (trigger is EventTrigger && (trigger as EventTrigger).RoutedEvent == evt && (bool)trigger.GetValue(IsCoolDownTriggerProperty))
                {
                    coolDownTrigger = trigger;
                }
            }
            if (coolDownTrigger != null)
            {
                element.Triggers.Remove(coolDownTrigger);
            }
        }

        /// <summary>
        /// Scanned by OnSetCoolDown in enumeration order, where the first assignable type wins;
        /// types not covered fall back to ButtonBase.ClickEvent.
        /// </summary>
        private static Dictionary<System.Type, RoutedEvent> EventDict = new Dictionary<System.Type, RoutedEvent>
        {
            { typeof(Selector), Selector.SelectionChangedEvent }
        };

        /// <summary>
        /// Time of the last recorded click in DateTime ticks; it is shared by every caller and
        /// reset to 0 after a double click is reported.
        /// </summary>
        private static long _clicktime = 0;
        /// <summary>
        /// DoubleClick 保护
        /// 同一按钮连续点击0.3秒内
        /// </summary>
        /// <returns></returns>
        public static bool DoubleClickCheck(object clickObj)
        {
            //Tick 为100纳秒
            long updateTime = System.DateTime.Now.Ticks;
            bool isDoubleClick = false;
            //双击300毫秒
            if (updateTime - CdHelper._clicktime < 3000000 && clickObj == CdHelper._clickObj)
            {
                // 3,000,000 ticks of 100 ns is 300 ms. Example: the same button at t=0 returns
                // false, at 0.2 s returns true and resets the time to 0, so a third click at 0.35
                // s returns false again instead of chaining.
                isDoubleClick = true;
                CdHelper._clicktime = 0;
            }
            else
            {
                // A different object, or the same one after 300 ms, starts a new window from this
                // click.
                CdHelper._clicktime = updateTime;
            }
            _clickObj = clickObj;

            return isDoubleClick;
        }

    }
}
