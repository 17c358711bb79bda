/*
 * Supplies RelayCommands for custom window chrome, each taking the target Window as its parameter:
 * minimize, a maximize/restore toggle, close, hide and drag. The toggle keeps its state in the
 * window's Name ("Maximized" or "Normal"). When the work area is offset from the screen origin, it
 * sizes the window by hand and remembers the previous bounds in Params. The drag command that also
 * toggles relies on CdHelper.DoubleClickCheck.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZalveLor.Helpers
{
    public static class WindowCommands
    {
        /// <summary>
        /// Each expression-bodied command property builds a new command on every read.
        /// </summary>
        public static RelayCommand<Window> DefaultMinimizeCommand => new RelayCommand<Window>(view =>
        {
            if (view != null)
            {
                view.WindowState = WindowState.Minimized;
            }
        });

        public static RelayCommand<Window> DefaultMaxmizeCommand => new RelayCommand<Window>(ExchangeWinState);

        /// <summary>
        /// WeakReference compares by reference, so lookups scan the entries and compare each live
        /// target. Values hold Left, Top, Width and Height in that order.
        /// </summary>
        public static Dictionary<WeakReference<Window>, double[]> Params = new Dictionary<WeakReference<Window>, double[]>();

        /// <summary>
        /// 最大化：修改主窗口位置，修改主窗口大小为SystemParameters.WorkArea
        /// 恢复：根据记录窗口位置，恢复窗口大小，让窗口居中显示
        /// </summary>
        private static void ExchangeWinState(Window view)
        {
            try
            {
                if (view != null)
                {
                    // Any Name other than "Maximized" counts as normal, so the first call
                    // maximizes.
                    if ("Maximized".Equals(view.Name))
                    {
                        view.Name = "Normal";
                        // Saved bounds are restored only on the manual path; otherwise setting
                        // WindowState to Normal alone restores the window.
                        if (SystemParameters.WorkArea.Left > 0 || SystemParameters.WorkArea.Top > 0)
                        {
                            foreach (var param in Params)
                            {
                                Window win = null;
                                if (param.Key.TryGetTarget(out win) && win == view)
                                {
                                    view.Left = param.Value[0];
                                    view.Top = param.Value[1];
                                    view.Width = param.Value[2];
                                    view.Height = param.Value[3];
                                    break;
                                }
                            }
                        }

                        view.WindowState = WindowState.Normal;
                        return;
                    }

                    view.Name = "Maximized";

                    //当存在多个显示器时，恢复窗口使用WindowState属性进行的，重设置窗口大小和位置；  
                    //最大化则不使用WindowState属性进行的，主要原来计算出来系统工作区域的大小进行的设置窗口的大小和位置。
                    if (SystemParameters.WorkArea.Left > 0 || SystemParameters.WorkArea.Top > 0)
                    {
                        WeakReference<Window> weakWin = null;
                        foreach (var param in Params)
                        {
                            Window win = null;
                            if (param.Key.TryGetTarget(out win) && win == view)
                            {
                                weakWin = param.Key;
                                break;
                            }
                        }

                        if (weakWin == null)
                        {
                            weakWin = new WeakReference<Window>(view);
                        }
                        Params[weakWin] = new double[] { view.Left, view.Top, view.Width, view.Height };
                        // Example: primary width 1920, work area left 60, window at Left 2000 with
                        // Width 800. Its centre, 2400, lies past 1920, so Left becomes 1920 + 60 =
                        // 1980; a centre at or before 1920 would give 60. Width and height then
                        // take the work area size.
                        view.Left = view.Left + view.Width / 2 > SystemParameters.PrimaryScreenWidth ? SystemParameters.PrimaryScreenWidth + SystemParameters.WorkArea.Left : SystemParameters.WorkArea.Left;
                        view.Top = SystemParameters.WorkArea.Top;
                        view.Width = SystemParameters.WorkArea.Width;
                        view.Height = SystemParameters.WorkArea.Height;
                        return;
                    }
                    // With the work area at the origin, the built-in maximize is used and nothing
                    // is stored in Params.
                    view.WindowState = WindowState.Maximized;
                }
            }
            catch (Exception e)
            {
                // Any exception is written to the console and the toggle stops where it failed,
                // possibly after Name has already changed.
                Console.WriteLine(e);
            }
        }

        public static RelayCommand<Window> DefaultCloseCommand => new RelayCommand<Window>(view =>
        {
            view?.Close();
        });

        public static RelayCommand<Window> DefaulHideCommand => new RelayCommand<Window>(view =>
        {
            view?.Hide();
        });

        public static RelayCommand<Window> DefaultWinDragMoveCommand => new RelayCommand<Window>(view =>
        {
            try
            {
                // DragMove throws when the left mouse button is not down, so the exception is
                // swallowed.
                view?.DragMove();
            }
            catch (Exception) { }
        });

        public static RelayCommand<Window> ChangeStateWinDragMoveCommand => new RelayCommand<Window>(view =>
        {
            try
            {
                view?.DragMove();
                // The double-click check runs after DragMove, which returns once the mouse button
                // is released.
                if (CdHelper.DoubleClickCheck(view))
                {
                    ExchangeWinState(view);
                }
            }
            catch (Exception) { }
        });
    }
}
