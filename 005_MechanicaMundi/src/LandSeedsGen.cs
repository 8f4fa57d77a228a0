/*
 * Picks seed cells on lands by spaced random sampling. Each pass picks a random candidate from
 * ListUtils.GetRandomItem, records it, and removes every candidate within the given distance
 * according to Terra.CellsInRange, until no candidates remain. Settlement and bay seeds start from
 * shore cells. Native seeds use white and native lands with ShoreLevel 3 or more, legend seeds use
 * Legends lands with ShoreLevel exactly 4, and both methods also write their seeds into the
 * LandData. Cells in forbidden are never picked, and each method returns the union of its seeds
 * over all lands.
 */
using System.Linq;
using HexTerra;
using Utils;

namespace MechanicaMundi;

public static class LandSeedsGen
{
    /// <summary>
    /// Result depends on the order of landsData. White and native lands reserve their cleared
    /// areas, and cells of later lands inside those areas are skipped.
    /// </summary>
    public static HashSet<VecInt2> CalcSettlSeeds(Terra _Terra,List<LandData> landsData,int settlDistance, HashSet<VecInt2> forbidden)
    {
        HashSet<VecInt2> result = [];
        HashSet<VecInt2> allNearSetts = [];

        foreach (LandData ld in landsData)
        {
            HashSet<VecInt2> cells = [];

            foreach (var item in _Terra.GetLandCells(ld.LandNum))
                cells.Add(item);
            // Forbidden cells and cells already reserved by earlier white or native lands are
            // removed before any pick on this land.
            cells.ExceptWith(forbidden);
            cells.ExceptWith(allNearSetts);

            HashSet<VecInt2> shores = [];
            foreach (var item in cells)
            {
                if(_Terra.Region(item) == Regions.Shore)
                    shores.Add(item);                 
            }

            // Shore cells are seeded first. Each pick clears shore cells and remaining land cells
            // within settlDistance, so no later seed on this land can fall inside that range.
            while (shores.Count > 0)
            {
                VecInt2 sett = ListUtils.GetRandomItem(shores);
                result.Add(sett);

                HashSet<VecInt2> toRemove = _Terra.CellsInRange(sett, settlDistance);
                // Adding sett keeps the picked cell out of the sets even if CellsInRange leaves
                // the centre out.
                toRemove.Add(sett);
                shores.ExceptWith(toRemove);
                cells.ExceptWith(toRemove);

                bool landIsWhite = ld.LandType == LandTypes.LandWhite ||
                                   ld.LandType == LandTypes.LandNative;
                // Only white and native lands reserve their cleared areas for lands processed
                // later. Clearings on other lands affect only the land itself.
                if (landIsWhite) allNearSetts.UnionWith(toRemove);

            }
            // Inland cells still left after the shores run out are sampled with the same spacing.
            // They already exclude every cell within range of this land's shore seeds.
            result.UnionWith(GetRandomCells(_Terra, cells, settlDistance));
        }

        return result;
    }


    public static HashSet<VecInt2> CalcBaySeeds(Terra _Terra, List<LandData> landsData,int distance, HashSet<VecInt2> forbidden)
    {
        HashSet<VecInt2> result = [];
        HashSet<VecInt2> allOtherBay = [];

        foreach (LandData ld in landsData)
        {
            HashSet<VecInt2> cells = [];
            foreach (var item in _Terra.GetLandCells(ld.LandNum))
                cells.Add(item);
            cells.ExceptWith(forbidden);

            HashSet<VecInt2> shores = [];

            // Cells reserved by earlier white or native lands are excluded here at the shore
            // filter. There is no inland pass, so only shore cells can become bay seeds.
            foreach (var item in cells)
            {
                if(_Terra.Region(item) == Regions.Shore)
                    if(!allOtherBay.Contains(item))
                        shores.Add(item);
            }

            // Each pick removes shore cells within distance. As with settlements, only white and
            // native lands add their cleared area to allOtherBay.
            while (shores.Count > 0)
            {
                VecInt2 sett = ListUtils.GetRandomItem(shores);
                result.Add(sett);

                HashSet<VecInt2> toRemove = _Terra.CellsInRange(sett, distance);
                toRemove.Add(sett);
                shores.ExceptWith(toRemove);

                bool landIsWhite = ld.LandType == LandTypes.LandWhite ||
                                   ld.LandType == LandTypes.LandNative;
                if (landIsWhite) allOtherBay.UnionWith(toRemove);
            }
        }

        return result;
    }

    public static HashSet<VecInt2> CalcNativesSeeds(Terra _Terra, List<LandData> landsData, int distance, HashSet<VecInt2> forbidden)
    {
        HashSet<VecInt2> result = [];

        foreach (var land in landsData)
        {
           bool landIsWhite = land.LandType == LandTypes.LandWhite ||
                              land.LandType == LandTypes.LandNative;
           if (landIsWhite)
           {
               HashSet<VecInt2> cells = [];
               foreach (var item in _Terra.GetLandCells(land.LandNum))
               {
                   if(forbidden.Contains(item)) continue;

                   // Only cells with ShoreLevel 3 or more are candidates.
                   if(_Terra.ShoreLevel(item)>=3) 
                       cells.Add(item);
               }

               HashSet<VecInt2> nativeSeeds = GetRandomCells(_Terra, cells, distance);//так будут определяться места родных поселений и наиболее удалённых игрионских
               result.UnionWith(nativeSeeds);
               // Replaces the land's NativeSeeds, so the passed LandData objects are changed.
               // Lands of other types keep whatever they had.
               land.NativeSeeds = nativeSeeds.ToList();
           }
        }

        return result;
    }

    public static HashSet<VecInt2> CalcLegendSeeds(Terra _Terra, List<LandData> landsData, int distance, HashSet<VecInt2> forbidden)
    {
        HashSet<VecInt2> result = [];

        foreach (var land in landsData)
        {
            if (land.LandType == LandTypes.Legends)
            {
                HashSet<VecInt2> cells = [];
                foreach (var item in _Terra.GetLandCells(land.LandNum))
                {
                    if(forbidden.Contains(item)) continue;

                    // Only cells with ShoreLevel exactly 4 are candidates.
                    if(_Terra.ShoreLevel(item)==4) 
                        cells.Add(item);
                }

                HashSet<VecInt2> legendCells = GetRandomCells(_Terra, cells, distance);//так будут определяться отдалённые районы легенды
                result.UnionWith(legendCells);
                HashSet<VecInt2> legendSeeds = [];
                foreach (var l in legendCells) legendSeeds.Add(l);
                // Replaces the land's LegendsSeeds with a set of its own.
                land.LegendsSeeds = legendSeeds;
            }
        }

        return result;
    }

     /// <summary>
     /// Works on a copy, so the caller's set is left unchanged, and an empty input returns an empty
     /// set. Example with distance 1 and candidates A–B–C in a row: picking B first clears A and C
     /// and gives one seed, while picking A first leaves C as a second seed. The seed count
     /// therefore varies with the random order.
     /// </summary>
     private static  HashSet<VecInt2> GetRandomCells(Terra _Terra,HashSet<VecInt2> possibleCoors, int distance)
     {
         HashSet<VecInt2> result = [];
         HashSet<VecInt2> possibleCells = [];
         foreach (var c in possibleCoors)
         {
             possibleCells.Add(c);
         }

         while (possibleCells.Count > 0)
         {
             VecInt2 sett = ListUtils.GetRandomItem(possibleCells);
             result.Add(sett);
             // Removing sett explicitly ends the loop even if CellsInRange does not include the
             // centre.
             possibleCells.Remove(sett);

             HashSet<VecInt2> toRemove = [];
             foreach (var c in _Terra.CellsInRange(sett, distance))
             {
                 toRemove.Add(c);
             }

             possibleCells.ExceptWith(toRemove);
         }

         return result;
     }
}
