/*
 * Checks MoneyData, an amount held as a Level and a Number, where each Level step in these cases
 * is a factor of 1000, so (1, 1.5) is 1500. Adding and removing carry the Number across levels,
 * and comparisons go by the whole value.
 */
using QualeMex.Assets.Scripts.GameData.Data;
using Xunit;

public class BaseNumberDataTests
{
    [Fact]
    public void AmountsCarryAcrossLevels()
    {
        var money = new MoneyData(1, 0f);
        money.AddNumber(new MoneyData(1, 1500f));
        Assert.Equal((2, 1.5f), (money.Level, money.Number));

        money = new MoneyData(0, 500f);
        money.AddNumber(new MoneyData(1, 2f));
        Assert.Equal((1, 2.5f), (money.Level, money.Number));

        money.RemoveNumber(new MoneyData(0, 2000f));
        Assert.Equal((0, 500f), (money.Level, money.Number));

        money.AddNumber(2500f);
        Assert.Equal((1, 3f), (money.Level, money.Number));

        money = new MoneyData(0, 0f);
        money.AddNumber(0.5f);
        Assert.Equal((0, 0.5f), (money.Level, money.Number));

        money = new MoneyData(4, 1f);
        money.AddNumber(1e12f);
        Assert.Equal((4, 2f), (money.Level, money.Number));
        money.AddNumber(new MoneyData(0, 500f));
        Assert.Equal((4, 2f), (money.Level, money.Number));
    }

    [Fact]
    public void AmountsCompareByLevelThenNumberAndEqualTheirWholeValue()
    {
        var big = new MoneyData(2, 1f);
        var small = new MoneyData(1, 999f);
        Assert.True(big >= small);
        Assert.False(big <= small);
        Assert.True(new MoneyData(1, 2.5f) >= new MoneyData(1, 2.5f));
        Assert.True(new MoneyData(1, 2.5f) == 2500);
        Assert.True(new MoneyData(1, 2.5f) != 2400);
        Assert.True(new MoneyData(1, 2f) > 5);
        Assert.False(new MoneyData(1, 2f) < 5);
        Assert.Equal(new MoneyData(1, 2.5f), new MoneyData(1, 2.5f));
    }
}
