namespace Plugin.Sdk.Wpf.Interfaces
{
    /// <summary>
    /// ShowNotification returns only after the user closes the window.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Модальное окно с сообщением и одной кнопкой, которая его закрывает
        /// </summary>
        void ShowNotification(string title, string message, string buttonText);
    }
}
