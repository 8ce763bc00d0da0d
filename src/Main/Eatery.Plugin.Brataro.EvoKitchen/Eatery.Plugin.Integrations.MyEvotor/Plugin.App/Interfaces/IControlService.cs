using Plugin.App.Enums;

namespace Plugin.App.Interfaces
{
    /// <summary>
    /// Остановка и ускорение точки из сохранённых настроек
    /// </summary>
    public interface IControlService
    {
        /// <summary>
        /// Статус точки, минуты до его окончания и коэффициент ускорения
        /// </summary>
        (PointStatus status, int duration, float ratio) GetStatus();

        /// <summary>
        /// In ControlService, each Set method throws WebException when the settings store or the
        /// cloud rejects the request.
        /// </summary>
        void SetPause(int minutes);

        void SetBoost(int minutes, float ratio);

        void SetResume();

        void SetUnBoost();
    }
}
