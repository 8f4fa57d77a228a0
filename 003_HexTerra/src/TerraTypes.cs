namespace HexTerra
{
    /** Направления на шесть соседей гексагональной ячейки */
    public enum Dirs { NE, E, SE, SW, W, NW }

    /// <summary>
    /// Ocean and Coastal are water (Coastal touches land); Shore (touching water), Land,
    /// GreatLand and MarshSwamp are land; Border is the map's edge.
    /// </summary>
    public enum Regions { Border, Ocean, Coastal, Shore, Land, GreatLand, MarshSwamp }

    /// <summary>
    /// Member names are also the sprite folder names under CONTENT/terrain. Сanebrake begins with a
    /// Cyrillic С, as the colour table names it.
    /// </summary>
    public enum Terrains
    {
        Sea, Plain, Hills, Hill_Peaks, Forests, Minor,
        Cordillera, Grassland, Сanebrake, Desert, Moorland, Tundra
    }

    /// <summary>
    /// Continent, SmallContinent, LargeIsland and Island are the land masses TerraEditor finds; the
    /// others are the kinds a world gives its lands.
    /// </summary>
    public enum LandTypes
    {
        Ocean, Continent, SmallContinent, LargeIsland, Island,
        Continental1, Continental2, Island1, Island2, LandWhite, LandNative, Legends
    }
}
