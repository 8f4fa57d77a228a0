namespace MechanicaMundi
{
    /// <summary>
    /// Типы доступных исследований.
    /// </summary>
    public enum DiscovaryTypes
    {
        /// <summary>
        /// Kinds of discovery, from open sea to inhabited places.
        /// </summary>
        Oceanic,
        Coastal,
        Lands,
        Settlements
    }
}
