namespace MechanicaMundi
{
    /// <summary>
    /// Тип отряда.
    /// </summary>
    public enum SquadTypes
    {
        /// <summary>
        /// Конкистадор.
        /// </summary>
        Conquistador
    }
}
