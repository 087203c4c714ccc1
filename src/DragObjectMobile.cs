using UnityEngine;

/// <summary>One cell of an object's footprint.</summary>
public class DragObjectMobile : MonoBehaviour {
    /// <summary>The cell's offset from the object's own cell.</summary>
    public Vector2 GridPosition;
    /// <summary>The tile that BaseSprite.Place gave the cell.</summary>
    public CTile GridObject;
    public int PathFindingWeight;
}
