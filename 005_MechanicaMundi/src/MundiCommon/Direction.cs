namespace MundiCommon
{
    /// <summary>
    /// Существующие варианты направлений на юниверсе.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Values run clockwise from North in 45-degree steps, so value times 45 gives the bearing;
        /// East, 2, is 90.
        /// </summary>
        North = 0,
        NorthEast = 1,
        East = 2,
        SouthEast = 3,
        South = 4,
        SouthWest = 5,
        West = 6,
        NorthWest = 7
    }
}
