using UnityEngine;
using System;

/// <summary>The cell and tile that an object stands on.</summary>
public class CTileSnap : MonoBehaviour {
    [Serializable]
    public class SnapData {
        public Vector2 GridPosition;
    }

    public SnapData Data;
    private CTile gridCTile;

    /// <summary>Setting the tile moves Data.GridPosition with it.</summary>
    public CTile GridCTile {
        get { return this.gridCTile; }
        set {
            this.gridCTile = value;
            if (value) {
                this.Data.GridPosition = value.GridPosition;
            }
        }
    }

    public void Start() {
        this.GridCTile = IsoManager.instance.GetCTile((int)this.Data.GridPosition.x, (int)this.Data.GridPosition.y);
    }
}
