/*
 * Menu entry carrying a typed payload and an observable list of child entries.
 */
using System.Collections.ObjectModel;

namespace ZalveLor.Model
{
    public class MenuItem<T> : MenuItemBase
    {
        public T Data { get; set; }

        public ObservableCollection<MenuItemBase> SubItemsSource { get; set; }
    }
}
