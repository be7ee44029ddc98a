using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's amount of each resource type.
/// </summary>
public class PlayerStats : MonoBehaviour {

    public Dictionary<Resource.ResourceType, int> resources = new Dictionary<Resource.ResourceType, int>();

    public void AddResource(Resource.ResourceType type, int amount)
    {
        resources.TryGetValue(type, out int current);
        resources[type] = current + amount;
    }
}
