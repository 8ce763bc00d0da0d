/*
 * Starts the plug-in inside the iikoFront host. It builds the Autofac container that the rest of
 * the plug-in resolves from and adds a settings button to the host's plug-ins menu. Pressing the
 * button creates the window and its screen, resolves the configurator view model with both, starts
 * loading the saved settings without waiting, and shows the window modally. ShowConfigurator reads
 * the container from PluginContext, so the container has to be stored there before any button
 * press.
 */
using System.IO;
using System.Reactive.Concurrency;
using Autofac;
using Clients.EvoKitchen;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Plugin.App.Interfaces;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModels;
using Plugin.App.Wpf.Views;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App
{
    /// <summary>
    /// Плагин EvoKitchen для iikoFront
    /// </summary>
    public sealed class EvoKitchenPlugin : IFrontPlugin
    {
        public EvoKitchenPlugin(IOperationService operationService)
        {
            var logPath = Path.Combine(Path.GetDirectoryName(typeof(EvoKitchenPlugin).Assembly.Location), "Logs", "EvoKitchen.log");

            var builder = new ContainerBuilder();
            // shared: true lets several processes write to the same log file.
            builder.RegisterInstance<ILogger>(new LoggerConfiguration().WriteTo.File(logPath, shared: true).CreateLogger());
            builder.RegisterInstance(operationService);
            // A single instance per container, so the store's RestClient and its configured
            // address are created once and shared by every consumer.
            builder.RegisterType<RemoteConfigurationService<EvoKitchenConfig>>().SingleInstance();
            // EvoKitchenConfig is not registered, so the config is supplied at resolve time,
            // through the Func factory that ControlService receives or through a named parameter.
            builder.RegisterType<ControlClient>().As<IControlClient>();
            builder.RegisterType<ControlService>().As<IControlService>();
            builder.RegisterType<DialogService>().As<IDialogService>();
            builder.RegisterType<EvoKitchenConfiguratorViewModel>();
            PluginContext.Container = builder.Build();

            operationService.AddButtonToPluginsMenu("Настройки EvoKitchen", ShowConfigurator);
        }

        /// <summary>
        /// Открывает окно настроек из меню плагинов
        /// </summary>
        private static void ShowConfigurator(IViewManager viewManager)
        {
            var screen = new AppRouterScreen();
            var view = new EvoKitchenConfiguratorView();
            screen.View = view;
            // From here on, ReactiveUI's main-thread work is scheduled on this window's
            // dispatcher.
            RxApp.MainThreadScheduler = new DispatcherScheduler(view.Dispatcher);

            var viewModel = PluginContext.Container.Resolve<EvoKitchenConfiguratorViewModel>(
                TypedParameter.From<IScreen>(screen), TypedParameter.From(viewManager));
            view.DataContext = viewModel;
            viewModel.LoadConfigCommand.Execute().RunAsync();
            view.ShowDialog();
        }
    }
}
