/*
 * Serializable pairs of id and GameObject, kept in a list on a TileSet component.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TileType {

    public int id;
    public GameObject tile;

}

public class TileSet : MonoBehaviour {

    public List<TileType> tiles = new List<TileType>();

}
