/*
 * An empty view model that adds nothing to ViewModelBase.
 */
using GalaSoft.MvvmLight;

namespace Updater.ViewModel
{
    public class HiddenViewModel : ViewModelBase
    {
    }
}
