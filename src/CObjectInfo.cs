using UnityEngine;

/// <summary>A piece that a CObject carries, such as a path piece on a tile.</summary>
public class CObjectInfo : MonoBehaviour {
    public string SpriteName;
}
