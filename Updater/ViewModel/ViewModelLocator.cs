using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace Updater.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for view binding.
    /// <para>
    /// See http://www.mvvmlight.net/doc/viewmodellocator.cshtml
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Routes ServiceLocator.Current to the SimpleIoc default container, so the properties
            // below resolve from the container that RegisterViewModel fills.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            RegisterViewModel();
        }
        public MainViewModel Main
        {
            get
            {
                // The container is queried on every read. SimpleIoc returns one shared instance
                // per type, so views binding to the same property share a view model.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }
        
        public UpdateViewModel Update
        {
            get
            {
                return ServiceLocator.Current.GetInstance<UpdateViewModel>();
            }
        }
        public HiddenViewModel Hidden
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HiddenViewModel>();
            }
        }


        /// <summary>
        /// Register All View Models
        /// You can add your own view models here.
        /// </summary>
        public static void RegisterViewModel()
        {
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<HiddenViewModel>();
            SimpleIoc.Default.Register<UpdateViewModel>();
        }

        /// <summary>
        /// After this, the properties cannot resolve their view models until RegisterViewModel runs
        /// again.
        /// </summary>
        public static void Cleanup()
        {
            SimpleIoc.Default.Unregister<MainViewModel>();
            SimpleIoc.Default.Unregister<HiddenViewModel>();
            SimpleIoc.Default.Unregister<UpdateViewModel>();
        }
    }
}
