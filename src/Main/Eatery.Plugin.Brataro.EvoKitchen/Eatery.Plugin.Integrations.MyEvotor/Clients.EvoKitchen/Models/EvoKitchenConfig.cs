using System;
using System.Collections.Generic;

namespace Clients.EvoKitchen.Models
{
    /// <summary>
    /// Настройки EvoKitchen
    /// </summary>
    public class EvoKitchenConfig
    {
        /// <summary>
        /// Адрес облака EvoKitchen
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Точка в облаке: Id группы терминалов
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// The tests expect a config saved without this value to load in the configurator as
        /// enabled.
        /// </summary>
        public bool? AutomaticCookingEnabled { get; set; }

        /// <summary>
        /// The lists start empty rather than null, so a new config returned by Load on 404 has
        /// usable lists.
        /// </summary>
        public List<string> SourcesForCooking { get; set; } = new List<string>();

        public bool LocalDurationEnabled { get; set; }

        public int LocalDuration { get; set; }

        public bool KitchenTableEnabled { get; set; }

        /// <summary>
        /// Ids of the checked product groups. ProductGroupCheckboxModel marks a group selected when
        /// its Id is in this list.
        /// </summary>
        public List<Guid> AllowedProductGroups { get; set; } = new List<Guid>();
    }
}
