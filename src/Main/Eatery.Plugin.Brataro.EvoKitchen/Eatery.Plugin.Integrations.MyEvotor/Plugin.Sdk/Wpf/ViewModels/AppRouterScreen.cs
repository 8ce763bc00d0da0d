using Plugin.Sdk.Wpf.Interfaces;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>
    /// View stays null until something assigns it; the tests never do.
    /// </summary>
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new RoutingState();

        /// <summary>
        /// Окно, в котором показан экран
        /// </summary>
        public IView View { get; set; }
    }
}
