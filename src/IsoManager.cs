using UnityEngine;

/// <summary>The scene's map: it makes the tiles, one unit apart, and keeps what is selected and under way.</summary>
public class IsoManager : MonoBehaviour {
    public static IsoManager instance;
    public int Width;
    public int Height;
    public BaseSprite SelectedBuilding;
    public CTile tileHoverObject;
    public bool Night;
    public ActiveOperationType ActiveOperation;
    public tk2dSpriteCollectionData GardenSpriteCollection;
    private CTile[,] tiles;

    private void Awake() {
        instance = this;
        this.tiles = new CTile[this.Width, this.Height];
        for (int x = 0; x < this.Width; x++) {
            for (int y = 0; y < this.Height; y++) {
                GameObject tile = new GameObject("Tile " + x + "," + y);
                tile.transform.parent = base.transform;
                tile.transform.localPosition = new Vector3(x, 0f, y);
                this.tiles[x, y] = tile.AddComponent<CTile>();
                this.tiles[x, y].GridPosition = new Vector2(x, y);
            }
        }
    }

    /// <summary>The tile at (x, y), or null off the map.</summary>
    public CTile GetCTile(int x, int y) {
        if ((x < 0) || (y < 0) || (x >= this.Width) || (y >= this.Height)) {
            return null;
        }
        return this.tiles[x, y];
    }
}
