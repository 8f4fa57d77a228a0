/*
 * Places goods sources on the world's lands and then tags settlements near each source with that
 * source's goods. CalcGoods gives every continent one source, drawing weighted extra types when
 * continents outnumber the five base types. It puts pearls and spices on a few random islands and
 * large islands, then spreads each source's goods to settlements within a per-type radius.
 * GetGemSourceCells separately picks random continents through GetRandomList and one random seed
 * cell for each.
 */
using HexTerra;
using System.Numerics;
using Utils;

namespace MechanicaMundi
{
    public class GoodsGen
    {
        private readonly Terra Terra;
        private readonly MundiData _mundiData;

        /// <summary>
        /// These are the weights for drawing extra continental goods. They sum to 16, so gems come
        /// up 1 time in 16 and dyewood 6 times in 16.
        /// </summary>
        private readonly Dictionary<GoodsTypes, int> probabilities = new()
        {
            { GoodsTypes.Gems, 1 },
            { GoodsTypes.Gold, 2 },
            { GoodsTypes.Silver, 3 },
            { GoodsTypes.Ivory, 4 },
            { GoodsTypes.Dyewood, 6 },
        };

        /// <summary>
        /// Sets how many island sources each of these goods gets.
        /// </summary>
        private readonly Dictionary<GoodsTypes, int> countInGame = new()
        {            
            { GoodsTypes.Perl, 2 },
            { GoodsTypes.Spices, 2 },
        };
                
        public GoodsGen(MundiData mundiData, Terra terra)
        {
            _mundiData = mundiData;
            Terra = terra;            
        }

        public List<VecInt2> GetGemSourceCells(Dictionary<int, HashSet<VecInt2>> seedDic, int count)
        {
            if (seedDic.Count == 0) return new List<VecInt2>();
            
            List<VecInt2> gemsCells = new List<VecInt2>();
            List<int> listOfCont = new List<int>();
            
            foreach (var kvp in Terra.LandMassesTypes)
            {
                if (kvp.Value == LandTypes.Continent) listOfCont.Add(kvp.Key);
            }

            listOfCont = ListUtils.GetRandomList(listOfCont, count);

            foreach (int seed in listOfCont)
                gemsCells.Add(ListUtils.GetRandomItem(seedDic[seed]));

            return gemsCells;
        }

        /// <summary>
        /// Continental sources come first, then island sources. Settlements are tagged only at the
        /// end, because RecalcSettlGoods reads every source.
        /// </summary>
        public void CalcGoods(Dictionary<GoodsTypes, int> radiuses) 
        {
            List<LandData> continents = LandsOfType(LandTypes.Continent);
            List<LandData> islands = LandsOfType(LandTypes.Island);
            List<LandData> largeIslands = LandsOfType(LandTypes.LargeIsland);            
            CalcContinentalGoods(continents, radiuses);
            CalcIslandsGoods(islands, largeIslands);
            RecalcSettlGoods(radiuses);
        }

        /// <summary>
        /// The world's lands whose land mass has the given type.
        /// </summary>
        private List<LandData> LandsOfType(LandTypes landType) =>
            _mundiData.LandsData.Where(ld => Terra.LandMassesTypes.TryGetValue(ld.LandNum, out var t) && t == landType).ToList();

        /// <summary>
        /// Adds a source of the goods on a random cell of the land.
        /// </summary>
        private void AddGoodsSource(LandData land, GoodsTypes goodsType) =>
            land.GoodsSourcesData.Add(new GoodsSourceData()
            {
                GoodsType = goodsType,
                Coor = ListUtils.GetRandomItem(Terra.GetLandCells(land.LandNum).ToList())
            });

        private void CalcContinentalGoods(List<LandData> continents, Dictionary<GoodsTypes, int> radiuses)
        {            
            List<GoodsTypes> goodsTypes = new List<GoodsTypes>()
            {
                GoodsTypes.Gems,
                GoodsTypes.Gold,
                GoodsTypes.Silver,
                GoodsTypes.Ivory,
                GoodsTypes.Dyewood,
            };            

            // One goods type per continent: weighted extra types are drawn when there are more
            // continents than types.
            int count = continents.Count;
            // With 7 continents, needCount is 2 and two weighted draws are added, giving 7 types
            // for 7 continents. With 5 or fewer continents no draw happens, and some of the
            // shuffled types are never dequeued.
            int needCount = count - goodsTypes.Count;
            int maxValueOfProb = probabilities.Values.Sum();

            while (needCount > 0)
            {
                int randomValue = Random.Shared.Next(maxValueOfProb);

                GoodsTypes goodsType = GetRandomGoods(randomValue);
                goodsTypes.Add(goodsType);

                needCount--;
            }

            Queue<GoodsTypes> goodsList = goodsTypes.ShuffleListToQueue();

            foreach (LandData continent in continents)
                AddGoodsSource(continent, goodsList.Dequeue());
        }

        /// <summary>
        /// Walks the weights as cumulative ranges. A randomValue of 4 passes gems (sum 1) and gold
        /// (sum 3) and stops at silver (sum 6). A value past the total falls back to the last
        /// entry.
        /// </summary>
        private GoodsTypes GetRandomGoods(int randomValue)
        {
            int sum = 0;
            
            foreach (var item in probabilities)
            {
                var (goodsType, probability) = item;
                sum += probability;

                if (randomValue < sum)
                {                    
                    return goodsType;
                }
            }
            
            var (key, _) = probabilities.Last();
            return key;
        }
        private void CalcIslandsGoods(List<LandData> islands, List<LandData> largeIslands)
        {            
            var lands = islands.GetRandomList(countInGame[GoodsTypes.Perl]);
            var largeLands = largeIslands.GetRandomList(countInGame[GoodsTypes.Spices]);

            foreach (LandData ld in lands)
                AddGoodsSource(ld, GoodsTypes.Perl);
            foreach (LandData ld in largeLands)
                AddGoodsSource(ld, GoodsTypes.Spices);
        }

        /// <summary>
        /// Every settlement within the radius of a source's goods type gets that source's goods.
        /// </summary>
        public void RecalcSettlGoods(Dictionary<GoodsTypes, int> radiuses)
        {
            // Sources are visited land by land, so a settlement within range of several sources
            // keeps the goods of the last one visited.
            foreach (var source in _mundiData.LandsData.SelectMany(ld => ld.GoodsSourcesData))
            {
                var cellsInRange = Terra.CellsInRange(source.Coor, radiuses[source.GoodsType]);
                foreach (var settlData in _mundiData.SettlementsData.Where(s => cellsInRange.Contains(s.Coor)))
                {
                    settlData.SettlGoodsData.SourceCoor = source.Coor;
                    settlData.SettlGoodsData.GoodsType = source.GoodsType;
                }
            }
        }
    }
}
