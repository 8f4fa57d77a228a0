namespace MechanicaMundi
{
    /// <summary>
    /// Режим наблюдения.
    /// </summary>
    public enum SailingModes
    {
        /// <summary>
        /// На главной странице, и начало игры. Занятие портом.
        /// </summary>
        InPort,
        /// <summary>
        /// Параметры курса, плавание.
        /// </summary>
        Course,
        /// <summary>
        /// Прибрежное плавание.
        /// </summary>
        CoastalSailing,
        /// <summary>
        /// Автоматический маршрут. Режим наблюдения.
        /// </summary>
        InRoute,
    }
    /// <summary>
    /// Режим плавания. На ровной, еле движимой лодке, в пределах берега, в порту.
    /// </summary>
    public enum SailingAreas
    {
        /// <summary>
        /// Water type under the ship: coast, open sea or bay.
        /// </summary>
        Coastal,
        Ocean,
        Bay
    }
    /// <summary>
    /// Экипировка парусом.
    /// </summary>
    public enum Sails
    {
        /// <summary>
        /// None is distinct from Anchor.
        /// </summary>
        None,
        Anchor,
        Drift,
        ReefSails,
        FullSails,
    }
}
