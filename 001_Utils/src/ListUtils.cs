/*
 * Extension helpers that shuffle or sample collections. Every method copies the input first, so
 * the caller's collection is never reordered. ShuffleList holds the in-place swap loop, and the
 * HashSet and Queue variants copy into it. Each call creates its own Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils;

public static class ListUtils
{
  public static List<T> GetRandomList<T>(this List<T> list, int count)
  {
    var listCopy = new List<T>(list);
    var rand = new Random();

    // Shuffle the copied list using Fisher-Yates algorithm
    for (int i = listCopy.Count - 1; i > 0; i--)
    {
      // j is drawn from 0..i inclusive. Letting an element stay where it is keeps every ordering
      // equally likely.
      int j = rand.Next(i + 1);

      (listCopy[j], listCopy[i]) = (listCopy[i], listCopy[j]);
    }

    // If count exceeds the size, the whole shuffled copy is returned. A negative count makes
    // GetRange throw.
    return listCopy.GetRange(0, Math.Min(count, listCopy.Count));
  }

  public static List<T> ShuffleList<T>(this List<T> list)
  {
    Random rnd = new Random();
    var shuffled = list.ToList();
    var count = list.Count;
    for (int i = count - 1; i > 0; i--)
    {
      var index = rnd.Next(0, i + 1);

      (shuffled[index], shuffled[i]) = (shuffled[i], shuffled[index]);

    }

    return shuffled;
  }

  public static HashSet<T> ShuffleHashSet<T>(this HashSet<T> hashSet)
  {
    var ret = new HashSet<T>();

    // The set is copied to a list, that copy is shuffled, and the items are re-added to a new set
    // in the shuffled order.
    foreach (var item in hashSet.ToList().ShuffleList())
      ret.Add(item);

    return ret;
  }

  public static Queue<T> ShuffleListToQueue<T>(this List<T> list)
  {
    return new Queue<T>(ShuffleList(list));
  }

  public static Queue<T> ShuffleHashSetToQueue<T>(this HashSet<T> hashSet)
  {
    return new Queue<T>(hashSet.ToList().ShuffleList());
  }

  public static T GetRandomItem<T>(this List<T> list)
  {
    var rand = new Random();
    // An empty list makes Next(0) return 0, so the indexer throws.
    return list[rand.Next(list.Count)];
  }

  public static T GetRandomItem<T>(this HashSet<T> set)
  {
    // The set is copied to a list because a HashSet cannot be indexed.
    var list = new List<T>(set);

    var rand = new Random();

    return list[rand.Next(list.Count)];
  }


}
