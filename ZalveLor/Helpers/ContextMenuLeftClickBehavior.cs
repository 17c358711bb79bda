/*
 * Makes an element open its ContextMenu on a left click when IsLeftClickEnabled is set. Buttons
 * are hooked through Click and other elements through MouseLeftButtonUp, both into the same
 * handler. That handler gives the menu a DataContext, copies the ContextMenuService placement
 * values onto it and opens it. For a ToggleButton the menu follows IsChecked. CheckMenuClose then
 * polls through DispatcherTimeout until the menu is shut and the pointer is away, and copies the
 * menu's open state back into IsChecked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZalveLor.Helpers
{
    public static class ContextMenuLeftClickBehavior
    {
        public static readonly DependencyProperty IsLeftClickEnabledProperty =
        DependencyProperty.RegisterAttached("IsLeftClickEnabled", typeof(bool), typeof(ContextMenuLeftClickBehavior), new UIPropertyMetadata(false, OnIsLeftClickEnabledChanged));

        public static bool GetIsLeftClickEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLeftClickEnabledProperty);
        }
        public static void SetIsLeftClickEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLeftClickEnabledProperty, value);
        }

        private static void OnIsLeftClickEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                if (e.NewValue is bool && (bool)e.NewValue)
                {
                    // ButtonBase elements are hooked on Click; the shared handler takes
                    // RoutedEventArgs, which the MouseButtonEventHandler used by MouseLeftButtonUp
                    // also accepts through delegate variance.
                    if (fe is ButtonBase b)
                    {
                        b.Click += OnMouseLeftButtonUp;
                    }
                    else
                    {
                        fe.MouseLeftButtonUp += OnMouseLeftButtonUp;
                    }
                }
                else
                {
                    if (fe is ButtonBase b)
                    {
                        b.Click -= OnMouseLeftButtonUp;
                    }
                    else
                    {
                        fe.MouseLeftButtonUp -= OnMouseLeftButtonUp;
                    }
                }
            }
        }

        private static void CheckMenuClose(ToggleButton button)
        {
            if(button.ContextMenu == null)
            {
                return;
            }

            if (button.ContextMenu.IsOpen || button.IsMouseOver)
            {
                // Re-checks every 50 ms while the menu is open or the pointer is over the button,
                // so IsChecked is not synced in the middle of the interaction.
                DispatcherTimeout.Timeout(TimeSpan.FromMilliseconds(50), () => { CheckMenuClose(button); });
            }
            else
            {
                if (button.ContextMenu.IsOpen != button.IsChecked)
                {
                    button.IsChecked = button.ContextMenu.IsOpen;
                }
            }
        }


        private static void OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe && fe.ContextMenu != null)
            {
                // The menu lives outside the element's tree; when it has no DataContext, it is
                // bound to the element's DataContext object as it is now, and a menu that already
                // has one keeps it.
                if(fe.ContextMenu.DataContext == null)
                {
                    fe.ContextMenu.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding()
                    {
                        Source = fe.DataContext
                    });
                }
                fe.ContextMenu.PlacementTarget = fe;
                fe.ContextMenu.Placement = (PlacementMode)fe.GetValue(ContextMenuService.PlacementProperty);
                fe.ContextMenu.HorizontalOffset = (double)fe.GetValue(ContextMenuService.HorizontalOffsetProperty);
                fe.ContextMenu.VerticalOffset = (double)fe.GetValue(ContextMenuService.VerticalOffsetProperty);

                //特殊情况：存在ToggleButton，按下Icon按钮时，ContextMenu会自动弹出，因此手动关闭并调整IsChecked
                var val = fe as ToggleButton;
                if (val != null)
                {
                    // Checking the toggle opens the menu and unchecking it closes it; the poll
                    // then unchecks the toggle once the menu has been dismissed some other way.
                    val.ContextMenu.IsOpen = val.IsChecked.GetValueOrDefault();
                    CheckMenuClose(val);
                }
                else
                {
                    fe.ContextMenu.IsOpen = true;
                }
            }
        }

    }

}
