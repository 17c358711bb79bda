/*
 * Extends ComboBox for a template holding a PART_ListBox used for multi-selection.
 * InitSelectedItems goes into that list box's SelectedItems through ListHelper.Update. If it
 * arrives before the template is applied, NeedSetItems defers this to OnApplyTemplate. Each
 * opening of PART_Popup starts a one-shot 200 ms timer that scrolls DropDownScrollViewer back to
 * the top.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ZalveLor.Helpers;
using Timer = System.Timers.Timer;

namespace ZalveLor.Controls.CustomComboBox
{
    using Popup = System.Windows.Controls.Primitives.Popup;

    public class CustomComboBox : System.Windows.Controls.ComboBox
    {
        public static readonly DependencyProperty InitSelectedItemsProperty = DependencyProperty.Register(
            "InitSelectedItems", typeof(IList), typeof(CustomComboBox),
            new FrameworkPropertyMetadata(null, SelectedItemsCallback));

        public static readonly DependencyProperty MuiltSelectCommandProperty =
            DependencyProperty.Register("MuiltSelectCommand", typeof(ICommand), typeof(CustomComboBox),
                new PropertyMetadata());

        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(CustomComboBox));

        /// <summary>
        /// True while an InitSelectedItems value waits for the template's list box.
        /// </summary>
        public bool NeedSetItems;

        public CustomComboBox()
        {
        }

        /// <summary>
        /// Null until OnApplyTemplate finds PART_ListBox; ApolloModComboBox's callback checks for
        /// that.
        /// </summary>
        public ListBox ListBox { get; set; }

        public override void OnApplyTemplate()
        {
            // ListBox stays null when the template has no PART_ListBox, and any pending selection
            // then stays pending.
            var template = Template.FindName("PART_ListBox", this);
            if (template != null)
            {
                ListBox = template as ListBox;
                if (NeedSetItems)
                {
                    SetSelectedItems();
                }
            }

            base.OnApplyTemplate();
            var template2 = Template.FindName("PART_Popup", this);
            if (template2 != null)
            {
                (template2 as Popup).Opened += Pop_Opened;
            }
        }

        private void Pop_Opened(object sender, EventArgs e)
        {
            // A new timer is made for each opening; with AutoReset false, Elapsed fires once, 200
            // ms after the popup opens.
            var myTimer = new Timer
            {
                Interval = 200.0,
                AutoReset = false
            };
            myTimer.Elapsed += M_timer_Elapsed;
            myTimer.Start();
        }

        private void M_timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the template lookup
            // and the scroll are sent to this control's dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var template = Template.FindName("DropDownScrollViewer", this);
                if (template != null)
                {
                    (template as ScrollViewer).ScrollToTop();
                }
            }));
        }

        private void SetSelectedItems()
        {
            // Cleared first, so one call uses up the pending request even when InitSelectedItems
            // is null, which leaves the current selection untouched.
            NeedSetItems = false;
            if (InitSelectedItems != null)
            {
                ListHelper.Update(ListBox.SelectedItems, InitSelectedItems);
            }
        }

        /// <summary>
        /// Applies the items at once when the list box exists and otherwise records the request for
        /// OnApplyTemplate. It fires only for a new IList reference, so changing the contents of
        /// the same list does nothing.
        /// </summary>
        private static void SelectedItemsCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dependencyObject = d as CustomComboBox;
            if (dependencyObject == null)
            {
                return;
            }

            if (dependencyObject.ListBox != null)
            {
                dependencyObject.SetSelectedItems();
                return;
            }

            dependencyObject.NeedSetItems = true;
        }

        public IList InitSelectedItems
        {
            get { return GetValue(InitSelectedItemsProperty) as IList; }
            set { SetValue(InitSelectedItemsProperty, value); }
        }

        public ICommand MuiltSelectCommand
        {
            get { return (ICommand) GetValue(MuiltSelectCommandProperty); }
            set { SetValue(MuiltSelectCommandProperty, value); }
        }

        public string Watermark
        {
            get { return (string) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
