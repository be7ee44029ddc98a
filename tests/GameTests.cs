/*
 * Drives the example's scene through Example.Command and Engine.Frame, then checks player totals,
 * patch state, the tracker's lists, the printed boxes and the save string. Every scene test starts
 * with NewGame, so Awake and Start have run before the first click.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene: Tree1 at (100, 100) rests 30 s after 3 clicks, Rock1 at (300, 100) 60 s
// after 5, Bush1 at (500, 100) 10 s after 2.
public class GameTests
{
    static ResourceTracker NewGame()
    {
        // Path.GetTempFileName makes a new empty file, so PlayerPrefs reads no entries and no save
        // from another test or run gets loaded.
        PlayerPrefs.path = Path.GetTempFileName();
        Example.BuildScene();
        Engine.Frame(0);
        return Object.FindObjectOfType<ResourceTracker>();
    }

    static ResourcePatch Patch(string id) => Object.FindObjectsOfType<ResourcePatch>().Single(p => p.ID == id);

    static int Total() => Object.FindObjectOfType<PlayerStats>().resources.Values.Sum();

    static void Click(string id, int times)
    {
        // Every example patch sits at y 100, and a click lands when it is within the collider's 20
        // of the patch's x and y.
        for (int i = 0; i < times; i++)
            Example.Command($"click {Patch(id).transform.position.x} 100");
    }

    [Fact]
    public void ClickOnPatchGivesOneOfItsResources()
    {
        NewGame();
        Click("Rock1", 1);
        PlayerStats stats = Object.FindObjectOfType<PlayerStats>();
        Assert.Equal(1, Total());
        Assert.Contains(stats.resources.Keys.Single(), Patch("Rock1").resourcesGenerated);
        Assert.Equal(1, Patch("Rock1").currentClicks);
        // x 200 is 100 away from both Tree1 and Rock1, beyond the 20 a collider covers, so the
        // raycast hits nothing and the total stays 1.
        Example.Command("click 200 100");
        Assert.Equal(1, Total());
    }

    [Fact]
    public void ClickLimitStartsRestUntilCooldownPasses()
    {
        ResourceTracker tracker = NewGame();
        ResourcePatch tree = Patch("Tree1");
        Click("Tree1", 3);
        Assert.True(tree.coolingDown);
        Assert.Equal(0, tree.currentClicks);
        Assert.Contains(tree, tracker.trackedResources);
        Assert.Contains(tree, tracker.savedResources);
        // This click comes while Tree1 is resting, so the total stays at 3.
        Click("Tree1", 1);
        Assert.Equal(3, Total());
        // Rest time counts from the third click's release frame: 0.02 there plus 0.04 for the
        // fourth click gives 0.06, and 29 one-second frames make 29.06, still short of 30; the
        // next second brings it to 30.06.
        Example.Command("wait 29");
        Assert.True(tree.coolingDown);
        Example.Command("wait 1");
        Assert.False(tree.coolingDown);
        Assert.DoesNotContain(tree, tracker.trackedResources);
        Click("Tree1", 1);
        Assert.Equal(4, Total());
    }

    [Fact]
    public void BoxShowsSecondsLeftWhileRestingAndClicksLeftWhenPartlyUsed()
    {
        NewGame();
        Click("Tree1", 3);
        Click("Rock1", 1);
        Example.Command("wait 10");
        // Output is captured for this single frame only, so just its OnGUI boxes are compared:
        // Tree1 shows 30 − 10.06 = 19.94 as 19, and Rock1 shows 5 − 1 = 4 clicks left.
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        Engine.Frame(0);
        System.Console.SetOut(console);
        // Tree1 has rested 10.06 s of 30; Bush1 is untouched and shows nothing.
        Assert.Equal("box at (85, 510): 19\nbox at (285, 510): 4\n", output.ToString());
    }

    [Fact]
    public void MultiKeyDictionaryAddsOnReadButNotOnContainsKey()
    {
        MultiKeyDictionary<string, int, string> dictionary = new MultiKeyDictionary<string, int, string>();
        Assert.False(dictionary.ContainsKey("a", 1));
        Assert.Empty(dictionary);
        dictionary["a"][1] = "x";
        Assert.True(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a", 2));
        // Reading an absent outer key adds an empty inner entry for it, which makes the count 2.
        Assert.Empty(dictionary["b"]);
        Assert.Equal(2, dictionary.Count);
    }

    [Fact]
    public void SaveStringHoldsOnlyPatchesThatNeedSaving()
    {
        ResourceTracker tracker = NewGame();
        Click("Rock1", 1);
        // Only Rock1 is partly used; the untouched Tree1 and Bush1 write no entry.
        Assert.Matches(@"^\d+-Rock1;0;1;-$", tracker.GetResourceSaveString());
    }

    [Fact]
    public void LoadReadsTimeAndEntriesAndSkipsShortPieces()
    {
        ResourceTracker tracker = new GameObject("Tracker").AddComponent<ResourceTracker>();
        tracker.LoadResourcesFromSaveString("");
        Assert.Empty(tracker.loadedResources);
        // "B;0;" has too few fields and is skipped.
        tracker.LoadResourcesFromSaveString("1000-A;1;2;-B;0;-Tree1;2.5;0;-");
        Assert.Equal(1000, tracker.lastTime.Ticks);
        Assert.Equal(new[] { "A 1 2", "Tree1 2.5 0" }, tracker.loadedResources.Select(r => $"{r.ID} {r.timer} {r.clicks}"));
    }

    [Fact]
    public void QuitAndRestartRestoresRestingAndPartlyUsedPatches()
    {
        NewGame();
        Click("Tree1", 3);
        Click("Bush1", 2);
        Click("Rock1", 1);
        Engine.Quit();
        // Twenty seconds away: Tree1 keeps resting, Bush1's rest of 10 s is over.
        string save = PlayerPrefs.GetString("ResourceSave");
        // Only the ticks before the first '-' are replaced; the entries stay as they were saved.
        PlayerPrefs.SetString("ResourceSave", System.DateTime.Now.AddSeconds(-20).Ticks + save.Substring(save.IndexOf('-')));
        Example.BuildScene();
        // A second Tree1 is added before the first frame; once the save is loaded it is destroyed,
        // so Patch("Tree1") still finds a single patch.
        ResourcePatch copy = Example.AddPatch("Tree1", 100, 300, 30, 3, Resource.ResourceType.Wood);
        Engine.Frame(0);
        ResourceTracker tracker = Object.FindObjectOfType<ResourceTracker>();
        Assert.True(Patch("Tree1").coolingDown);
        Assert.InRange(Patch("Tree1").timer, 20, 21);
        Assert.False(Patch("Bush1").coolingDown);
        Assert.Equal(1, Patch("Rock1").currentClicks);
        Assert.Empty(tracker.loadedResources);
        Assert.False(copy);
    }
}
