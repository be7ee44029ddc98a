/*
 * Keeps resource-patch progress in PlayerPrefs as a single string. Awake parses that string into
 * loadedResources and the saved time, and quitting rebuilds it from every patch flagged
 * needToSave. Patches read these lists in CheckID to restore their state and to add the time that
 * passed offline.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

[Serializable]
public class ResourceSave
{

    public string ID;
    public float timer;
    public int clicks;

    public ResourceSave(string _ID, float _timer, int _clicks)
    {
        ID = _ID;
        timer = _timer;
        clicks = _clicks;
    }
}

public class ResourceTracker : MonoBehaviour
{

    public DateTime lastTime;

    public List<ResourcePatch> trackedResources = new List<ResourcePatch>();
    public List<ResourcePatch> savedResources = new List<ResourcePatch>();
    public List<ResourceSave> loadedResources = new List<ResourceSave>();

    private void Awake()
    {
        LoadResourcesFromSaveString(PlayerPrefs.GetString("ResourceSave"));
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetString("ResourceSave", GetResourceSaveString());
    }

    public void LoadResourcesFromSaveString(string loadString)
    {

        // PlayerPrefs returns an empty string when nothing has been saved yet, and then lastTime
        // keeps its default.
        if(loadString == string.Empty)
        {
            return;
        }

        // The format is ticks-ID;timer;clicks;-ID;timer;clicks;-, so an ID must contain neither
        // '-' nor ';'.
        string[] resourcesToLoadInSplit = loadString.Split('-');

        lastTime = new DateTime(long.Parse(resourcesToLoadInSplit[0]));

        foreach (string s in resourcesToLoadInSplit.Skip(1))
        {
            // This skips the empty piece after the trailing '-'. The trailing ';' of each record
            // adds a fourth field that is never read.
            if(s.Length > 5)
            {
                string[] resourceSplit = s.Split(';');

                loadedResources.Add(new ResourceSave(resourceSplit[0], float.Parse(resourceSplit[1]), int.Parse(resourceSplit[2])));
            }
        }
    }

    public string GetResourceSaveString()
    {

        // Stores the current time so the next load can measure how long the player was away.
        string finalString = System.DateTime.Now.Ticks + "-";

        FindObjectsOfType<ResourcePatch>().ToList().FindAll(x => x.needToSave).ForEach(x =>
        {

            string SaveStringResource = string.Empty;
            //ID, timer, clicks
            SaveStringResource += x.ID;
            SaveStringResource += ";";
            SaveStringResource += x.timer;
            SaveStringResource += ";";
            SaveStringResource += x.currentClicks;
            SaveStringResource += ";";
            SaveStringResource += "-";
            finalString += SaveStringResource;
        });

        return finalString;
    }

}
