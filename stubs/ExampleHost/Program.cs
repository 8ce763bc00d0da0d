// Example host: a console program that plays iikoFront and no more. It holds a small menu in memory, constructs
// the plug-in and presses its button in the plug-ins menu. The window opens on Windows; under Mono the run stops
// where WPF is needed.
using System;
using Plugin.App;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.UI;

namespace ExampleHost
{
    internal static class Program
    {
        private sealed class ViewManager : IViewManager
        {
        }

        [STAThread]
        private static void Main()
        {
            var host = new TerminalsGroup();
            var hall = new RestaurantSection(host);
            var bar = new RestaurantSection(new TerminalsGroup());
            var drinks = new ProductGroup("Напитки");
            var hot = new ProductGroup("Горячее");
            var soups = new ProductGroup("Супы", hot);
            var stock = new ProductGroup("Склад");
            new Product(drinks, hall, bar);
            new Product(soups, hall);
            new Product(stock, bar);

            var operationService = new InMemoryOperationService(host, new[] { hall, bar },
                new[] { drinks, hot, soups, stock });
            new EvoKitchenPlugin(operationService);

            foreach (var button in operationService.PluginsMenu)
            {
                Console.WriteLine("Меню плагинов: " + button.Key);
                button.Value(new ViewManager());
            }
        }
    }
}
