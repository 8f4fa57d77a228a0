namespace MechanicaMundi
{
    /// <summary>
    /// Типы зон.
    /// </summary>
    public enum ZoneTypes
    {
        /// <summary>
        /// Прожорливая.
        /// </summary>
        Heat, 
        /// <summary>
        /// Делает бесполезным передвижение.
        /// </summary>
        Calm, 
        /// <summary>
        /// Штормит. По силам.
        /// </summary>
        Storm 
    }
}
