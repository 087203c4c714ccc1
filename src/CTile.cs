using UnityEngine;

/// <summary>One tile of the map, made by IsoManager.</summary>
public class CTile : MonoBehaviour {
    public Vector2 GridPosition;
    public bool Locked;
    public bool empty = true;
    public TileStatus status;
    public BaseSprite GameObjectBuilt;
    public BaseSprite GameObjectOver;
    public CObjectInfo PathWay;

    public bool HaveSomething(BaseSprite except) {
        return ((this.GameObjectBuilt != null) && (this.GameObjectBuilt != except)) || (this.PathWay != null);
    }

    public bool isEmptyPathway() {
        return this.PathWay == null;
    }

    /// <summary>Whether other is drawn in front of this tile, by the order that BaseSprite.Update gives.</summary>
    public bool EstaNaFrente(CTile other) {
        return DrawOrder(other) > DrawOrder(this);
    }

    private static int DrawOrder(CTile tile) {
        return ((25 - (int)tile.GridPosition.x) * 100) + ((int)tile.GridPosition.y * 2);
    }

    public void ClickAction() {
        if (this.GameObjectBuilt) {
            this.GameObjectBuilt.Select();
        }
    }
}
