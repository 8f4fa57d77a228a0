namespace MechanicaMundi
{
    /// <summary>
    /// Тип ветра.
    /// </summary>
    public enum WindTypes
    {
        /// <summary>
        /// Values rise with force, matching the bands in Wind.AdjustWindType.
        /// </summary>
        Calm,
        Breeze,
        Fresh,
        Strong,
        Storm
    }
}
