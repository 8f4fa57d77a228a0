/*
 * Holds fixed point tables per discovery type, one for first discoveries and a lower one for
 * secondary sightings of known cells.
 */
using System.Collections.Generic;

namespace MechanicaMundi;

public static class DiscoveryPoints
{
    private static readonly Dictionary<DiscovaryTypes, int> _discoveryPoints = new ()
    {
        { DiscovaryTypes.Oceanic,     2  },
        { DiscovaryTypes.Coastal,     12 },
        { DiscovaryTypes.Lands,       20 },
        { DiscovaryTypes.Settlements, 32 }
    };
    private static readonly   Dictionary<DiscovaryTypes, int> _secondaryDiscoveryPoints = new ()
    {
        { DiscovaryTypes.Oceanic,     1 },
        { DiscovaryTypes.Coastal,     8 },
        { DiscovaryTypes.Lands,       12 },
        { DiscovaryTypes.Settlements, 16 }
    };

    /// <summary>
    /// The dictionaries are indexed directly, so a type missing from a table throws
    /// KeyNotFoundException.
    /// </summary>
    public static int    GetPointsForDiscovery(DiscovaryTypes dis)        => _discoveryPoints[dis];
    public static int    GetPointsForSecondaryDiscovery(DiscovaryTypes dis) => _secondaryDiscoveryPoints[dis];
}
