/*
 * Exercises the Utils helpers: JSON round trips keeping enum names and VecInt2 values, random
 * picking and shuffling over lists and hash sets, and BBCode text building.
 */
using Utils;
using Xunit;

namespace Tests;

public class UtilsTests
{
    public enum Tint { Red, Blue }
    /// <summary>
    /// Record used only by the JSON test, combining an enum, a cell with a negative coordinate and
    /// an enum-keyed dictionary.
    /// </summary>
    public record Sample(Tint Tint, VecInt2 Coor, Dictionary<Tint, float> Weights);

    [Fact]
    public void JsonKeepsEnumNamesAndCells()
    {
        var json = JsonUtils.Serialize(new Sample(Tint.Blue, new VecInt2(3, -4), new() { [Tint.Red] = 1.5f }));
        Assert.Contains("\"Blue\"", json);
        var back = JsonUtils.Deserialize<Sample>(json)!;
        Assert.Equal(Tint.Blue, back.Tint);
        Assert.Equal(new VecInt2(3, -4), back.Coor);
        Assert.Equal(1.5f, back.Weights[Tint.Red]);
    }

    [Fact]
    public void RandomPicksAndShufflesKeepTheItems()
    {
        var list = Enumerable.Range(0, 20).ToList();
        var set = list.ToHashSet();
        // Picking 5 of 20 gives 5 distinct members of the list. Asking for 50 is capped at the
        // list's 20, and the source list keeps its original order afterward.
        var picked = list.GetRandomList(5);
        Assert.Equal(5, picked.Distinct().Count());
        Assert.All(picked, i => Assert.Contains(i, list));
        Assert.Equal(20, list.GetRandomList(50).Count);
        Assert.Equal(Enumerable.Range(0, 20), list);
        Assert.Contains(list.GetRandomItem(), set);
        Assert.Contains(set.GetRandomItem(), set);
        Assert.True(set.SetEquals(set.ShuffleHashSet()));
        Assert.Equal(set.OrderBy(i => i), list.ShuffleListToQueue().OrderBy(i => i));
        // An empty list throws ArgumentOutOfRangeException rather than returning a default value.
        Assert.Throws<ArgumentOutOfRangeException>(() => new List<int>().GetRandomItem());
    }

    [Fact]
    public void BBCodeEscapesTextButKeepsItsOwnTags()
    {
        // Square brackets in the given text become [lb] and [rb], so they cannot open tags, while
        // the builder's own tags stay. With representation false the text passes through
        // unescaped, so its own [i] tags survive.
        Assert.Equal("[center][font_size=24][b]a[lb]b[rb][/b][/font_size][/center]\n", BBCodeBuilder.AddTitle("a[b]"));
        Assert.Equal("\n[font_size=24][i]x[lb]y[rb][/i][/font_size]",
            BBCodeBuilder.AddParagraph("x[y]", size: 24, italics: true, representation: true));
        Assert.Equal("[font_size=16][i]q[/i][/font_size]", BBCodeBuilder.AddParagraph("[i]q[/i]", 16, false, false));
    }
}
