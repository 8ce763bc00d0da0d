using System.Windows.Threading;

namespace Plugin.Sdk.Wpf.Interfaces
{
    /// <summary>
    /// Окно экрана; WPF Window подходит как есть
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// ShowConfigurator passes this dispatcher to RxApp.MainThreadScheduler.
        /// </summary>
        Dispatcher Dispatcher { get; }

        void Close();
    }
}
