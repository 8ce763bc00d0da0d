/*
 * Backs a settings screen for a kitchen integration: it loads a stored configuration, shows the
 * restaurant's product group tree with checkboxes, edits cooking sources and flags, and saves the
 * result. Product groups go from the operation service through section pruning into a SourceList,
 * then through a search-string filter and a name sort into a bindable collection. Changes to
 * IsStopped and IsBoosted launch control-service commands. UpdateStatus writes those same
 * properties from server state while IsUpdatingFromServer is set, so its writes do not fire
 * commands back. Saving gathers selected group ids across the whole tree and, with kitchen tables
 * enabled, persists only after a server status check returns OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Threading;
using Autofac;
using DynamicData;
using DynamicData.Binding;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Assortment;
using Plugin.App.Enums;

namespace Plugin.App.Wpf.ViewModels
{
    /// <summary>
    /// View model routed inside an AppRouterScreen; several members cast HostScreen to that type to
    /// reach the window and its dispatcher.
    /// </summary>
    public class EvoKitchenConfiguratorViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Holds the exception-logging subscriptions and the add-source command.
        /// </summary>
        private readonly CompositeDisposable _disposables;
        private readonly IOperationService _operationService;
        private readonly ILogger _logger;
        private readonly RemoteConfigurationService<EvoKitchenConfig> _configurationService;
        private readonly IControlService _controlService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Emits a new predicate each time GroupSearchStr changes; the product group pipeline
        /// re-applies it.
        /// </summary>
        private readonly IObservable<Func<ProductGroupCheckboxModel, bool>> _productGroupFilter;
        /// <summary>
        /// Last loaded configuration; SaveConfig builds a fresh object instead of editing this one.
        /// </summary>
        private EvoKitchenConfig _config;

        public EvoKitchenConfiguratorViewModel(ILogger logger, IOperationService operationService,
            RemoteConfigurationService<EvoKitchenConfig> configurationService, IScreen screen,
            IControlService controlService, IDialogService dialogService, IViewManager viewManager)
        {
            HostScreen = screen;
            _configurationService = configurationService;
            ViewManager = viewManager;
            _logger = logger;
            _operationService = operationService;
            _controlService = controlService;
            _dialogService = dialogService;
            // Starts true so the view is enabled until an info dialog temporarily sets it false.
            WindowActive = true;
            GroupSearchStr = string.Empty;
            ProductGroupList = new SourceList<ProductGroupCheckboxModel>();
            ProductGroupListBindable = new ObservableCollectionExtended<ProductGroupCheckboxModel>();

            // Each new search string yields a new predicate, so filtering is driven by typing
            // rather than by explicit refresh calls.
            _productGroupFilter = this.WhenAnyValue(x => x.GroupSearchStr)
                .Select(searchStr => MakeFilter(searchStr));

            // ClearAndReplace empties the bound list and re-adds every match whenever a new
            // predicate arrives, instead of computing a diff. That matters because the predicate
            // rewrites each group's Children while it runs. The sort is ascending by Name on root
            // groups only.
            ProductGroupList.Connect()
                .Filter(_productGroupFilter, ListFilterPolicy.ClearAndReplace)
                .Sort(SortExpressionComparer<ProductGroupCheckboxModel>.Ascending(prodGroup => prodGroup.Name))
                .Bind(ProductGroupListBindable)
                .Subscribe();

            // Save is enabled only while Server is non-empty.
            CanSaveConfigObservable = this.WhenAnyValue(x => x.Server, server => CanSaveConfig(server));

            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig, CanSaveConfigObservable);
            UpdateStatusCommand = ReactiveCommand.CreateFromObservable(UpdateStatus);
            StartStopTimeCommand = ReactiveCommand.CreateFromObservable(StartStopTime);
            CancelStopTimeCommand = ReactiveCommand.CreateFromObservable(CancelStopTime);
            StartBoostTimeCommand = ReactiveCommand.CreateFromObservable(StartBoostTime);
            CancelBoostTimeCommand = ReactiveCommand.CreateFromObservable(CancelBoostTime);
            ShowAutomaticCookingInfoCommand = ReactiveCommand.CreateFromObservable(ShowAutomaticCookingInfo);
            ShowLocalDurationInfoCommand = ReactiveCommand.CreateFromObservable(ShowLocalDurationInfo);

            // Without these handlers, an exception inside a command would reach ReactiveUI's
            // default handler instead of being logged here.
            _disposables = new CompositeDisposable
            {
                LoadConfigCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                SaveConfigCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                ShowAutomaticCookingInfoCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                ShowLocalDurationInfoCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                StartStopTimeCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                CancelStopTimeCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                StartBoostTimeCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                CancelBoostTimeCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
                UpdateStatusCommand.ThrownExceptions.Subscribe(ex =>
                {
                    // A failed status update must clear the guard flag, otherwise the stop and
                    // boost toggles would stay ignored.
                    _logger.Error(ex, "При обновлении статуса произошла непредвиденная ошибка: {ErrorMessage}", ex.Message);
                    IsUpdatingFromServer = false;
                })
            };

            // Removes the first entry equal to the given string; nothing happens if it is absent.
            RemoveSourceCommand = ReactiveCommand.Create<string>(item =>
            {
                SourceForCookingList.Remove(item);
            });

            // Enabled only when the input box holds non-whitespace text. AddSource clears the box,
            // which disables the command again.
            AddSourceCommand = ReactiveCommand.CreateFromObservable(AddSource,
                    this.WhenAnyValue(x => x.SourceForCooking).Select(x => !string.IsNullOrWhiteSpace(x)))
                .DisposeWith(_disposables);

            // Set before the two subscriptions below, because WhenValueChanged emits the current
            // value on subscribe. Without this, the initial false values would immediately run
            // CancelStopTime and CancelBoostTime. The flag stays true until UpdateStatus
            // completes, so with no stored token the toggles have no effect.
            IsUpdatingFromServer = true;

            // A user toggle of IsStopped turns into a pause or a resume request; server-driven
            // writes are skipped by the flag check.
            this.WhenValueChanged(x => x.IsStopped).Subscribe(stopped =>
            {
                if (IsUpdatingFromServer)
                {
                    return;
                }

                if (stopped)
                {
                    StartStopTimeCommand.Execute().RunAsync();
                    return;
                }

                CancelStopTimeCommand.Execute().RunAsync();
            });

            // Same pattern as IsStopped: true starts a boost and false cancels it, unless the
            // change came from UpdateStatus.
            this.WhenValueChanged(x => x.IsBoosted).Subscribe(boosted =>
            {
                if (IsUpdatingFromServer)
                {
                    return;
                }

                if (boosted)
                {
                    StartBoostTimeCommand.Execute().RunAsync();
                    return;
                }

                CancelBoostTimeCommand.Execute().RunAsync();
            });
        }

        /// <summary>
        /// Ресторан использует столы на кухне
        /// </summary>
        [Reactive]
        public bool KitchenTableEnabled { get; set; }

        /// <summary>
        /// Текущее значение сервера
        /// </summary>
        [Reactive]
        public string Server { get; set; }

        /// <summary>
        /// Часы остановки мониторинга
        /// </summary>
        [Reactive]
        public int StopHours { get; set; }

        /// <summary>
        /// Остановка активна
        /// </summary>
        [Reactive]
        public bool IsStopped { get; set; }


        /// <summary>
        /// Часы ускорения мониторинга
        /// </summary>
        [Reactive]
        public int BoostHours { get; set; }

        /// <summary>
        /// Коэффициент ускорения
        /// </summary>
        [Reactive]
        public float BoostRatio { get; set; }
        /// <summary>
        /// Активно ускорение
        /// </summary>
        [Reactive]
        public bool IsBoosted { get; set; }
        /// <summary>
        /// Reset to false by LoadConfig and by an unrecognized point status, and set to true after
        /// a successful save.
        /// </summary>
        [Reactive]
        public bool IsConfigurated { get; set; }
        /// <summary>
        /// Same value stream as the save command's can-execute condition.
        /// </summary>
        public IObservable<bool> CanSaveConfigObservable { get; }
        /// <summary>
        /// Время окончания остановки
        /// </summary>
        [Reactive]
        public string StopTime { get; set; }

        /// <summary>
        /// Время окончания ускорения
        /// </summary>
        [Reactive]
        public string BoostTime { get; set; }
        /// <summary>
        /// Ожидаем ответ от облака
        /// </summary>
        [Reactive]
        public bool IsWaiting { get; set; }


        /// <summary>
        /// Автоматический перевод в статус "Готовится"
        /// </summary>
        [Reactive]
        public bool AutomaticCookingEnabled { get; set; }
        /// <summary>
        /// Заказ по-прошествии опр. времени
        /// </summary>
        [Reactive]
        public bool LocalDurationEnabled { get; set; }




        /// <summary>
        /// Loaded from and saved back to the configuration unchanged; no range check is applied
        /// here.
        /// </summary>
        [Reactive]
        public int LocalDuration { get; set; }

        /// <summary>
        /// False only while one of the info notifications is displayed.
        /// </summary>
        [Reactive]
        public bool WindowActive { get; set; }

        /// <summary>
        /// Источники для перевода заказов в статус "Готовится"
        /// </summary>
        [Reactive]
        public string SourceForCooking { get; set; }

        /// <summary>
        /// Список добавленных источников
        /// </summary>
        [Reactive]
        public ObservableCollection<string> SourceForCookingList { get; set; }

        /// <summary>
        /// An empty string matches every group, because any name contains the empty string.
        /// </summary>
        [Reactive]
        public string GroupSearchStr { get; set; }

        /// <summary>
        /// Unfiltered source of root groups; SaveConfig reads selections from here, so groups
        /// hidden by the search are still saved.
        /// </summary>
        [Reactive]
        public SourceList<ProductGroupCheckboxModel> ProductGroupList { get; set; }

        /// <summary>
        /// Filtered, sorted view of ProductGroupList that the view binds to.
        /// </summary>
        [Reactive]
        public IObservableCollection<ProductGroupCheckboxModel> ProductGroupListBindable { get; set; }

        /// <summary>
        /// While true, changes to IsStopped and IsBoosted are treated as coming from the server and
        /// launch no commands.
        /// </summary>
        [Reactive]
        public bool IsUpdatingFromServer { get; set; }

        /// <summary>
        /// Requires HostScreen to be an AppRouterScreen with a view; otherwise reading it throws.
        /// </summary>
        public Dispatcher Dispatcher => (this.HostScreen as AppRouterScreen).View.Dispatcher;


        public string UrlPathSegment { get; } = "EvoKitchenConfiguratorView";

        public IScreen HostScreen { get; }

        public IViewManager ViewManager { get; }

        public ReactiveCommand<Unit, Unit> UpdateSelected { get; }

        public ReactiveCommand<Unit, Unit> UpdateStatusCommand { get; }

        public ReactiveCommand<Unit, Unit> StartStopTimeCommand { get; }

        public ReactiveCommand<Unit, Unit> CancelStopTimeCommand { get; }

        public ReactiveCommand<Unit, Unit> StartBoostTimeCommand { get; }

        public ReactiveCommand<Unit, Unit> CancelBoostTimeCommand { get; }

        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }

        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        public ReactiveCommand<Unit, Unit> ShowAutomaticCookingInfoCommand { get; }

        public ReactiveCommand<Unit, Unit> ShowLocalDurationInfoCommand { get; }

        /// <summary>
        /// Each read creates a command that closes the host window.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create(
            ((AppRouterScreen)this.HostScreen).View.Close, null);

        public ReactiveCommand<string, Unit> RemoveSourceCommand { get; }

        public ReactiveCommand<Unit, Unit> AddSourceCommand { get; }

        /// <summary>
        /// Builds a recursive predicate. A group passes if its own name contains the search text,
        /// ignoring case by lowering both sides, or if any descendant passes. As a side effect, it
        /// narrows Children to the passing subtrees.
        /// </summary>
        private Func<ProductGroupCheckboxModel, bool> MakeFilter(string searchStr)
        {
            return (prodGroup) =>
            {
                // Restores the full child set first, so a narrower result from a previous search
                // does not hide children from this one.
                prodGroup.Children = prodGroup.AllChildren;
                var filter = prodGroup.Name.ToLower().Contains(searchStr.ToLower());

                // Example with search "soup": a group "Kitchen" with children "Soups" and "Salads"
                // gets Children = [Soups] and passes, even though its own name does not match.
                if (prodGroup.Children != null && prodGroup.Children.Count > 0)
                {
                    var children = new ObservableCollection<ProductGroupCheckboxModel>();

                    foreach (var child in prodGroup.Children)
                    {
                        if (MakeFilter(searchStr)(child))
                        {
                            children.Add(child);
                        }
                    }

                    // When no child matches, Children stays as the full AllChildren set. A group
                    // matched by its own name therefore shows all its children.
                    if (children.Count > 0)
                    {
                        prodGroup.Children = children;
                        return true;
                    }
                }

                return filter;
            };
        }



        /// <summary>
        /// Runs on the main-thread scheduler because it sets bound properties and fills the
        /// SourceList. Each call appends the loaded root groups to ProductGroupList.
        /// </summary>
        public IObservable<Unit> LoadConfig()
        {
            return Observable.Start(() =>
            {
                _config = _configurationService.Load();

                KitchenTableEnabled = _config.KitchenTableEnabled;
                Server = _config.Server;
                // Stop and boost start as false here; real values arrive only from UpdateStatus.
                IsStopped = false;
                IsBoosted = false;

                IsConfigurated = false;

                LocalDurationEnabled = _config.LocalDurationEnabled;

                LocalDuration = _config.LocalDuration;
                // A missing value in the stored configuration means automatic cooking is on.
                AutomaticCookingEnabled = _config.AutomaticCookingEnabled.GetValueOrDefault(true);
                // Copies the stored sources into a new collection that the add and remove commands
                // edit.
                SourceForCookingList = new ObservableCollection<string>(_config.SourcesForCooking);

                // Sections of the host terminal group; a product group is kept only if its
                // products appear in one of them.
                var sections = _operationService.GetTerminalsGroupRestaurantSections(_operationService.GetHostTerminalsGroup());

                // Only parentless groups become roots. Each model is built with the stored allowed
                // ids, and then its subtree is pruned by section.
                var productGroups = _operationService.GetProductGroups()
                    .Where(x => x.TryGetParent() == null)
                    .Select(x => new ProductGroupCheckboxModel(x, _config.AllowedProductGroups, _operationService))
                    .Where(x => FilterProductGroupsBySections(x, sections))
                    .ToList();

                ProductGroupList.AddRange(productGroups);
                // Without a stored token, no status request is made and IsUpdatingFromServer stays
                // true.
                if (!string.IsNullOrEmpty(_config.Token))
                {
                    UpdateStatusCommand.Execute().RunAsync();
                }
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Keeps a group when any of its direct child products is included in a menu section from
        /// the list, or when any child group is kept recursively. Children is pruned in place to
        /// the kept child groups.
        /// </summary>
        private bool FilterProductGroupsBySections(ProductGroupCheckboxModel productGroup,
            IReadOnlyList<IRestaurantSection> sections)
        {
            var childrenProducts = _operationService.GetProductGroupById(productGroup.Id).TryGetChildProducts();

            // Null products or null section lists count as "not in any section" through the ==
            // true comparisons.
            var hasObjectsInSections = childrenProducts?.Any(
                p => _operationService.GetIncludedInMenuSectionsByProduct(p)?.Intersect(sections).Any() == true) == true;

            // Рекурсия по всем дочерним карточкам
            var productGroupChildren = productGroup.Children.Where(
                x => FilterProductGroupsBySections(x, sections)).ToList();

            // The child list above was materialized with ToList before this Clear. A lazy query
            // would read the already-emptied collection and keep nothing.
            productGroup.Children.Clear();
            foreach (var productGroupChild in productGroupChildren)
            {
                productGroup.Children.Add(productGroupChild);
            }

            return hasObjectsInSections || productGroupChildren.Any();
        }

        /// <summary>
        /// WindowActive is false only for the duration of the ShowNotification call.
        /// </summary>
        public IObservable<Unit> ShowAutomaticCookingInfo()
        {
            return Observable.Start(() =>
            {
                WindowActive = false;

                _dialogService.ShowNotification("АВТОПЕРЕВОД В СТАТУС ГОТОВИТЬСЯ", "При переводе кнопки в активный режим, " +
                                                                                  "заказы доставки и самовывоза из указанных источников, будут переводится " +
                                                                                  "в статус “Готовится” автоматически", "ПОНЯТНО");
                WindowActive = true;
            }, RxApp.MainThreadScheduler);
        }

        public IObservable<Unit> ShowLocalDurationInfo()
        {
            return Observable.Start(() =>
            {
                WindowActive = false;

                _dialogService.ShowNotification("Использовать локальный duration",
                    "При переводе кнопки в активный режим, доступна функция введения времени по прошествии, " +
                    "которого перевод заказов самовывоза из указанных источников в статус “Готовится” будет производится автоматическим.",
                    "ПОНЯТНО");
                WindowActive = true;
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Runs on the main thread, then refreshes the status so the view shows the server's own
        /// duration.
        /// </summary>
        public IObservable<Unit> StartStopTime()
        {
            return Observable.Start(() =>
            {
                _logger.Information("Stop setting worked");
                // Hours are sent as minutes, for example StopHours 3 becomes 180.
                _controlService.SetPause(StopHours * 60);
                UpdateStatusCommand.Execute().RunAsync();
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// The control call runs in a task started by Task.Factory.StartNew, and BoostHours and
        /// BoostRatio are read from that task.
        /// </summary>
        public IObservable<Unit> StartBoostTime()
        {
            return Observable.StartAsync(() =>
                Task.Factory.StartNew(
                    () =>
                    {
                        _logger.Information("Boost setting worked");
                        // For example, BoostHours 2 with BoostRatio 1.5 sends 120 minutes at ratio
                        // 1.5.
                        _controlService.SetBoost(BoostHours * 60, BoostRatio);
                        UpdateStatusCommand.Execute().RunAsync();
                    }),
                RxApp.MainThreadScheduler
            );
        }

        /// <summary>
        /// Resumes a paused point, then refreshes the status.
        /// </summary>
        public IObservable<Unit> CancelStopTime()
        {
            return Observable.StartAsync(
                () => Task.Factory.StartNew(() =>
                    {
                        _logger.Information("Resume setting worked");
                        _controlService.SetResume();
                        UpdateStatusCommand.Execute().RunAsync();
                    }),
                RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Ends an active boost, then refreshes the status.
        /// </summary>
        public IObservable<Unit> CancelBoostTime()
        {
            return Observable.StartAsync(
                () => Task.Factory.StartNew(() =>
                    {
                        _logger.Information("UnBoost setting worked");
                        _controlService.SetUnBoost();
                        UpdateStatusCommand.Execute().RunAsync();
                    }),
                RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Null or empty disables saving; whitespace-only text is not empty and passes.
        /// </summary>
        internal bool CanSaveConfig(string server)
        {
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Depth-first walk over AllChildren, not the search-filtered Children. Every selected
        /// descendant is added, even when its parent is unselected. A null collection ends that
        /// branch.
        /// </summary>
        private void GetSelectedAllowedProductGroups(ObservableCollection<ProductGroupCheckboxModel> group,
            ref List<Guid> allowedCategories)
        {
            if (group == null)
            {
                return;
            }

            foreach (var gr in group)
            {
                if (gr.Selected)
                {
                    allowedCategories.Add(gr.Id);
                }

                GetSelectedAllowedProductGroups(gr.AllChildren, ref allowedCategories);
            }
        }

        /// <summary>
        /// The body runs in a task started by Task.Factory.StartNew, so every dialog and window
        /// close goes through Dispatcher.Invoke.
        /// </summary>
        public IObservable<Unit> SaveConfig()
        {
            return Observable.StartAsync(() =>
                Task.Factory.StartNew(() =>
                {
                    // The token is the host terminal group's id. The AllowedProductGroups value
                    // set here covers roots only and is replaced a few lines below.
                    var config = new EvoKitchenConfig
                    {
                        Server = Server,
                        Token = _operationService.GetHostTerminalsGroup().Id.ToString(),
                        AutomaticCookingEnabled = AutomaticCookingEnabled,
                        SourcesForCooking = SourceForCookingList.ToList(),
                        LocalDurationEnabled = LocalDurationEnabled,
                        LocalDuration = LocalDuration,
                        KitchenTableEnabled = KitchenTableEnabled,
                        AllowedProductGroups = ProductGroupList.Items.Where(x => x.Selected).Select(x => x.Id).ToList()
                    };

                    // Selected roots first, then selected descendants of every root. A group
                    // appears once for each place it occurs in the tree.
                    var allowedProductGroups = ProductGroupList.Items.Where(x => x.Selected).Select(x => x.Id)
                        .ToList();
                    foreach (var gr in ProductGroupList.Items)
                    {
                        GetSelectedAllowedProductGroups(gr.AllChildren, ref allowedProductGroups);
                    }

                    config.AllowedProductGroups = allowedProductGroups;
                    // Without kitchen tables, the configuration is saved without contacting the
                    // server.
                    if (!KitchenTableEnabled)
                    {
                        _configurationService.Save(config);
                        IsConfigurated = true;
                        Dispatcher.Invoke(() =>
                        {
                            _dialogService.ShowNotification("НАСТРОЙКИ СОХРАНЕНЫ УСПЕШНО", "", "ХОРОШО");
                            ((AppRouterScreen)this.HostScreen).View.Close();
                        });
                    }
                    else
                    {
                        try
                        {
                            // Resolves a client built from the new configuration and saves only
                            // when its status request returns HTTP 200. Any other code shows a
                            // connection error, and a thrown exception shows its message. In both
                            // cases nothing is saved.
                            if (PluginContext.Container.Resolve<IControlClient>(
                                    new NamedParameter("evoKitchenConfig", config))
                                .GetStatus().StatusCode == HttpStatusCode.OK)
                            {
                                _configurationService.Save(config);
                                IsConfigurated = true;
                                Dispatcher.Invoke(() =>
                                {
                                    _dialogService.ShowNotification("ПЛАГИН УСПЕШНО АКТИВИРОВАН", "", "ХОРОШО");
                                    ((AppRouterScreen)this.HostScreen).View.Close();
                                });
                            }
                            else
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    _dialogService.ShowNotification("ОШИБКА",
                                        "Не удалось отправить данные, проверьте подключение к интернету.", "НАЗАД");
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                _dialogService.ShowNotification("ОШИБКА", "Проверьте корректность введенных данных. Ошибка: " + ex.Message,
                                    "Назад");
                            });
                        }
                    }
                    
                }), RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Обновляет статусы контроллера точки
        /// </summary>
        /// <returns>Команда обновления статуса контролов</returns>
        private IObservable<Unit> UpdateStatus()
        {
            // Runs synchronously on the UI thread when the command starts, so the flag is already
            // set before any status field is written.
            Dispatcher.Invoke(() => IsUpdatingFromServer = true);
            return Observable.Start(() =>
            {
                // Duration is in minutes, matching the minutes sent by SetPause and SetBoost.
                var (pointStatus, duration, ratio) = _controlService.GetStatus();

                switch (pointStatus)
                {
                    case PointStatus.Normal:
                        IsStopped = false;
                        IsBoosted = false;
                        StopHours = 0;
                        BoostHours = 0;
                        BoostRatio = 0;
                        break;
                    case PointStatus.Boosted:
                        StopHours = 0;
                        // Rounds up to whole hours: 90 minutes gives 1.5, which becomes 2, and 60
                        // minutes gives exactly 1.
                        BoostHours = (int)Math.Ceiling(duration / 60.0);
                        BoostRatio = ratio;
                        IsBoosted = true;
                        IsStopped = false;
                        break;
                    case PointStatus.Stopped:
                        BoostHours = 0;
                        StopHours = (int)Math.Ceiling(duration / 60.0);
                        IsBoosted = false;
                        IsStopped = true;
                        BoostRatio = 0;
                        break;
                    // An unrecognized status resets everything, including IsConfigurated.
                    default:
                        IsStopped = false;
                        IsBoosted = false;
                        StopHours = 0;
                        BoostHours = 0;
                        BoostRatio = 0;
                        IsConfigurated = false;
                        break;
                }
                // Cleared last, after every property write, so later user toggles launch commands
                // again.
                IsUpdatingFromServer = false;
            }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Adds the input only if no exact, case-sensitive equal is already listed, then clears the
        /// input in both cases.
        /// </summary>
        public IObservable<Unit> AddSource()
        {
            return Observable.Start(() =>
            {
                if (!SourceForCookingList.Any(item => item == SourceForCooking))
                {
                    SourceForCookingList.Add(SourceForCooking);
                }

                SourceForCooking = string.Empty;
            }, RxApp.MainThreadScheduler);
        }
    }
}
