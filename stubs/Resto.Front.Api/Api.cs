// Stand-in for the iikoFront API (Resto.Front.Api), which is the host's and is not served:
// only what the plug-in calls, and an operation service that answers from a menu held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// Empty in this stub, whereas in iikoFront IFrontPlugin extends IDisposable, so a plug-in
    /// there must also implement Dispose.
    /// </summary>
    public interface IFrontPlugin
    {
    }

    /// <summary>
    /// Holds only the few members the plug-in calls, whereas the host's interface has many more.
    /// </summary>
    public interface IOperationService
    {
        ITerminalsGroup GetHostTerminalsGroup();
        IReadOnlyList<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup);
        IReadOnlyList<IProductGroup> GetProductGroups();
        IProductGroup GetProductGroupById(Guid id);
        IReadOnlyList<IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product);
        void AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }

    /// <summary>
    /// Операции хоста над меню, которое задано в памяти
    /// </summary>
    public class InMemoryOperationService : IOperationService
    {
        private readonly ITerminalsGroup _hostTerminalsGroup;
        private readonly IReadOnlyList<RestaurantSection> _sections;
        private readonly IReadOnlyList<IProductGroup> _productGroups;

        public InMemoryOperationService(ITerminalsGroup hostTerminalsGroup, IReadOnlyList<RestaurantSection> sections,
            IReadOnlyList<ProductGroup> productGroups)
        {
            _hostTerminalsGroup = hostTerminalsGroup;
            _sections = sections;
            _productGroups = productGroups;
        }

        public ITerminalsGroup GetHostTerminalsGroup() => _hostTerminalsGroup;

        public IReadOnlyList<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) =>
            _sections.Where(x => x.TerminalsGroup == terminalsGroup).ToList();

        public IReadOnlyList<IProductGroup> GetProductGroups() => _productGroups;

        public IProductGroup GetProductGroupById(Guid id) => _productGroups.Single(x => x.Id == id);

        public IReadOnlyList<IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product) =>
            ((Product)product).Sections;

        /// <summary>
        /// Кнопки меню плагинов: подпись и то, что хост вызывает при нажатии
        /// </summary>
        public Dictionary<string, Action<IViewManager>> PluginsMenu { get; } = new Dictionary<string, Action<IViewManager>>();

        public void AddButtonToPluginsMenu(string caption, Action<IViewManager> callback) => PluginsMenu.Add(caption, callback);
    }
}

namespace Resto.Front.Api.UI
{
    /// <summary>
    /// Empty here, whereas the host's IViewManager offers methods that show popups and dialogs on
    /// the terminal.
    /// </summary>
    public interface IViewManager
    {
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminalsGroup
    {
        Guid Id { get; }
    }

    public class TerminalsGroup : ITerminalsGroup
    {
        public Guid Id { get; } = Guid.NewGuid();
    }
}

namespace Resto.Front.Api.Data.Organization.Sections
{
    public interface IRestaurantSection
    {
    }

    public class RestaurantSection : IRestaurantSection
    {
        public RestaurantSection(ITerminalsGroup terminalsGroup) => TerminalsGroup = terminalsGroup;

        public ITerminalsGroup TerminalsGroup { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
    }

    public interface IProductGroup
    {
        Guid Id { get; }
        string Name { get; }
        IProductGroup TryGetParent();
        IEnumerable<IProduct> TryGetChildProducts();
    }

    public class Product : IProduct
    {
        /// <summary>
        /// Товар группы, включённый в меню отделений
        /// </summary>
        public Product(ProductGroup productGroup, params IRestaurantSection[] sections)
        {
            Sections = sections;
            productGroup.Products.Add(this);
        }

        public IReadOnlyList<IRestaurantSection> Sections { get; }
    }

    public class ProductGroup : IProductGroup
    {
        private readonly ProductGroup _parent;

        public ProductGroup(string name, ProductGroup parent = null)
        {
            Name = name;
            _parent = parent;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; }
        public List<IProduct> Products { get; } = new List<IProduct>();
        public IProductGroup TryGetParent() => _parent;
        public IEnumerable<IProduct> TryGetChildProducts() => Products;
    }
}
