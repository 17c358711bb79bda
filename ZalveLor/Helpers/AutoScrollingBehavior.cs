/*
 * Keeps a TextBox scrolled to its end while the user has it scrolled to the bottom. On each text
 * change the behavior moves focus off the TextBox to the nearest focusable parent, or clears
 * keyboard focus if there is none. It then finds the ScrollViewer inside the TextBox and listens
 * to its ScrollChanged events, which keep IsScrolledDown current. A later change of UpdateTrigger
 * scrolls to the end only if IsScrolledDown is true, so a user who scrolled up stays where they
 * are. UpdateTrigger does nothing until the first text change has located the ScrollViewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ZalveLor.Helpers
{
    public class AutoScrollingBehavior : Behavior<TextBox>
    {

        /// <summary>
        /// Update does not inspect the value; any change of the bound value is only a signal to run
        /// Update.
        /// </summary>
        public static readonly DependencyProperty UpdateTriggerProperty =
            DependencyProperty.Register("UpdateTrigger", typeof(object), typeof(AutoScrollingBehavior), new UIPropertyMetadata(Update));
        public object UpdateTrigger
        {
            get { return GetValue(UpdateTriggerProperty); }
            set { SetValue(UpdateTriggerProperty, value); }
        }

        // BeenSetToScrollIfReady
        public static readonly DependencyProperty IsScrolledDownProperty =
            DependencyProperty.Register("IsScrolledDown", typeof(bool), typeof(AutoScrollingBehavior), new UIPropertyMetadata(false));

        /// <summary>
        /// Tolerance for comparing VerticalOffset with ScrollableHeight, both doubles that may not
        /// land exactly on the same number.
        /// </summary>
        private double precision = 0.001;

        public ScrollViewer TextBoxScroll;

        public AutoScrollingBehavior() { }

        private bool IsScrolledDown
        {
            get { return (bool)GetValue(IsScrolledDownProperty); }
            set { SetValue(IsScrolledDownProperty, value); }
        }

        private static void Update(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as AutoScrollingBehavior;
            if (behavior == null)
            {
                return;
            }

            if (behavior.TextBoxScroll == null)
            {
                return;
            }

            if ((bool)d.GetValue(IsScrolledDownProperty))
            {
                behavior.TextBoxScroll.ScrollToEnd();
            }
        }

        protected override void OnAttached()
        {
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
        }


        /// <summary>
        /// Example: a VerticalOffset of 199.9995 against a ScrollableHeight of 200 differs by
        /// 0.0005, under the 0.001 precision, so it counts as scrolled down.
        /// </summary>
        private bool DoubleEqual(double left, double right)
        {
            return (Math.Abs((left - right)) < this.precision);
        }


        private void UpdateIsScrolledDown()
        {
            if (TextBoxScroll != null)
            {
                IsScrolledDown = DoubleEqual(TextBoxScroll.VerticalOffset, TextBoxScroll.ScrollableHeight);
            }
        }

        /// <summary>
        /// Runs on every text change; ScrollChanged is subscribed once to the ScrollViewer it
        /// finds.
        /// </summary>
        private void GetTextBoxScrollViewer(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }

            var childScrollViewer = TreeHelper.GetVisualChild<ScrollViewer>(textBox);
            if (childScrollViewer == null)
            {
                return;
            }

            TextBoxScroll = childScrollViewer;
            // Removing before adding keeps exactly one ScrollChanged subscription on this viewer,
            // even though this runs on every text change.
            TextBoxScroll.ScrollChanged -= AssociatedObject_ScrollChanged;
            TextBoxScroll.ScrollChanged += AssociatedObject_ScrollChanged;
            UpdateIsScrolledDown();
        }

        private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Walks logical parents through Parent until one is focusable and makes it the focused
            // element of the TextBox's focus scope; with no such parent, keyboard focus is cleared
            // instead.
            var focusedElement = textBox.Parent as FrameworkElement;
            while (focusedElement != null && !focusedElement.Focusable)
            {
                focusedElement = focusedElement.Parent as FrameworkElement;
            }
            if (focusedElement != null)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(textBox), focusedElement);
            }
            else
            {
                Keyboard.ClearFocus();
            }

            GetTextBoxScrollViewer(sender as TextBox);
        }


        private void AssociatedObject_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateIsScrolledDown();
        }
    }
}
