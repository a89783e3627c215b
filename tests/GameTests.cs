using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void FirstSceneKeepsVariablesAndOpensTheMenu()
    {
        List<string> asked = new List<string>();
        Player.buildScene = asked.Add;
        GameObject first = new GameObject("Variables");
        first.AddComponent<Variables>();
        Player.Frame();
        Assert.Equal(new[] { "MenuScene" }, asked);
        Assert.Same(first, GameObject.Find("Variables"));

        GameObject second = new GameObject("Variables");
        second.AddComponent<Variables>();
        Player.Frame();
        Assert.DoesNotContain(second, Player.objects);
        Assert.Contains(first, Player.objects);
    }
}
