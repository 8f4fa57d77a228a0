namespace MechanicaMundi
{
    /// <summary>
    /// Типы игровых событий.
    /// </summary>
    public enum GameEventTypes
    {
        /// <summary>
        /// None stands for no event.
        /// </summary>
        None,
        HomePort,
        NativePort,
        LandingPlace,
        CourseOnShallow,
        Settlement
    }
    /// <summary>
    /// Типы опций.
    /// </summary>
    public enum EventOptionTypes
    {
        /// <summary>
        /// Choices offered in an event.
        /// </summary>
        Wait,
        Trade,
        Repair
    }
}
