/*
 * Checks rules of the game's helpers that need no start screen: event subscriptions, CSV parsing
 * of quoted cells, where the map generator puts objects between nodes, and which level first shows
 * a tutorial for a new object type. Some checks run their work on a task with a five-second limit,
 * so a parser or generator that never returns fails the test instead of hanging it. The Game
 * collection keeps these tests from running in parallel with the other classes that share the same
 * singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EasyMessageSystem;
using Xunit;

[Collection("Game")]
public class RuleTests
{
    [Fact]
    public void EventManagerKeepsOneSubscriptionPerHandlerAndForgetsUnregisteredOnes()
    {
        int calls = 0;
        Action<EventMessage> handler = msg => calls += msg.getParam<int>();
        EventManager.instance.register("Rule.Test", handler);
        // Registering the same delegate twice must still leave one subscription, which is why one
        // notify adds 1 and not 2.
        EventManager.instance.register("Rule.Test", handler);
        EventManager.instance.notify("Rule.Test", new EventMessage(1));
        Assert.Equal(1, calls);
        EventManager.instance.unregister("Rule.Test", handler);
        EventManager.instance.notify("Rule.Test", new EventMessage(1));
        // Notifying a name that nobody registered must do nothing and must not throw.
        EventManager.instance.notify("Rule.Nobody");
        Assert.Equal(1, calls);
    }

    [Fact]
    public async Task CsvReaderKeepsAQuotedCommaInsideItsCell()
    {
        CSVReader table = new CSVReader("Data/CSV/ThrowBallCSV - Languages");
        // Skips row 0 and searches rows 1 to RowCount-1 for the row whose text_id matches.
        int row = Enumerable.Range(1, table.RowCount - 1).First(i => table.GetStringElementByAttribute(i, "text_id") == "reward_video_is_loading");
        string english = table.GetStringElementByAttribute(row, "english");
        Assert.Contains(",", english);
        Assert.DoesNotContain("\"", english);
        // A comma inside quotes must not split the cell, so the row keeps exactly as many cells as
        // the table has columns.
        Assert.Equal(table.ColumnCount, table.DataArray[row].Length);

        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "OddQuote.csv");
        // The quote opened before hi is never closed; the reader must still finish, and the text
        // cell must read say hi without the quote mark.
        File.WriteAllText(file, "id,text\r\n1,say \"hi,2\r\n");
        try
        {
            table = await Task.Run(() => new CSVReader("OddQuote")).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("say hi", table.GetStringElementByAttribute(1, "text"));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task MapPlacesOneObjectPerDensityNodesBetweenItsNodesAndNoneAtDensityMinusOne()
    {
        MapConfig config = new MapConfig();
        config.NodeCount = 20;
        config.NodeSpace = new UnityEngine.Vector2(1, 2);
        config.AdditionalDifficulty = 18;
        config.InterstringPointDensity = 5;
        config.ThirdObjTypes = new HashSet<ThirdObjType> { ThirdObjType.CommonNode1, ThirdObjType.Obstacle, ThirdObjType.AccelerateBall };
        // With 20 nodes and a density of 5, one object per 5 nodes gives 20 / 5 = 4 objects. The
        // difficulty of 18 is expected to make 3 of them obstacles, and all of them must lie
        // between node 3 and node 19. Passing 10 as the second argument lifts the lowest node
        // above y = 10.
        var elements = MapManager.GetSceneElements(config, 10).ToList();
        var nodes = elements.Where(e => e.Type[0] == ThirdObjType.CommonNode1).OrderBy(e => e.Position.y).ToList();
        var obstacles = elements.Where(e => e.Type[0] != ThirdObjType.CommonNode1).ToList();
        Assert.Equal(20, nodes.Count);
        Assert.Equal(4, obstacles.Count);
        Assert.Equal(3, obstacles.Count(o => o.Type[0] == ThirdObjType.Obstacle));
        Assert.All(obstacles, o => Assert.InRange(o.Position.y, nodes[3].Position.y, nodes[19].Position.y));
        Assert.True(nodes[0].Position.y > 10);

        // A density of -1 places no objects at all, leaving only the 20 nodes.
        config.InterstringPointDensity = -1;
        config.AdditionalDifficulty = 0;
        Assert.Equal(20, MapManager.GetSceneElements(config, 0).Count);

        // Fewer nodes than the density leave no object to place; more objects than the gaps
        // from node 3 leave the extra ones out.
        config.InterstringPointDensity = 30;
        config.AdditionalDifficulty = 2;
        elements = await Task.Run(() => MapManager.GetSceneElements(config, 0).ToList()).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(20, elements.Count);
        config.InterstringPointDensity = 1;
        // Density 1 with a difficulty of 20 * 18 asks for far more objects than there are gaps.
        // Nodes 3 to 19 bound 16 gaps, so 20 nodes plus 16 objects is the most that can be placed.
        config.AdditionalDifficulty = 20 * 18;
        config.ThirdObjTypes = new HashSet<ThirdObjType> { ThirdObjType.CommonNode1, ThirdObjType.Obstacle };
        elements = await Task.Run(() => MapManager.GetSceneElements(config, 0).ToList()).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(20 + 16, elements.Count);
    }

    [Fact]
    public void TutorialsComeFromFirstAppearancesAndASecondNewTypeWaitsForItsNextLevel()
    {
        // The shared instance reads the shipped level table, where level 3 brings no new type and
        // level 4 first brings CommonNode2.
        Assert.False(LevelsManager.Instance.DidLevelNeedShowTutorial(3));
        Assert.True(LevelsManager.Instance.DidLevelNeedShowTutorial(4));
        Assert.Equal(ThirdObjType.CommonNode2, LevelsManager.Instance.GetTutorialType(4));

        LevelsManager levels = new LevelsManager();
        levels.LevelsModeLevelConfig = new LevelConfig("Data/CSV/ThrowBallCSV - LevelModeLevelsConfig");
        // MapConfigs[3] is level 4, which is given two new types at once. Level 4 is expected to
        // teach only CommonNode2 and level 5 nothing, while UnstableNode's tutorial waits until
        // level 6.
        levels.LevelsModeLevelConfig.MapConfigs[3].ThirdObjTypes = new HashSet<ThirdObjType> { ThirdObjType.CommonNode2, ThirdObjType.UnstableNode };
        // Called after the edit so that first appearances are worked out from the changed table.
        levels.InitThirdObjFirstAppearData();
        Assert.Equal(ThirdObjType.CommonNode2, levels.GetTutorialType(4));
        Assert.False(levels.DidLevelNeedShowTutorial(5));
        Assert.Equal(ThirdObjType.UnstableNode, levels.GetTutorialType(6));
    }
}
