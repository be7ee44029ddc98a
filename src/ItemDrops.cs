using UnityEngine;

/// <summary>
/// Found by each ResourcePatch as its parentDropObject.
/// </summary>
public class ItemDrops : MonoBehaviour {

}
