/*
 * Declares attached properties that XAML can put on any WPF element, each exposed through the
 * static Get/Set pair used by Owner.Property syntax. Most of them only store a value with a
 * default. These are a search shortcut string, search, clear and open commands, margin and corner
 * radius values, a check flag, an index, several text slots, a border brush, several image sources
 * and an icon height. Only AutoSelectVisibleItem has behaviour. Switching it on for a ListView
 * hooks its SizeChanged event, and each resize with nothing selected selects the first item whose
 * generated container is visible.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// Has only static members and serves as the owner type under which every attached property
    /// below is registered. Names such as IsChecked or BorderBrush here are therefore separate
    /// properties from the framework ones of the same name.
    /// </summary>
    public class AttachPropertyHelper
    {
        /// <summary>
        /// Registered with string type and an empty-string default, so GetSearchKey returns an
        /// empty string rather than null on elements where nothing was set.
        /// </summary>
        public static readonly DependencyProperty SearchKeyProperty =
         DependencyProperty.RegisterAttached("SearchKey", typeof(string), typeof(AttachPropertyHelper), new UIPropertyMetadata(string.Empty));

        public static string GetSearchKey(DependencyObject d)
        {
            // The cast succeeds on unset elements because the registered default is a string; a
            // null set explicitly passes through the cast as null.
            return (string)d.GetValue(SearchKeyProperty);
        }

        public static void SetSearchKey(DependencyObject obj, string value)
        {
            // 搜索快捷键
            obj.SetValue(SearchKeyProperty, value);
        }

        /// <summary>
        /// Zero on all four sides by default; the default is one boxed Thickness shared by every
        /// element, which is harmless because each read unboxes a copy of the value type.
        /// </summary>
        public static readonly DependencyProperty Margin1Property =
         DependencyProperty.RegisterAttached("Margin1", typeof(Thickness), typeof(AttachPropertyHelper), new UIPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0)));

        public static Thickness GetMargin1(DependencyObject d)
        {
            return (Thickness)d.GetValue(Margin1Property);
        }

        public static void SetMargin1(DependencyObject obj, Thickness value)
        {
            // 间距1
            obj.SetValue(Margin1Property, value);
        }

        /// <summary>
        /// Corner radius slot, 0.0 on every corner unless set; SetValue checks the value against
        /// the registered CornerRadius type, so a value of another type is rejected there.
        /// </summary>
        public static readonly DependencyProperty Radius1Property =
         DependencyProperty.RegisterAttached("Radius1", typeof(CornerRadius), typeof(AttachPropertyHelper), new UIPropertyMetadata(new CornerRadius(0.0, 0.0, 0.0, 0.0)));

        public static CornerRadius GetRadius1(DependencyObject d)
        {
            return (CornerRadius)d.GetValue(Radius1Property);
        }

        public static void SetRadius1(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(Radius1Property, value);
        }

        /// <summary>
        /// A bool slot named IsChecked but owned by AttachPropertyHelper, so it neither reads nor
        /// drives ToggleButton.IsChecked; it defaults to false and changes nothing by itself.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
     DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(AttachPropertyHelper), new UIPropertyMetadata(false));

        public static bool GetIsChecked(DependencyObject d)
        {
            return (bool)d.GetValue(IsCheckedProperty);
        }

        public static void SetIsChecked(DependencyObject obj, bool value)
        {
            // Checked状态
            obj.SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// The command slots (search here, clear and open below) default to null; the getters hand
        /// back whatever ICommand was attached, and invoking it is left to whoever reads the
        /// property.
        /// </summary>
        public static readonly DependencyProperty SearchCommandProperty =
         DependencyProperty.RegisterAttached("SearchCommand", typeof(ICommand), typeof(AttachPropertyHelper), new UIPropertyMetadata(null));

        public static ICommand GetSearchCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(SearchCommandProperty);
        }

        public static void SetSearchCommand(DependencyObject obj, ICommand value)
        {
            // 搜索按钮命令
            obj.SetValue(SearchCommandProperty, value);
        }

        public static readonly DependencyProperty ClearCommandProperty =
      DependencyProperty.RegisterAttached("ClearCommand", typeof(ICommand), typeof(AttachPropertyHelper), new UIPropertyMetadata(null));

        public static ICommand GetClearCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(ClearCommandProperty);
        }

        public static void SetClearCommand(DependencyObject obj, ICommand value)
        {
            // 清理按钮命令
            obj.SetValue(ClearCommandProperty, value);
        }

        public static readonly DependencyProperty OpenCommandProperty =
        DependencyProperty.RegisterAttached("OpenCommand", typeof(ICommand), typeof(AttachPropertyHelper), new UIPropertyMetadata(null));

        public static ICommand GetOpenCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(OpenCommandProperty);
        }

        public static void SetOpenCommand(DependencyObject obj, ICommand value)
        {
            // 打开按钮命令
            obj.SetValue(OpenCommandProperty, value);
        }

        /// <summary>
        /// Integer slot whose default is 1, not 0, so an element without a set value reads back as
        /// 1.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
      DependencyProperty.RegisterAttached("Index", typeof(int), typeof(AttachPropertyHelper), new UIPropertyMetadata(1));

        public static int GetIndex(DependencyObject d)
        {
            return (int)d.GetValue(IndexProperty);
        }

        public static void SetIndex(DependencyObject obj, int value)
        {
            obj.SetValue(IndexProperty, value);
        }

        /// <summary>
        /// LinkText and the three numbered text slots below share one shape: string type,
        /// empty-string default and no change callback.
        /// </summary>
        public static readonly DependencyProperty LinkTextProperty =
      DependencyProperty.RegisterAttached("LinkText", typeof(string), typeof(AttachPropertyHelper), new UIPropertyMetadata(string.Empty));

        public static string GetLinkText(DependencyObject d)
        {
            return (string)d.GetValue(LinkTextProperty);
        }

        public static void SetLinkText(DependencyObject obj, string value)
        {
            obj.SetValue(LinkTextProperty, value);
        }

        public static readonly DependencyProperty Text1Property =
      DependencyProperty.RegisterAttached("Text1", typeof(string), typeof(AttachPropertyHelper), new UIPropertyMetadata(string.Empty));

        public static string GetText1(DependencyObject d)
        {
            return (string)d.GetValue(Text1Property);
        }

        public static void SetText1(DependencyObject obj, string value)
        {
            obj.SetValue(Text1Property, value);
        }

        public static readonly DependencyProperty Text2Property =
        DependencyProperty.RegisterAttached("Text2", typeof(string), typeof(AttachPropertyHelper), new UIPropertyMetadata(string.Empty));

        public static string GetText2(DependencyObject d)
        {
            return (string)d.GetValue(Text2Property);
        }

        public static void SetText2(DependencyObject obj, string value)
        {
            obj.SetValue(Text2Property, value);
        }

        public static readonly DependencyProperty Text3Property =
        DependencyProperty.RegisterAttached("Text3", typeof(string), typeof(AttachPropertyHelper), new UIPropertyMetadata(string.Empty));

        public static string GetText3(DependencyObject d)
        {
            return (string)d.GetValue(Text3Property);
        }

        public static void SetText3(DependencyObject obj, string value)
        {
            obj.SetValue(Text3Property, value);
        }

        // Using a DependencyProperty as the backing store for BorderBrush.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BorderBrushProperty =
            DependencyProperty.RegisterAttached("BorderBrush", typeof(Brush), typeof(AttachPropertyHelper), new PropertyMetadata(new BrushConverter().ConvertFrom("#383838")));

        /// <summary>
        /// The default brush is built once, when the class is initialised, by BrushConverter from a
        /// hex colour string; that single Brush instance is what every element without its own
        /// value gets back.
        /// </summary>
        public static Brush GetBorderBrush(DependencyObject d)
        {
            return (Brush)d.GetValue(BorderBrushProperty);
        }
        public static void SetBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(BorderBrushProperty, value);
        }

        // Using a DependencyProperty as the backing store for TabItemImage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TabItemImageProperty =
            DependencyProperty.RegisterAttached("TabItemImage", typeof(ImageSource), typeof(AttachPropertyHelper));

        /// <summary>
        /// The image slots in this group (tab image, its hover and select variants, icon image and
        /// hover icon) are registered without metadata, so each reads back as null until set.
        /// </summary>
        public static ImageSource GetTabItemImage(DependencyObject d)
        {
            return (ImageSource)d.GetValue(TabItemImageProperty);
        }
        public static void SetTabItemImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(TabItemImageProperty, value);
        }

        // Using a DependencyProperty as the backing store for TabItemImageHover.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HoverTabItemImageProperty =
            DependencyProperty.RegisterAttached("HoverTabItemImage", typeof(ImageSource), typeof(AttachPropertyHelper));

        public static ImageSource GetHoverTabItemImage(DependencyObject d)
        {
            return (ImageSource)d.GetValue(HoverTabItemImageProperty);
        }
        public static void SetHoverTabItemImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(HoverTabItemImageProperty, value);
        }

        // Using a DependencyProperty as the backing store for TabItemImageSelect.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectTabItemImageProperty =
            DependencyProperty.RegisterAttached("SelectTabItemImage", typeof(ImageSource), typeof(AttachPropertyHelper));

        public static ImageSource GetSelectTabItemImage(DependencyObject d)
        {
            return (ImageSource)d.GetValue(SelectTabItemImageProperty);
        }
        public static void SetSelectTabItemImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(SelectTabItemImageProperty, value);
        }

        // Using a DependencyProperty as the backing store for IconImage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IconImageProperty =
            DependencyProperty.RegisterAttached("IconImage", typeof(ImageSource), typeof(AttachPropertyHelper));

        public static ImageSource GetIconImage(DependencyObject d)
        {
            return (ImageSource)d.GetValue(IconImageProperty);
        }
        public static void SetIconImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(IconImageProperty, value);
        }

        // Using a DependencyProperty as the backing store for IconHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.RegisterAttached("IconHeight", typeof(int), typeof(AttachPropertyHelper));

        /// <summary>
        /// IconHeight also has no metadata, so its default is the int default 0, which is what the
        /// cast here unboxes on unset elements.
        /// </summary>
        public static int GetIconHeight(DependencyObject d)
        {
            return (int)d.GetValue(IconHeightProperty);
        }

        public static void SetIconHeight(DependencyObject obj, int value)
        {
            obj.SetValue(IconHeightProperty, value);
        }

        // Using a DependencyProperty as the backing store for HoverIconImage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HoverIconImageProperty =
            DependencyProperty.RegisterAttached("HoverIconImage", typeof(ImageSource), typeof(AttachPropertyHelper));

        public static ImageSource GetHoverIconImage(DependencyObject d)
        {
            return (ImageSource)d.GetValue(HoverIconImageProperty);
        }
        public static void SetHoverIconImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(HoverIconImageProperty, value);
        }

        // Using a DependencyProperty as the backing store for AutoSelectVisibleItem.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AutoSelectVisibleItemProperty =
            DependencyProperty.RegisterAttached("AutoSelectVisibleItem", typeof(bool), typeof(AttachPropertyHelper), new PropertyMetadata(new PropertyChangedCallback(AutoSelectVisibleItemChangeCallback)));

        /// <summary>
        /// Defaults to false because the registration supplies only a change callback; nothing is
        /// hooked until the value becomes true.
        /// </summary>
        public static bool GetAutoSelectVisibleItem(DependencyObject d)
        {
            return (bool)d.GetValue(AutoSelectVisibleItemProperty);
        }
        public static void SetAutoSelectVisibleItem(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSelectVisibleItemProperty, value);
        }

        /// <summary>
        /// Runs only when the value actually changes, so setting true twice does not add the
        /// SizeChanged handler twice, and a later false removes it; elements that are not a
        /// ListView are ignored.
        /// </summary>
        private static void AutoSelectVisibleItemChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listview = d as System.Windows.Controls.ListView;
            if (listview == null) return;
            if ((bool)e.NewValue == true)
            {
                listview.SizeChanged += ListViewOnSizeChanged;
            }
            else
            {
                listview.SizeChanged -= ListViewOnSizeChanged;
            }
        }

        /// <summary>
        /// Fires on every resize of an opted-in ListView and acts only while SelectedValue is null,
        /// so an existing selection is left as it is.
        /// </summary>
        private static void ListViewOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            var listview = sender as System.Windows.Controls.ListView;
            if(listview == null)
            {
                return;
            }

            if(listview.SelectedValue == null)
            {
                foreach(var item in listview.Items)
                {
                    // ContainerFromItem gives null for items whose container has not been
                    // generated, for example ones virtualised out of view, so those are skipped
                    // along with containers whose IsVisible is false.
                    var listViewItem = listview.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.ListViewItem;
                    if(listViewItem != null && listViewItem.IsVisible)
                    {
                        // Example: with items A, B and C where A's container is collapsed and B's
                        // is visible, B is selected and the loop stops; if no container qualifies,
                        // the selection stays empty until the next resize.
                        listview.SelectedItem = item;
                        return;
                    }
                }
            }
        }
    }
}
