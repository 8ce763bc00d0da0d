using Autofac;

namespace Plugin.Sdk.Wpf
{
    /// <summary>
    /// This is static and shared by all callers. Each plug-in construction overwrites it, and
    /// ShowConfigurator and the tests read it.
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Контейнер, который собирает плагин
        /// </summary>
        public static IContainer Container { get; set; }
    }
}
