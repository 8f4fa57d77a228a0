namespace MechanicaMundi
{
    /// <summary>
    /// Тип юнита.
    /// </summary>
    public enum UnitTypes
    {
        /// <summary>
        /// Юнит - флот, начиная с 1.
        /// </summary>
        Fleet,
        /// <summary>
        /// Юнит - отряд, начиная с 1.
        /// </summary>
        Squad
    }
}
