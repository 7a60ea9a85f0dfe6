using UnityEngine;
using Xunit;

public class SmokeTests : Play
{
    [Fact]
    public void MenuShowsEmptyCounters()
    {
        Assert.Equal("0", Menu.coinText.text);
    }
}
