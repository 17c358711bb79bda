/*
 * Attached properties that animate a WPF ProgressBar or a CustomProgressBar, and ignore every
 * other element type. Setting AnimationDuration starts a climb to 99 (or 0.99), and the value
 * stays there when the climb ends. Setting Finish to true then runs the last stretch to the full
 * value over DELAY milliseconds. Success switches a CustomProgressBar's foreground between
 * NormalColor and FailColor, and on failure it freezes the bar where it stands. ProgressBar values
 * are treated as a 0–100 scale and CustomProgressBar Progress as a 0–1 scale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZalveLor.Controls.ProgressBar;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// 给ProgressBar提供简易动画
    /// 注意：动画完成后必须加上Finish或者另外处理动画机制, 因为动画有记忆, 不做处理的话会导致动画失效
    /// </summary>
    public class AnimationHelper : DependencyObject
    {
        /// <summary>
        /// Length in milliseconds of the Finish animation. Because it is a public static field,
        /// changing it affects every later Finish on every bar.
        /// </summary>
        public static int DELAY = 500;

        /// <summary>
        /// The default, Automatic, has no time span, so the handler does nothing until a positive
        /// TimeSpan is assigned. Assigning the same value again raises no change and does not
        /// restart the animation.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.RegisterAttached(
                "AnimationDuration",
                typeof(Duration),
                typeof(AnimationHelper),
                new PropertyMetadata(Duration.Automatic, OnAnimationDurationChanged));

        public static Duration GetAnimationDuration(DependencyObject obj)
        {
            return (Duration)obj.GetValue(AnimationDurationProperty);
        }

        public static void SetAnimationDuration(DependencyObject obj, Duration value)
        {
            obj.SetValue(AnimationDurationProperty, value);
        }

        private static void OnAnimationDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var duration = (Duration)e.NewValue;
            // Automatic, Forever, and zero or negative spans all stop here.
            if (!duration.HasTimeSpan || duration.TimeSpan.TotalSeconds <= 0)
                return;

            var bar = d as ProgressBar;

            if (bar != null)
            {
                // A bar at or above 99 restarts from 0; otherwise the climb continues from the
                // current value. For example, Value 40 with a 3 s duration animates from 40 to 99
                // over 3 s.
                var animationFrom = bar.Value >= 99 ? 0 : bar.Value;
                bar.BeginAnimation(RangeBase.ValueProperty, new DoubleAnimation(animationFrom, 99, duration));
                return;
            }

            // Reached only when the element is not a ProgressBar. The same rule applies on a 0–1
            // scale, so Progress 0.995 restarts from 0.
            var bar2 = d as CustomProgressBar;

            if (bar2 != null)
            {
                var animationFrom = bar2.Progress >= 0.99 ? 0 : bar2.Progress;
                bar2.BeginAnimation(CustomProgressBar.ProgressProperty, new DoubleAnimation(animationFrom, 0.99, duration));
            }
        }

        public static readonly DependencyProperty FinishProperty =
            DependencyProperty.RegisterAttached(
                "Finish",
                typeof(bool),
                typeof(AnimationHelper),
                new PropertyMetadata(false, OnFinishChanged));

        public static bool GetFinish(DependencyObject obj)
        {
            return (bool)obj.GetValue(FinishProperty);
        }

        public static void SetFinish(DependencyObject obj, bool value)
        {
            obj.SetValue(FinishProperty, value);
        }

        /// <summary>
        /// Only a change to true acts, so Finish must go back to false before it can run again.
        /// </summary>
        private static void OnFinishChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
                return;


            var bar = d as ProgressBar;
            if (bar != null)
            {
                // Starts from the current, possibly still animated, value, so a climb toward 99 is
                // replaced midway and the bar runs to 100 in DELAY ms.
                bar.BeginAnimation(RangeBase.ValueProperty, new DoubleAnimation(bar.Value, 100, new Duration(TimeSpan.FromMilliseconds(DELAY))));
                return;
            }

            var bar2 = d as CustomProgressBar;
            if (bar2 != null)
            {
                bar2.BeginAnimation(CustomProgressBar.ProgressProperty, new DoubleAnimation(bar2.Progress, 1, new Duration(TimeSpan.FromMilliseconds(DELAY))));
            }
        }

        /// <summary>
        /// Registered without default metadata, so both brushes are null until set;
        /// OnSuccessChanged assigns whatever they hold.
        /// </summary>
        public static readonly DependencyProperty NormalColorProperty =
            DependencyProperty.RegisterAttached(
                "NormalColor",
                typeof(Brush),
                typeof(AnimationHelper));

        public static readonly DependencyProperty FailColorProperty =
            DependencyProperty.RegisterAttached(
                "FailColor",
                typeof(Brush),
                typeof(AnimationHelper));

        public static Brush GetNormalColor(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalColorProperty);
        }

        public static void SetNormalColor(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalColorProperty, value);
        }

        public static Brush GetFailColor(DependencyObject obj)
        {
            return (Brush)obj.GetValue(FailColorProperty);
        }

        public static void SetFailColor(DependencyObject obj, Brush value)
        {
            obj.SetValue(FailColorProperty, value);
        }

        /// <summary>
        /// Defaults to true, so the handler first acts when Success becomes false. Only
        /// CustomProgressBar is handled.
        /// </summary>
        public static readonly DependencyProperty SuccessProperty =
            DependencyProperty.RegisterAttached(
                "Success",
                typeof(bool),
                typeof(AnimationHelper),
                new PropertyMetadata(true, OnSuccessChanged));

        public static bool GetSuccess(DependencyObject obj)
        {
            return (bool)obj.GetValue(SuccessProperty);
        }

        public static void SetSuccess(DependencyObject obj, bool value)
        {
            obj.SetValue(SuccessProperty, value);
        }

        private static void OnSuccessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bar2 = d as CustomProgressBar;
            if (bar2 != null)
            {
                if ((bool)e.NewValue)
                {
                    bar2.ForgroundColor = GetNormalColor(d);
                }
                else
                {
                    // The animated value is read before the animation is removed, then written
                    // back as a local value. This way the bar stops where it was instead of
                    // dropping to its base value.
                    var progress = bar2.Progress;
                    bar2.BeginAnimation(CustomProgressBar.ProgressProperty, null);
                    bar2.Progress = progress;
                    bar2.ForgroundColor = GetFailColor(d);
                }
            }
        }
    }
}
