namespace Plugin.App.Enums
{
    /// <summary>
    /// Статус точки в облаке EvoKitchen
    /// </summary>
    public enum PointStatus
    {
        /// <summary>
        /// Облако не ответило или ответило иначе
        /// </summary>
        Unknown,
        /// <summary>
        /// These names must match the cloud's status strings exactly, because ControlService parses
        /// them with the case-sensitive Enum.TryParse.
        /// </summary>
        Normal,
        Boosted,
        Stopped
    }
}
