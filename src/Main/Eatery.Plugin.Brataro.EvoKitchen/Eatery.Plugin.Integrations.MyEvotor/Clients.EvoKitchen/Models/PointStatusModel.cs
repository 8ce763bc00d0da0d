namespace Clients.EvoKitchen.Models
{
    /// <summary>
    /// Статус точки в облаке
    /// </summary>
    public class PointStatusModel
    {
        /// <summary>
        /// Normal, Boosted или Stopped
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Минут до окончания остановки или ускорения
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Boost factor. If Status is not a PointStatus name, ControlService drops this value and
        /// reports 0.
        /// </summary>
        public float Ratio { get; set; }
    }
}
