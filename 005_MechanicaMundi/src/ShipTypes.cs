namespace MechanicaMundi
{
    /// <summary>
    /// Тип корабля.
    /// </summary>
    public enum ShipTypes
    {
        /// <summary>
        /// Ship hulls available to a fleet.
        /// </summary>
        Caravel,
        Nao,
    }
}
