/*
 * Exercises the plug-in end to end against a local HTTP server that answers both as the EvoKitchen
 * cloud and as the configuration store, with the host's menu held in memory. Each test gets a
 * fresh server and a fresh container from a new EvoKitchenPlugin. It seeds settings through the
 * remote store, resolves the configurator view model and drives its commands synchronously. Tests
 * run one at a time because each instance binds the same address and replaces the static
 * PluginContext.Container.
 */
using System;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Input;
using Autofac;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using EvoKitchen.Cloud;
using Plugin.App;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class EvoKitchenConfiguratorTests : IDisposable
    {
        // Адрес хранилища конфигураций из Plugin.Sdk.dll.config; заглушка облака стоит там же
        private const string Cloud = "http://127.0.0.1:5280/";
        /// <summary>
        /// An address the tests expect to be unreachable: status there must not be OK, and commands
        /// sent there must fail.
        /// </summary>
        private const string NoCloud = "http://127.0.0.1:9/";

        /// <summary>
        /// Started by the field initializer, before the constructor body runs, so the store answers
        /// once the constructor resolves it. Dispose closes it so the next test can bind the same
        /// prefix.
        /// </summary>
        private readonly CloudServer _cloud = new CloudServer(Cloud);
        private readonly TerminalsGroup _host = new TerminalsGroup();
        private readonly ProductGroup _drinks = new ProductGroup("Напитки");
        private readonly ProductGroup _hot = new ProductGroup("Горячее");
        /// <summary>
        /// Set in the constructor because a field initializer cannot refer to _hot.
        /// </summary>
        private readonly ProductGroup _soups;
        private readonly RemoteConfigurationService<EvoKitchenConfig> _store;
        private readonly InMemoryOperationService _operationService;

        /// <summary>
        /// Only hall belongs to the host's terminal group. Groups with a product on the hall menu
        /// are Напитки, Супы and Гриль, while Гарниры and Склад have products only on the bar menu.
        /// </summary>
        public EvoKitchenConfiguratorTests()
        {
            var hall = new RestaurantSection(_host);
            var bar = new RestaurantSection(new TerminalsGroup());
            _soups = new ProductGroup("Супы", _hot);
            var sides = new ProductGroup("Гарниры", _hot);
            var grill = new ProductGroup("Гриль", _hot);
            var stock = new ProductGroup("Склад");
            new Product(_drinks, hall);
            // Супы is on both menus; hall being one of its sections is what puts it on the host's
            // menu.
            new Product(_soups, bar, hall);
            new Product(sides, bar);
            new Product(grill, hall);
            new Product(stock, bar);

            _operationService = new InMemoryOperationService(_host, new[] { hall, bar },
                new[] { _drinks, _hot, _soups, sides, grill, stock });
            // Builds a fresh container and stores it in PluginContext. The store resolved from it
            // is the single instance that the view model and ControlService also use.
            new EvoKitchenPlugin(_operationService);
            _store = PluginContext.Container.Resolve<RemoteConfigurationService<EvoKitchenConfig>>();
        }

        public void Dispose() => _cloud.Dispose();

        /// <summary>
        /// Saves the given settings first, so LoadConfigCommand reads them back. With no argument,
        /// the new server holds nothing, Load gets a 404, and a default config is loaded.
        /// </summary>
        private EvoKitchenConfiguratorViewModel LoadViewModel(EvoKitchenConfig saved = null)
        {
            if (saved != null)
            {
                _store.Save(saved);
            }

            // IScreen and IViewManager are not registered, so both come in as typed parameters,
            // and the view manager is simply null.
            var viewModel = PluginContext.Container.Resolve<EvoKitchenConfiguratorViewModel>(
                TypedParameter.From<IScreen>(new AppRouterScreen()), TypedParameter.From<IViewManager>(null));
            Run(viewModel.LoadConfigCommand);
            return viewModel;
        }

        // Шаги через окно и Dispatcher под Mono не идут: их ошибка остаётся в ThrownExceptions команды.
        // Возвращает ошибку команды, если она была
        private static Exception Run(ReactiveCommand<Unit, Unit> command) => command.Execute().Materialize().Wait().Exception;

        [Fact]
        public void PluginPutsItsSettingsButtonIntoThePluginsMenu()
        {
            // PluginsMenu is a dictionary keyed by caption, so this also shows that only one
            // button was added.
            Assert.Equal(new[] { "Настройки EvoKitchen" }, _operationService.PluginsMenu.Keys);
        }

        [Fact]
        public void LoadFillsFieldsAndShowsGroupsOnTheHostSectionsMenu()
        {
            // AutomaticCookingEnabled is left null in the saved config, yet the view model is
            // expected to show true.
            var viewModel = LoadViewModel(new EvoKitchenConfig
            {
                Server = Cloud, KitchenTableEnabled = true, LocalDurationEnabled = true, LocalDuration = 15,
                SourcesForCooking = { "Сайт" }, AllowedProductGroups = { _soups.Id }
            });

            Assert.Equal((Cloud, true, true, 15, true), (viewModel.Server, viewModel.KitchenTableEnabled,
                viewModel.LocalDurationEnabled, viewModel.LocalDuration, viewModel.AutomaticCookingEnabled));
            Assert.Equal(new[] { "Сайт" }, viewModel.SourceForCookingList);
            // Гарниры and Склад drop out as bar-only groups. Горячее is listed first although
            // Напитки comes first in the host's list.
            Assert.Equal(new[] { "Горячее", "Напитки" }, viewModel.ProductGroupListBindable.Select(x => x.Name));
            var hot = viewModel.ProductGroupListBindable[0];
            Assert.Equal(new[] { "Супы", "Гриль" }, hot.Children.Select(x => x.Name));
            // Ticking follows AllowedProductGroups group by group: the parent stays unticked while
            // its allowed child is ticked.
            Assert.Equal((false, true), (hot.Selected, hot.Children[0].Selected));
        }

        [Fact]
        public void SearchNarrowsGroupsByNameOrChildName()
        {
            var viewModel = LoadViewModel();

            // Upper-case СУП still matches Супы. Горячее stays because one of its children
            // matches, and it shows only that child.
            viewModel.GroupSearchStr = "СУП";
            Assert.Equal(new[] { "Горячее" }, viewModel.ProductGroupListBindable.Select(x => x.Name));
            Assert.Equal(new[] { "Супы" }, viewModel.ProductGroupListBindable[0].Children.Select(x => x.Name));

            // на occurs only in Напитки; nothing under Горячее contains it, so the parent is
            // hidden as well.
            viewModel.GroupSearchStr = "на";
            Assert.Equal(new[] { "Напитки" }, viewModel.ProductGroupListBindable.Select(x => x.Name));

            // Скрытые поиском дочерние группы возвращаются, когда он очищен
            viewModel.GroupSearchStr = string.Empty;
            Assert.Equal(new[] { "Супы", "Гриль" }, viewModel.ProductGroupListBindable[0].Children.Select(x => x.Name));
        }

        [Fact]
        public void SourcesForCookingAreAddedOnceAndRemoved()
        {
            // Сайт is already saved, so adding it again checks that a duplicate is not added.
            var viewModel = LoadViewModel(new EvoKitchenConfig { SourcesForCooking = { "Сайт" } });

            // Whitespace-only input cannot be added.
            viewModel.SourceForCooking = " ";
            Assert.False(((ICommand)viewModel.AddSourceCommand).CanExecute(null));

            // The second Сайт leaves a single copy, and each add clears the input field.
            viewModel.SourceForCooking = "Сайт";
            Run(viewModel.AddSourceCommand);
            viewModel.SourceForCooking = "Телефон";
            Run(viewModel.AddSourceCommand);
            Assert.Equal(new[] { "Сайт", "Телефон" }, viewModel.SourceForCookingList);
            Assert.Equal(string.Empty, viewModel.SourceForCooking);

            // The source to remove is the command's parameter; Wait blocks until the command
            // completes.
            viewModel.RemoveSourceCommand.Execute("Сайт").Wait();
            Assert.Equal(new[] { "Телефон" }, viewModel.SourceForCookingList);
        }

        // Тело SaveConfig под Mono не выполняется: в нём Dispatcher.Invoke(Action), которого нет в WindowsBase Mono,
        // и JIT отвергает всю лямбду. Здесь проверено то, на чём оно стоит.
        [Fact]
        public void SaveIsEnabledOnlyWithServer()
        {
            // The new server holds no config, so Server starts null and saving stays disabled
            // until a server is entered.
            var viewModel = LoadViewModel();
            Assert.False(((ICommand)viewModel.SaveConfigCommand).CanExecute(null));

            viewModel.Server = Cloud;
            Assert.True(((ICommand)viewModel.SaveConfigCommand).CanExecute(null));
        }

        [Fact]
        public void KitchenTablesCheckAsksTheCloudAtServer()
        {
            // No config is registered, so one is passed by the constructor's parameter name,
            // evoKitchenConfig.
            HttpStatusCode Check(string server) => PluginContext.Container.Resolve<IControlClient>(
                    new NamedParameter("evoKitchenConfig", new EvoKitchenConfig { Server = server, Token = "point" }))
                .GetStatus().StatusCode;

            Assert.Equal(HttpStatusCode.OK, Check(Cloud));
            // Any result other than OK passes, whatever the client reports for a connection that
            // fails.
            Assert.NotEqual(HttpStatusCode.OK, Check(NoCloud));
        }

        [Fact]
        public void PauseResumeBoostAndUnboostReachTheCloud()
        {
            // ControlService loads the saved settings on every call, so this save points it at the
            // test cloud and at the point named point.
            var viewModel = LoadViewModel(new EvoKitchenConfig { Server = Cloud, Token = "point" });
            var controlService = PluginContext.Container.Resolve<IControlService>();

            // Two stop hours are expected to reach the cloud as 120 minutes. The status rounds the
            // remaining time up, so 119.99 minutes still reads as 120.
            viewModel.StopHours = 2;
            Run(viewModel.StartStopTimeCommand);
            Assert.Equal((PointStatus.Stopped, 120, 0f), controlService.GetStatus());
            // Resume clears the pause because the point is Stopped; the status then falls back to
            // Normal with zeros.
            Run(viewModel.CancelStopTimeCommand);
            Assert.Equal((PointStatus.Normal, 0, 0f), controlService.GetStatus());

            viewModel.BoostHours = 1;
            // 1.5 is exact in binary floating point, so after the invariant-culture round trip it
            // still equals 1.5f.
            viewModel.BoostRatio = 1.5f;
            Run(viewModel.StartBoostTimeCommand);
            Assert.Equal((PointStatus.Boosted, 60, 1.5f), controlService.GetStatus());
            Run(viewModel.CancelBoostTimeCommand);
            Assert.Equal((PointStatus.Normal, 0, 0f), controlService.GetStatus());

            // Облако недоступно: команда завершается ошибкой, а не успехом
            _store.Save(new EvoKitchenConfig { Server = NoCloud, Token = "point" });
            // The next command reads the new config, so this pause goes to the unreachable
            // address. Run returns the command's error, which is expected to be the WebException
            // from EnsureSuccess.
            Assert.IsType<WebException>(Run(viewModel.StartStopTimeCommand));
        }

        [Fact]
        public void StatusIsUnknownWhenTheCloudCannotBeReached()
        {
            // Nothing answers at this server, so reading the status gives Unknown rather than
            // throwing.
            _store.Save(new EvoKitchenConfig { Server = NoCloud, Token = "point" });

            Assert.Equal(PointStatus.Unknown, PluginContext.Container.Resolve<IControlService>().GetStatus().status);
        }
    }
}
