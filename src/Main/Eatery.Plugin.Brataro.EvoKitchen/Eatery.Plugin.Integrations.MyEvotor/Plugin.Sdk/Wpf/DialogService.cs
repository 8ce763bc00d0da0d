/*
 * Shows a modal message window built in code: a bold, wrapping title, then the message and one
 * button, stacked at most 400 pixels wide. The window is centred on the screen and sized to its
 * content. The call blocks until the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.Sdk.Wpf
{
    public class DialogService : IDialogService
    {
        public void ShowNotification(string title, string message, string buttonText)
        {
            var panel = new StackPanel { Margin = new Thickness(16), MaxWidth = 400 };
            panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            // Кнопка отмены закрывает модальное окно
            panel.Children.Add(new Button { Content = buttonText, IsCancel = true, Margin = new Thickness(0, 16, 0, 0) });

            new Window
            {
                Title = title,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            }.ShowDialog();
        }
    }
}
