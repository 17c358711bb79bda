/*
 * Picks an owner for new dialogs: the first active window whose exact type is not in a registered
 * filter list. SafeSetOwner sets an owner only when it is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// 用于获取新窗口的owner
    /// </summary>
    public static class WindowOwnerHelper
    {
        public static void RegisterFilterWindow<T>() where T : Window
        {
            var winType = typeof(T);
            // Registration ignores duplicates; unregistering a type that is not listed does
            // nothing.
            if (!m_filterWindowTypeList.Contains(winType))
            {
                m_filterWindowTypeList.Add(winType);
            }
        }

        public static void UnRegisterFilterWindow<T>() where T : Window
        {
            var winType = typeof(T);
            if (m_filterWindowTypeList.Contains(winType))
            {
                m_filterWindowTypeList.Remove(winType);
            }
        }

        /// <summary>
        /// FirstOrDefault取active的window，但由于MsgBox重复渲染容易卡死，因此需要filter list
        /// 在主程序中调用RegisterFilterWindow
        /// </summary>
        /// <returns></returns>
        public static Window GetTopWindow()
        {
            Window topWindow = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // GetType gives the exact runtime type, so subclasses of a registered type are not
                // filtered; null is returned when no unfiltered window is active.
                topWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive && !m_filterWindowTypeList.Contains(x.GetType()));
            });
            return topWindow;
        }

        public static void SafeSetOwner(Window win, Window owner)
        {
            // A null or hidden owner leaves win.Owner as it was.
            if (owner != null && owner.IsVisible)
            {
                win.Owner = owner;
            }
        }

        private static List<Type> m_filterWindowTypeList = new List<Type>();
    }
}
