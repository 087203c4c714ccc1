/*
 * xUnit makes a new instance for each test, so the constructor rebuilds the scene every time and
 * Main.main, Garden.garden and the map point at fresh objects. Statics the scene does not own,
 * such as CSprite.TemFountain and the console writer, carry over between tests. Timed tests run
 * real frames, so their bounds leave room for the clock.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each test runs on the scene that the example program builds, in real time.
public class GardenTests {
    public GardenTests() {
        GardenScene.Build();
    }

    static CTile Tile(int x, int y) => IsoManager.instance.GetCTile(x, y);

    /// <summary>
    /// BuldingCompleted is set before the first frame so Start finds the object complete;
    /// AddObject's SetActive sends only Awake and OnEnable, so this frame is what sends Start.
    /// </summary>
    static BaseSprite Built(string name, int x, int y) {
        BaseSprite o = GardenScene.AddObject(name, x, y);
        o.SaveData.BuldingCompleted = true;
        Engine.RunFrame();
        return o;
    }

    static void Tap(BaseSprite o) => EasyTouch.Tap(o.transform.FindChild("01Sprite").gameObject);

    /// <summary>
    /// The tile's own object carries the piece; its sprite name matters to bridges, as the bridge
    /// test shows.
    /// </summary>
    static void PathPiece(CTile tile, string sprite) {
        tile.PathWay = tile.gameObject.AddComponent<CObjectInfo>();
        tile.PathWay.SpriteName = sprite;
    }

    [Fact]
    public void StartPlacesTheObjectOnItsTiles() {
        BaseSprite o = Built("bench", 3, 4);
        // Footprint offsets (0, 0) and (0, 1) put the object at (3, 4) on (3, 4) and (3, 3), the
        // row of lower y.
        Assert.Same(o, Tile(3, 4).GameObjectBuilt);
        Assert.Same(o, Tile(3, 3).GameObjectBuilt);
        Assert.False(Tile(3, 4).empty);
        Assert.Equal(TileStatus.Built, Tile(3, 4).status);
        Assert.Same(GameObject.FindGameObjectWithTag("IsoObjectsWrapper").transform, o.transform.parent);
        // The order of CTile.DrawOrder: (25 - 3) * 100 + 4 * 2 = 2208.
        Assert.Equal((25 - 3) * 100 + 4 * 2, o.Runtime.myTK2DFrontSprite.SortingOrder);
        Assert.Equal("ProgressBar(Clone)", o.myTK2DProgressBar.gameObject.name);
        Assert.Same(o, o.myTK2DProgressBar.BaseSprite);
        Assert.False(o.myTK2DProgressBar.gameObject.activeSelf);
    }

    [Fact]
    public void ATapSelectsUnlessTheTileIsLockedAndUnselectsTheOther() {
        BaseSprite a = Built("bench", 2, 5), b = Built("rock", 6, 5);
        Tile(6, 5).Locked = true;
        Tap(b);
        Engine.RunFrame();
        Assert.Equal(SpriteStatus.Placed, b.Status);
        Assert.False(IsoManager.instance.SelectedBuilding);
        Tap(a);
        Engine.RunFrame();
        Assert.Equal(SpriteStatus.Selected, a.Status);
        Assert.Same(a, IsoManager.instance.SelectedBuilding);
        Assert.Same(Tile(2, 5), CameraZoom.cameraZoom.CTileToPointTo);
        // Unlocked, the tap selects b and puts a back to Placed, so a new selection releases the
        // old one.
        Tile(6, 5).Locked = false;
        Tap(b);
        Engine.RunFrame();
        Assert.Equal(SpriteStatus.Selected, b.Status);
        Assert.Equal(SpriteStatus.Placed, a.Status);
    }

    /// <summary>
    /// Plays a drag: select, mark moving, hover a tile, snap, then one frame that checks and
    /// colours the cells.
    /// </summary>
    static void MoveTo(BaseSprite o, int x, int y) {
        o.Select();
        o.Moving = true;
        IsoManager.instance.tileHoverObject = Tile(x, y);
        o.SnapToGridHoverPosition();
        Engine.RunFrame();
    }

    [Fact]
    public void ADropClaimsTheCheckedTilesOrGoesBackWhenBlocked() {
        BaseSprite a = Built("bench", 2, 5);
        Built("rock", 4, 5);
        tk2dSprite cell = a.Runtime.GridObjects.GridObjects[0];
        // The bench's cells land on (6, 5) and (6, 4), both free, so they go green at alpha 0.3,
        // or 0.1 at night.
        MoveTo(a, 6, 5);
        Assert.Equal(new Color(0f, 1f, 0f, 0.3f), cell.color);
        IsoManager.instance.Night = true;
        Engine.RunFrame();
        Assert.Equal(new Color(0f, 1f, 0f, 0.1f), cell.color);
        IsoManager.instance.Night = false;
        // Setting Placed is the drop: (6, 5) and (6, 4) are claimed and (2, 5) and (2, 4) freed.
        a.Status = SpriteStatus.Placed;
        Assert.Same(a, Tile(6, 5).GameObjectBuilt);
        Assert.Same(a, Tile(6, 4).GameObjectBuilt);
        Assert.Null(Tile(6, 6).GameObjectBuilt);
        Assert.Null(Tile(2, 5).GameObjectBuilt);
        Assert.Null(Tile(2, 4).GameObjectBuilt);

        // At (4, 6) the second cell is (4, 5), held by the rock, so the cells go red and the drop
        // returns the bench to (6, 5) without claiming anything.
        MoveTo(a, 4, 6);
        Assert.Equal(new Color(1f, 0f, 0f, 0.3f), cell.color);
        a.Status = SpriteStatus.Placed;
        Assert.Equal(new Vector2(6, 5), a.Runtime.GridPosition.Data.GridPosition);
        Assert.Equal(Tile(6, 5).transform.position, a.transform.position);
        Assert.Null(Tile(4, 6).GameObjectBuilt);

        // This rock's second cell is (8, -1), off the map, where GetCTile gives null; moving it
        // still frees (8, 0) and claims (8, 1).
        BaseSprite edge = Built("rock", 8, 0);
        MoveTo(edge, 8, 2);
        edge.Status = SpriteStatus.Placed;
        Assert.Null(Tile(8, 0).GameObjectBuilt);
        Assert.Same(edge, Tile(8, 1).GameObjectBuilt);
    }

    [Fact]
    public void ABridgeNeedsPathPiecesNamedWithPThatBlockOtherObjects() {
        BaseSprite bridge = Built("bridge1", 8, 8), bench = Built("bench", 3, 8);
        // With no path pieces, the bridge on (8, 8) is blocked and the bench is not. Pieces on
        // both bridge cells free the bridge, and one on the bench's (3, 7) blocks the bench.
        Assert.True(bridge.IsBlocked());
        Assert.False(bench.IsBlocked());
        PathPiece(Tile(8, 8), "path1");
        PathPiece(Tile(8, 7), "path2");
        PathPiece(Tile(3, 7), "path3");
        Assert.False(bridge.IsBlocked());
        Assert.True(bench.IsBlocked());
        Tile(8, 7).PathWay.SpriteName = "grass";
        Assert.True(bridge.IsBlocked());
    }

    [Fact]
    public void BuildingCountsDownAfterBuildModeThenRewardsOnce() {
        // Build does not reset this static, so it is cleared here to see the fountain set it.
        CSprite.TemFountain = false;
        var console = new StringWriter();
        Console.SetOut(console);
        BaseSprite o = GardenScene.AddObject("fountain", 4, 4);
        o.Information.TimeToBuild = 0.5f;
        o.SaveData.TimeWillComplete = DateTime.MaxValue;
        Engine.RunFrame();
        o.Status = SpriteStatus.BuildMode;
        GardenScene.Run(0.3f);
        // After 0.3 s in build mode the end is still over 0.4 s away, more than a 0.5 s count
        // begun then would leave.
        Assert.True(o.SaveData.TimeWillComplete > DateTime.Now.AddSeconds(0.4));
        Assert.False(o.myTK2DProgressBar.gameObject.activeSelf);
        // Placing starts the 0.5 s count: one frame later the bar shows at most half, and 0.7 s
        // later the build is done.
        o.Status = SpriteStatus.Placed;
        Engine.RunFrame();
        Assert.True(o.myTK2DProgressBar.gameObject.activeSelf);
        Assert.InRange(o.myTK2DProgressBar.Fill, 0f, 0.5f);
        GardenScene.Run(0.7f);
        Assert.True(o.SaveData.BuldingCompleted);
        Assert.False(o.myTK2DProgressBar.gameObject.activeSelf);
        // XP of exactly one XPonBuy, 10, shows the reward came once over many frames.
        Assert.Equal(o.Information.XPonBuy, Main.main.player.XP);
        Assert.True(GameObject.Find("Building_Completed(Clone)"));
        Assert.Contains("sound: releasing_worker", console.ToString());
        Assert.True(CSprite.TemFountain);
    }

    [Fact]
    public void RemovalPaysSendsAFreeGardenerAndCountsFromWhenItGardens() {
        BaseSprite now = Built("rock", 8, 8);
        // PleaseRemove(true) neither pays nor waits: one frame later the rock compares false, and
        // coins later read 80, not 60.
        now.PleaseRemove(true);
        Engine.RunFrame();
        Assert.False(now);

        BaseSprite o = Built("bench", 1, 2), waiting = Built("rock", 5, 5);
        o.Information.TimeToRemove = 0.3f;
        Gardener gardener = Garden.garden.Gardeners[0];
        o.PleaseRemove();
        Assert.Equal(80, Main.main.player.Coins);
        // The only gardener is busy, so this request leaves the rock placed.
        waiting.PleaseRemove();
        Assert.Equal(SpriteStatus.Placed, waiting.Status);
        Assert.Same(o, gardener.ObjetoAcaoAtual);
        Assert.Equal(SpriteStatus.Removing, o.Status);
        Assert.True(o.myTK2DProgressBar.Removing);
        // From (0, 0, 0) to tile (1, 2) at (1, 0, 2) is about 2.24 units at 4 a second, near 0.56
        // s; each Run runs at least one frame.
        for (int frame = 0; frame < 100 && gardener.Status != GardenerMoveStatus.Gardering; frame++) GardenScene.Run(0.01f);
        Assert.Equal(GardenerMoveStatus.Gardering, gardener.Status);
        // The 0.3 s count starts when gardening begins. Later the bench is gone, its tile empty,
        // XP is 5, and the gardener is idle because its object compares null.
        GardenScene.Run(0.15f);
        Assert.True(o);
        GardenScene.Run(0.4f);
        Assert.False(o);
        Assert.True(Tile(1, 2).empty);
        Assert.Equal(o.Information.XPonRemove, Main.main.player.XP);
        Assert.Equal(GardenerMoveStatus.Idle, gardener.Status);
    }

    [Fact]
    public void APlayerWithoutTheCoinsKeepsCoinsAndObject() {
        Main.main.player.Coins = 10;
        BaseSprite o = Built("bench", 1, 2);
        // 10 coins are below the price of 20, so nothing is paid, no gardener is taken and the
        // bench stays.
        o.PleaseRemove();
        GardenScene.Run(0.1f);
        Assert.Equal(10, Main.main.player.Coins);
        Assert.True(o);
        Assert.Equal(SpriteStatus.Placed, o.Status);
        Assert.Null(Garden.garden.Gardeners[0].ObjetoAcaoAtual);
    }

    [Fact]
    public void FlipCyclesTheSpritesAndMirrorsThroughOriginalScale() {
        BaseSprite o = Built("swing", 3, 3);
        tk2dSprite front = o.Runtime.myTK2DFrontSprite;
        o.Information.FlipSprite1 = "swing1";
        o.Information.FlipSprite2 = "swing2";
        // Flip swaps to FlipSprite1 and mirrors; the second Flip unmirrors, and the third leaves
        // Flipped at 1.
        o.Flip();
        Assert.Equal(("swing1", -1f), (front.SpriteName, front.scale.x));
        o.Flip();
        Assert.Equal(("swing1", 1f), (front.SpriteName, front.scale.x));
        o.Flip();
        Assert.Equal(1, o.SaveData.Flipped);
        // With CanFlipChangeSprite, Flip(2) uses FlipSprite2 and stores the mirror in the pulse's
        // OriginalScale, which ResetScaleAndColor restores.
        o.Information.CanFlipChangeSprite = true;
        o.Flip(2);
        Assert.Equal(("swing2", -1f), (front.SpriteName, o.Runtime.PulseSprite.OriginalScale.x));
        o.Flip(2);
        Assert.Equal(1, o.SaveData.Flipped);
        o.Information.FlipSpriteX = "swingX";
        o.Flip();
        Assert.Equal("swing", front.SpriteName);
        o.Flip();
        Assert.Equal("swingX", front.SpriteName);
    }

    /// <summary>
    /// Four character objects, each with a tk2dSprite, and a FlipSprite1 for Flip to use.
    /// </summary>
    static BaseSprite WithCharacters(BaseSprite o) {
        GameObject Character() => new GameObject("character").AddComponent<tk2dSprite>().gameObject;
        o.Information.FlipSprite1 = "sprite1";
        o.Information.Char1a = Character();
        o.Information.Char1b = Character();
        o.Information.Char2a = Character();
        o.Information.Char2b = Character();
        return o;
    }

    [Fact]
    public void CharacterSlotsGoToCompletedObjectsAndAreFreedWhileSelected() {
        BaseSprite a = WithCharacters(Built("house", 2, 2)), b = WithCharacters(Built("shed", 6, 6));
        // The completed house fills slot one and the shed slot two; selecting the house frees slot
        // one and hides its Char1a.
        Engine.RunFrame();
        Assert.Same(a, Garden.garden.TotalChar1);
        Assert.Same(b, Garden.garden.TotalChar2);
        a.Flip();
        Assert.True(a.Information.Char1a.activeSelf);
        Assert.Equal(-1f, a.Information.Char1a.transform.localScale.x);
        a.Select();
        Engine.RunFrame();
        Assert.Null(Garden.garden.TotalChar1);
        Assert.False(a.Information.Char1a.activeSelf);
    }

    [Fact]
    public void ObjectsFadeWhileARoadIsBuiltOrInFrontOfTheSelected() {
        // Draw orders along y = 5: 2110 at x = 4, 2010 at x = 5 and 1910 at x = 6.
        BaseSprite front = Built("bench", 4, 5), selected = Built("rock", 5, 5), behind = Built("tree", 6, 5);
        IsoManager.instance.ActiveOperation = ActiveOperationType.BuildingRoad;
        GardenScene.Run(0.25f);
        Assert.Equal(0.4f, behind.Runtime.myTK2DFrontSprite.color.a);
        IsoManager.instance.ActiveOperation = ActiveOperationType.None;
        GardenScene.Run(0.25f);
        Assert.Equal(1f, behind.Runtime.myTK2DFrontSprite.color.a);
        // Only what is drawn in front of the selected rock fades: the bench at 2110 goes to 0.4,
        // and the tree at 1910 stays opaque.
        selected.Select();
        GardenScene.Run(0.25f);
        Assert.Equal(0.4f, front.Runtime.myTK2DFrontSprite.color.a);
        Assert.Equal(1f, behind.Runtime.myTK2DFrontSprite.color.a);
    }

    [Fact]
    public void FitsInAndPesoPathFindingAnswerForTheFootprint() {
        BaseSprite o = Built("bench", 3, 5);
        o.Runtime.GridObjects.GridObjectsInfo[0].PathFindingWeight = 3;
        o.Runtime.GridObjects.GridObjectsInfo[1].PathFindingWeight = 7;
        // Gives the weight of the footprint cell on (x, y), or 0 off the footprint, as for (8, 1)
        // with the rock whose second cell is (8, -1).
        Assert.Equal(3, o.PesoPathFinding(3, 5));
        Assert.Equal(7, o.PesoPathFinding(3, 4));
        Assert.Equal(0, o.PesoPathFinding(2, 5));
        Assert.Equal(0, Built("rock", 8, 0).PesoPathFinding(8, 1));
        // Fits where both cells are empty, but not on its own tiles, off the map, or on a path
        // piece.
        Assert.True(o.FitsIn(7, 7));
        Assert.False(o.FitsIn(3, 5));
        Assert.False(o.FitsIn(-1, 7));
        PathPiece(Tile(7, 7), "path1");
        Assert.False(o.FitsIn(7, 7));
    }

    [Fact]
    public void CObjectBindsItsTileAndGraphic() {
        CTile tile = Tile(1, 1);
        GameObject graphic = new GameObject("MyGraphic");
        graphic.transform.parent = tile.transform;
        tk2dSprite sprite = graphic.AddComponent<tk2dSprite>();
        // After a frame, the CObject holds the tile it sits on and its child's sprite.
        CObject o = tile.gameObject.AddComponent<CObject>();
        Engine.RunFrame();
        Assert.Same(tile, o.Tile);
        Assert.Same(sprite, o.Sprite);
    }
}
