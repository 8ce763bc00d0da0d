/*
 * Builds a tree of product groups for a checkbox list. Each node copies a group's id and name and
 * is ticked when its id is in the allowed list. It then builds its children recursively from every
 * host group whose parent has this id. Children and AllChildren start as the same collection;
 * search can replace Children while AllChildren keeps the full set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;

namespace Plugin.App.Models
{
    /// <summary>
    /// Группа продуктов с отметкой и дочерними группами
    /// </summary>
    public class ProductGroupCheckboxModel : ReactiveObject
    {
        public ProductGroupCheckboxModel(IProductGroup productGroup, List<Guid> allowedProductGroups,
            IOperationService operationService)
        {
            Id = productGroup.Id;
            Name = productGroup.Name;
            Selected = allowedProductGroups.Contains(Id);
            // Every node scans the whole group list, so a tree of n groups makes n × n parent
            // checks.
            Children = AllChildren = new ObservableCollection<ProductGroupCheckboxModel>(operationService.GetProductGroups()
                .Where(x => x.TryGetParent()?.Id == Id)
                .Select(x => new ProductGroupCheckboxModel(x, allowedProductGroups, operationService)));
        }

        public Guid Id { get; }

        public string Name { get; }

        [Reactive]
        public bool Selected { get; set; }

        /// <summary>
        /// Все дочерние группы; в Children только те, что подходят под поиск
        /// </summary>
        public ObservableCollection<ProductGroupCheckboxModel> AllChildren { get; }

        [Reactive]
        public ObservableCollection<ProductGroupCheckboxModel> Children { get; set; }
    }
}
