/*
 * Code-behind of the settings window; Window already supplies IView's Dispatcher and Close.
 */
using System.Windows;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.App.Wpf.Views
{
    public partial class EvoKitchenConfiguratorView : Window, IView
    {
        public EvoKitchenConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
