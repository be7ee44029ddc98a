// Plays the engine's part for the game's scripts: builds the scene, runs its frames and delivers
// the clicks read from standard input ("click X Y", "wait SECONDS"); quits at the end of input.
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
    public static void BuildScene()
    {
        Engine.scene.Clear();
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject game = new GameObject("Game");
        game.AddComponent<ResourceTracker>();
        game.AddComponent<PlayerStats>();
        game.AddComponent<ItemDrops>();
        AddPatch("Tree1", 100, 100, 30, 3, Resource.ResourceType.Wood);
        AddPatch("Rock1", 300, 100, 60, 5, Resource.ResourceType.Stone, Resource.ResourceType.Iron);
        AddPatch("Bush1", 500, 100, 10, 2, Resource.ResourceType.Fibre);
    }

    public static ResourcePatch AddPatch(string id, float x, float y, int cooldown, int clicksForCooldown, params Resource.ResourceType[] resources)
    {
        GameObject patch = new GameObject(id);
        patch.transform.position = new Vector3(x, y, 0);
        new GameObject("Model").transform.SetParent(patch.transform);
        patch.AddComponent<ParticleSystem>();
        patch.AddComponent<Collider>();
        ResourcePatch script = patch.AddComponent<ResourcePatch>();
        script.ID = id;
        script.cooldown = cooldown;
        script.clicksForCooldown = clicksForCooldown;
        script.resourcesGenerated = resources.ToList();
        return script;
    }

    // A click is a frame with the button pressed, then one with it released; a wait is frames of
    // at most a second each.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && words[0] == "click")
        {
            Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
            Input.leftButtonDown = true;
            Engine.Frame(0.02f);
            Input.leftButtonDown = false;
            Engine.Frame(0.02f);
        }
        else if (words.Length == 2 && words[0] == "wait")
        {
            for (float left = float.Parse(words[1]); left > 0; left--)
                Engine.Frame(Math.Min(left, 1));
        }
        else
        {
            Console.WriteLine("Commands: click X Y, wait SECONDS");
            return;
        }
        PlayerStats stats = UnityEngine.Object.FindObjectOfType<PlayerStats>();
        Console.WriteLine("Resources: " + string.Join(", ", stats.resources.Select(r => r.Key + " " + r.Value)));
    }

    static void Main()
    {
        BuildScene();
        Engine.Frame(0);
        for (string line; (line = Console.ReadLine()) != null;)
            Command(line);
        Engine.Quit();
    }
}
