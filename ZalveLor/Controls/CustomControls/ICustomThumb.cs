/*
 * Lets drag and double-click handling target any input element that raises Thumb-style drag start,
 * delta and completed events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZalveLor.Controls.CustomControls
{
    public interface ICustomThumb : IInputElement
    {
        event DragStartedEventHandler DragStarted;
        event DragDeltaEventHandler DragDelta;
        event DragCompletedEventHandler DragCompleted;
        event MouseButtonEventHandler MouseDoubleClick;
    }
}
