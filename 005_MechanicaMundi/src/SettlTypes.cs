namespace MechanicaMundi
{
    /// <summary>
    /// Тип сеттлемента
    /// </summary>
    public enum SettlTypes
    {
        /// <summary>
        /// Kinds of settlement; LandingPlace also matches a game event type.
        /// </summary>
        City,
        Fort,
        TradePost,
        Village,
        LandingPlace
    }

    /// <summary>
    /// Снабжение сеттлемента
    /// </summary>
    public enum SettlSupplies { Full }
}
