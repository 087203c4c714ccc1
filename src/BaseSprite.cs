/*
 * Places a garden object on an isometric tile grid and runs its life cycle there. Awake finds
 * scene objects and child sprites, Start registers the object on its tiles through Place, and
 * Update acts on the status kept in SaveData each frame. Each frame it colours the footprint grid,
 * pulses the sprite, and moves timed build or removal progress against GameEconomy.CurrentTime.
 * Footprint cells from Runtime.GridObjects.GridObjectsInfo are offset from the anchor tile, with x
 * added and y subtracted. Tile lookup and the current selection come from IsoManager.instance;
 * gardeners and the two shared character slots come from Garden.garden.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake reads CTileSnap and PulseSpriteColor with GetComponent, and nearly every method goes
/// through Runtime.GridPosition or Runtime.PulseSprite. These attributes make Unity add both
/// components, so those references are filled.
/// </summary>
[RequireComponent(typeof(CTileSnap))]
[RequireComponent(typeof(PulseSpriteColor))]

public class BaseSprite : MonoBehaviour {
    private tk2dUIItem BuildAction;
    private tk2dUIItem BuildCancel;
    /// <summary>
    /// Set by RemoveObjectWithGardener. While this gardener's status is not Gardering, Update keeps
    /// moving the deadline forward, so a timed build or removal only counts down while it is
    /// Gardering.
    /// </summary>
    public Gardener GardenerWorkingOnIt;
    /// <summary>
    /// Per-type settings: selectability, build and remove times, prices, XP, flip sprites,
    /// character objects and the optional sound.
    /// </summary>
    public BaseSpriteInfo Information;
    public string MyName;
    public string MyPrefabName;
    public GardenerSFX GardenerSFX;
    public string MyCustomSprite;
    /// <summary>
    /// Shared working state: tile snap, pulse component, anchor tile, the tile held before moving,
    /// and the Blocked flag that IsBlocked writes and Place reads.
    /// </summary>
    public BaseSpriteRuntinme Runtime;
    /// <summary>
    /// Status, flip state and build or removal timing live here, so they are saved and restored
    /// with the object.
    /// </summary>
    public BaseSpriteSave SaveData;
    internal GameObject _2DCamera;

    internal GameObject _2DWrapper;

    internal GameObject cameraWrapper;

    internal GFRectGrid grid;

    internal bool gridVisible;

    /// <summary>
    /// Footprint tints: green for a free spot, red for a blocked one. The night variants use alpha
    /// 0.1 instead of 0.3.
    /// </summary>
    internal Color materialHoverCanBuild = new Color(Color.green.r, Color.green.g, Color.green.b, 0.3f);
    
    internal Color materialHoverCanNotBuild = new Color(Color.red.r, Color.red.g, Color.red.b, 0.3f);

    internal Color materialHoverCanBuildNight = new Color(Color.green.r, Color.green.g, Color.green.b, 0.1f);

    internal Color materialHoverCanNotBuildNight = new Color(Color.red.r, Color.red.g, Color.red.b, 0.1f);

    internal GameObject myBaseSprite;

    internal CBuildProgressBar myTK2DProgressBar;

    internal GameObject[] myChildrens = new GameObject[5];

    internal GameObject objectsWrapper;

    internal bool placed;

    internal bool placedAndMoved;

    /// <summary>
    /// When true, Start and Update skip all of their work, and Awake creates no progress bar.
    /// </summary>
    public bool referenceSprite;

    internal float shift = 0.5f;

    internal tk2dSprite spriteScript;

    internal int tileCount;

    [SerializeField]
    public SpriteStatus Status
    {
        get
        {
            return this.SaveData._status;
        }
        // The order matters. On a move ending as Placed, Place runs first, then the previous tile
        // is cleared, then the new status is written.
        set
        {
            // Keeps the current anchor so Place can return the object there if the new spot turns
            // out blocked.
            if (value == SpriteStatus.Selected)
            {
                this.Runtime.GridPositionBeforeMoving = this.Runtime.GridPosition.GridCTile;
            }
            // Place runs while GridPositionBeforeMoving is still set, because it needs that tile
            // both to fall back to and to free the old footprint cells.
            if ((this.SaveData._status == SpriteStatus.Moving) && (value == SpriteStatus.Placed))
            {
                this.Place(true);
            }
            if (value == SpriteStatus.Placed)
            {
                this.Runtime.GridPositionBeforeMoving = null;
            }
            this.SaveData._status = value;
        }
    }

    public bool Moving
    {
        get
        {
            return this.Runtime._moving;
        }
        set
        {
            this.Runtime._moving = value;
            // Setting Moving to true switches Status to Moving, except in BuildMode. There a newly
            // bought object being dragged keeps BuildMode. Setting it to false leaves Status
            // unchanged.
            if (value && (this.Status != SpriteStatus.BuildMode))
            {
                this.Status = SpriteStatus.Moving;
            }
        }
    }

    internal void Awake()
    {
        // GameObject.Find returns null when nothing matches, so the scene must contain a Grid
        // object and the tagged wrappers, or these calls throw.
        this.grid = GameObject.Find("Grid").GetComponent<GFRectGrid>();
        this.cameraWrapper = GameObject.FindGameObjectWithTag("CameraWrapper");
        this._2DWrapper = GameObject.FindGameObjectWithTag("2DWrapper");
        this._2DCamera = GameObject.FindGameObjectWithTag("2DCamera");
        this.objectsWrapper = GameObject.FindGameObjectWithTag("IsoObjectsWrapper");
        this.spriteScript = base.GetComponent<tk2dSprite>();
        this.Runtime.PulseSprite = base.GetComponent<PulseSpriteColor>();
        this.Runtime.GridPosition = base.gameObject.GetComponent<CTileSnap>();
        this.Runtime.GridObjects = base.gameObject.GetComponent<BaseGrid>();
        // Each footprint tile is set to the "grid" sprite at a fixed scale, 0.1 behind its parent,
        // with sorting order 4000.
        if (this.Runtime.GridObjects != null)
        {
            foreach (tk2dSprite sprite in this.Runtime.GridObjects.GridObjects)
            {
                sprite.SetSprite(IsoManager.instance.GardenSpriteCollection, "grid");
                sprite.scale = new Vector3(13.8f, 13.8f, 13.8f);
                sprite.transform.localPosition = new Vector3(0f, 0f, 0.1f);
                sprite.transform.parent.localEulerAngles = new Vector3(90f, 0f, 0f);
                sprite.transform.parent.localEulerAngles = Vector3.zero;
                sprite.SortingOrder = 4000;
            }
        }
        // Puts every garden object under one shared wrapper.
        base.transform.parent = this.objectsWrapper.transform;
        // The front sprite and the base are found by the child names "01Sprite" and "02Base". If
        // two children share a name, the last one found is kept.
        foreach (Renderer renderer in base.GetComponentsInChildren<Renderer>())
        {
            string name = renderer.gameObject.name;
            if (name == "01Sprite")
            {
                this.Runtime.myTK2DFrontSprite = renderer.gameObject.GetComponent<tk2dSprite>();
            }
            else if (name == "02Base")
            {
                this.myBaseSprite = renderer.gameObject;
            }
        }
        // Only live, selectable objects get a progress bar. GridObjects is read here without a
        // null check, so such objects must have a BaseGrid.
        if (!this.referenceSprite && this.Information.Selectable)
        {
            this.tileCount = this.Runtime.GridObjects.GridObjects.Count;
            this.myTK2DProgressBar = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Interface/ProgressBar"))).GetComponent<CBuildProgressBar>();
            this.myTK2DProgressBar.gameObject.SetActive(false);
            this.myTK2DProgressBar.transform.parent = base.transform;
            // The bar is parented to this object, 220 units above it, and stays hidden until
            // Update shows it during a timed build or removal.
            this.myTK2DProgressBar.transform.localPosition = new Vector3(0f, 220f, 0f);
            this.myTK2DProgressBar.transform.GetComponent<CBuildProgressBar>().BaseSprite = this;
        }
    }

    internal void Start()
    {
        if (!this.referenceSprite)
        {
            // CTileSnap.Start is called directly before Place, which reads GridPosition.GridCTile
            // and GridPosition.Data.
            this.Runtime.GridPosition.Start();
            this.Place(true);
            base.StartCoroutine(this.SlowUpdate());
        }
    }

    /// <summary>
    /// Selectable when Information.Selectable is set and the anchor tile is either missing or not
    /// Locked. RemoveObjectWithGardener clears Selectable, so an object being removed can't be
    /// selected.
    /// </summary>
    public bool CanSelectNow()
    {
        return (this.Information.Selectable && ((this.Runtime.GridPosition.GridCTile == null) || !this.Runtime.GridPosition.GridCTile.Locked));
    }

    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += new EasyTouch.SimpleTapHandler(this.On_SimpleTap);
    }

    private void OnDisable()
    {
        // Removing a new delegate works because C# delegates compare equal by target and method.
        EasyTouch.On_SimpleTap -= new EasyTouch.SimpleTapHandler(this.On_SimpleTap);
    }

    /// <summary>
    /// Every subscribed instance gets every tap. It reacts when the tap hit nothing or hit a direct
    /// child of this object, and then only if it can be selected and has an anchor tile.
    /// </summary>
    private void On_SimpleTap(Gesture gesture)
    {
        if ((gesture.pickObject == null) || (gesture.pickObject.transform.parent == base.gameObject.transform))
        {
            if (this.CanSelectNow() && ((this.Runtime.GridPosition != null) && (this.Runtime.GridPosition.GridCTile != null)))
            {
                this.Runtime.GridPosition.GridCTile.ClickAction();
            }
        }
    }

    /// <summary>
    /// Commits the object to its anchor tile and does nothing when there is none. It relies on the
    /// Blocked flag from the last IsBlocked call.
    /// </summary>
    public void Place(bool changeStatus = true)
    {
        if (this.Runtime.GridPosition.GridCTile != null)
        {
            // For a blocked spot, the hover marker is taken off the bad tile and the anchor goes
            // back to the tile held before moving. If there is no such tile, the object stays on
            // the blocked anchor.
            if (this.Runtime.Blocked)
            {
                this.Runtime.GridPosition.GridCTile.GameObjectOver = null;
                if (this.Runtime.GridPositionBeforeMoving != null)
                {
                    this.Runtime.GridPositionBeforeMoving.GameObjectOver = this;
                    this.Runtime.GridPosition.GridCTile = this.Runtime.GridPositionBeforeMoving;
                    this.Runtime.GridPositionBeforeMoving = null;
                }
            }
            this.SnapTo(this.Runtime.GridPosition.GridCTile);
            this.Runtime.GridPosition.GridCTile.GameObjectOver = null;
            this.Runtime.GridPosition.GridCTile.GameObjectBuilt = this;
            // Start passes true; false keeps the current status while still registering the tiles.
            if (changeStatus)
            {
                this.SaveData._status = SpriteStatus.Placed;
            }
            if (this.myBaseSprite != null)
            {
                this.myBaseSprite.gameObject.SetActive(false);
            }
            this.placed = true;
            this.placedAndMoved = false;
            this.HideGrid();
            this.Runtime.PulseSprite.ResetScaleAndColor();
            this.Runtime.GridPosition.GridCTile.empty = false;
            this.Runtime.GridPosition.GridCTile.status = TileStatus.Built;
            // The old footprint is freed before the new one is registered below. Cells the two
            // positions share therefore end up owned by this object.
            if (this.Runtime.GridPositionBeforeMoving != null)
            {
                this.Runtime.GridPositionBeforeMoving.GameObjectBuilt = null;
                foreach (DragObjectMobile cell in this.Runtime.GridObjects.GridObjectsInfo)
                {
                    // Offsets go right in x and up in y. For example, an anchor at (10, 5) with
                    // cell offset (1, 2) gives tile (11, 3).
                    int x = (int)(this.Runtime.GridPositionBeforeMoving.GridPosition.x + cell.GridPosition.x);
                    int y = (int)(this.Runtime.GridPositionBeforeMoving.GridPosition.y - cell.GridPosition.y);
                    CTile tile = IsoManager.instance.GetCTile(x, y);
                    if (tile != null)
                    {
                        tile.GameObjectBuilt = null;
                    }
                }
                this.Runtime.GridPositionBeforeMoving = null;
            }
            foreach (DragObjectMobile cell in this.Runtime.GridObjects.GridObjectsInfo)
            {
                int x = (int)(this.Runtime.GridPosition.Data.GridPosition.x + cell.GridPosition.x);
                int y = (int)(this.Runtime.GridPosition.Data.GridPosition.y - cell.GridPosition.y);
                CTile tile = IsoManager.instance.GetCTile(x, y);
                // Each footprint cell keeps its tile, or null off the map. PesoPathFinding later
                // matches against this.
                cell.GetComponent<DragObjectMobile>().GridObject = tile;
                if (tile != null)
                {
                    tile.GameObjectBuilt = this;
                }
            }
        }
    }

    /// <summary>
    /// Runs every 0.1 seconds while the object is active. The front sprite drops to 40% alpha
    /// during road building, or when the selected building's tile EstaNaFrente this object's tile.
    /// Otherwise it is fully opaque.
    /// </summary>
    public IEnumerator SlowUpdate()
    {
        for (;;)
        {
            if ((IsoManager.instance.ActiveOperation == ActiveOperationType.BuildingRoad) || (IsoManager.instance.SelectedBuilding && IsoManager.instance.SelectedBuilding.Runtime.GridPosition.GridCTile.EstaNaFrente(this.Runtime.GridPosition.GridCTile)))
            {
                this.Runtime.myTK2DFrontSprite.color = new Color(1f, 1f, 1f, 0.4f);
            }
            else
            {
                this.Runtime.myTK2DFrontSprite.color = new Color(1f, 1f, 1f, 1f);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual void Update()
    {
        // Reset every frame, so anything that blocks unselecting must set it to false again each
        // frame.
        this.Runtime.CanUnSelect = true;
        if (!this.referenceSprite)
        {
            if (this.Runtime.myTK2DFrontSprite != null)
            {
                // Depth from grid position: (25 - x) * 100 + y * 2. For x = 3 and y = 4 this gives
                // 22 * 100 + 8 = 2208, so smaller x draws in front. Layered parts use offsets of
                // +1 to +3 on this value.
                this.Runtime.myTK2DFrontSprite.SortingOrder = ((25 - ((int)this.Runtime.GridPosition.Data.GridPosition.x)) * 100) + (((int)this.Runtime.GridPosition.Data.GridPosition.y) * 2);
                if (this.Information.FrontLayerSprite != null)
                {
                    this.Information.FrontLayerSprite.scale = this.Runtime.myTK2DFrontSprite.scale;
                    // The front layer sorts at +3 when Flipped is 1 and at +2 otherwise. The
                    // characters sit at +1 (see VerificaPersonagens).
                    if (this.SaveData.Flipped == 1)
                    {
                        this.Information.FrontLayerSprite.SortingOrder = this.Runtime.myTK2DFrontSprite.SortingOrder + 3;
                    }
                    else
                    {
                        this.Information.FrontLayerSprite.SortingOrder = this.Runtime.myTK2DFrontSprite.SortingOrder + 2;
                    }
                }
            }
            if (this.Status == SpriteStatus.BuildMode)
            {
                // In BuildMode, an object that is not selectable or has no anchor tile drops
                // straight to Placed. This writes _status directly, so Place is not called and no
                // tiles are registered.
                if (!this.Information.Selectable || !this.Runtime.GridPosition.GridCTile)
                {
                    this.SaveData._status = SpriteStatus.Placed;
                    this.HideGrid();
                }
                else
                {
                    this.SetGrid(this.IsBlocked()?GridStatus.Blocked:GridStatus.CanBuild);	
                }
            }
            // Once another object becomes SelectedBuilding, this one goes back to Placed through
            // the setter. From Moving, that commits the move or falls back to the previous tile
            // via Place(true).
            if (Status == SpriteStatus.Selected || Status == SpriteStatus.Moving) {
                if (IsoManager.instance.SelectedBuilding != this) {
                    Status = SpriteStatus.Placed;
                }
            }
            // Calling IsBlocked here also refreshes Runtime.Blocked, which the next Place reads.
            if (Status != SpriteStatus.Placed) {
                if (Status == SpriteStatus.Removing) {
                    HideGrid();
                }
                else {
                    SetGrid(IsBlocked() ? GridStatus.Blocked : GridStatus.CanBuild);
                }
            }

            // Switches on the raw status as it stands after the changes above.
            switch (SaveData._status) {
                case SpriteStatus.BuildMode:
                    Runtime.PulseSprite.UpdatePulse();
                    break;
                case SpriteStatus.Selected:
                    Runtime.PulseSprite.UpdatePulse();
                    break;
                case SpriteStatus.Moving:
                    SetGrid(IsBlocked() ? GridStatus.Blocked : GridStatus.CanBuild);
                    break;
            }
            if (myBaseSprite != null) {
                // The base shows when BaseAlwaysVisible is set or during BuildMode or Building.
                // The branches below may override this in the same frame.
                myBaseSprite.gameObject.SetActive(Information.BaseAlwaysVisible || (Status == SpriteStatus.BuildMode) || (Status == SpriteStatus.Building));
            }
            if (SaveData._status == SpriteStatus.Removing) {
                // Example: with TimeToRemove 10 and 4 seconds left, ProgressBuilt = 1 - 4/10 =
                // 0.6. Once the deadline has passed, the remaining time is zero and progress
                // reaches 1.
                if (Information.TimeToRemove > 0) {
                    // While the gardener is not Gardering, the deadline is pushed to now plus
                    // TimeToRemove, so the countdown only starts once it is Gardering.
                    if (GardenerWorkingOnIt && (GardenerWorkingOnIt.Status != GardenerMoveStatus.Gardering)) {
                        SaveData.TimeWillComplete = GameEconomy.CurrentTime.AddSeconds(Information.TimeToRemove);
                    }
                    SaveData.TimeToComplete = GameEconomy.CurrentTime < SaveData.TimeWillComplete ? SaveData.TimeWillComplete.Subtract(GameEconomy.CurrentTime) : new TimeSpan(0);
                    SaveData.SecondsToComplete = SaveData.TimeToComplete.TotalSeconds;
                    SaveData.ProgressBuilt = 1.0 - (SaveData.SecondsToComplete / Information.TimeToRemove);
                    myTK2DProgressBar.UpdatePosition((float)SaveData.ProgressBuilt, SaveData.SecondsToComplete);
                    myTK2DProgressBar.gameObject.SetActive(SaveData.ProgressBuilt < 1);
                    // When removal finishes, the tile is marked empty, the gardener is released, a
                    // sound plays, XP spawns and the object destroys itself.
                    if (SaveData.ProgressBuilt >= 1) {
                        if (Runtime.GridPosition.GridCTile) {
                            Runtime.GridPosition.GridCTile.empty = true;
                        }
                        if (GardenerWorkingOnIt) {
                            GardenerWorkingOnIt.ObjetoAcaoAtual = null;
                        }
                        PlayFluffSFX();
                        XP_win.SpawnXP(gameObject.transform.position, Information.XPonRemove);
                        Destroy(gameObject);
                    }
                }
            }
            else if (SaveData._status == SpriteStatus.BuildMode) {
                // The start and deadline are stamped again every frame in BuildMode. The build
                // timer therefore counts from the frame the object leaves BuildMode.
                SaveData.TimeStarted = GameEconomy.CurrentTime;
                SaveData.TimeWillComplete = GameEconomy.CurrentTime.AddSeconds(Information.TimeToBuild);
                if (myBaseSprite) {
                    myBaseSprite.SetActive(false);
                }
                Runtime.myTK2DFrontSprite.gameObject.SetActive(true);
                myTK2DProgressBar.gameObject.SetActive(false);
            }
            else if ((Information.TimeToBuild > 0) && !SaveData.BuldingCompleted) {
                if (GardenerWorkingOnIt && (GardenerWorkingOnIt.Status != GardenerMoveStatus.Gardering)) {
                    SaveData.TimeWillComplete = GameEconomy.CurrentTime.AddSeconds(Information.TimeToBuild);
                }
                SaveData.TimeToComplete = GameEconomy.CurrentTime < SaveData.TimeWillComplete ? SaveData.TimeWillComplete.Subtract(GameEconomy.CurrentTime) : new TimeSpan();
                SaveData.SecondsToComplete = SaveData.TimeToComplete.TotalSeconds;
                SaveData.ProgressBuilt = 1.0 - (this.SaveData.SecondsToComplete / this.Information.TimeToBuild);
                this.myTK2DProgressBar.UpdatePosition((float)this.SaveData.ProgressBuilt, this.SaveData.SecondsToComplete);
                if (this.myBaseSprite) {
                    this.myBaseSprite.gameObject.SetActive(this.SaveData.ProgressBuilt < 1);
                }
                this.Runtime.myTK2DFrontSprite.gameObject.SetActive(this.SaveData.ProgressBuilt >= 1);
                this.myTK2DProgressBar.gameObject.SetActive(this.SaveData.ProgressBuilt < 1);
                this.SaveData.BuldingCompleted = this.SaveData.ProgressBuilt >= 1;
                if (this.SaveData.BuldingCompleted) {
                    // Any object whose name contains "fountain" sets the shared
                    // CSprite.TemFountain flag when it completes.
                    if (MyName.Contains("fountain")) {
                        CSprite.TemFountain = true;
                    }
                    this.BaseSpriteCompleted();
                }
            }
            this.VerificaPersonagens();
        }
    }
    
    /// <summary>
    /// Makes this the selected building and moves it onto the hovered tile as its new anchor. Tiles
    /// are only registered later by Place.
    /// </summary>
    public void SnapToGridHoverPosition() {
        this.MakeItSelected();
        base.transform.position = IsoManager.instance.tileHoverObject.transform.position;
        this.Runtime.GridPosition.GridCTile = IsoManager.instance.tileHoverObject;
    }
    
    public void SnapTo(CTile tile) {
        base.transform.position = tile.transform.position;
    }
    
    /// <summary>
    /// Shows every footprint tile. A GridStatus other than CanBuild or Blocked leaves the tile
    /// colours unchanged.
    /// </summary>
    public void SetGrid(GridStatus status) {
        foreach (tk2dSprite sprite in this.Runtime.GridObjects.GridObjects) {
            if (sprite != null) {
                sprite.GetComponent<Renderer>().enabled = true;
                sprite.gameObject.SetActive(true);
                if (status == GridStatus.CanBuild) {
                    sprite.color = (IsoManager.instance.Night)? this.materialHoverCanBuildNight : this.materialHoverCanBuild;
                } else if (status == GridStatus.Blocked) {
                    sprite.color = (IsoManager.instance.Night)? this.materialHoverCanNotBuildNight : this.materialHoverCanNotBuild;
                }
            }
        }
        this.gridVisible = true;
    }
    
    /// <summary>
    /// Resets the tint to the can-build colour, so the grid shows green next time. The renderers
    /// are disabled but the GameObjects stay active.
    /// </summary>
    public void HideGrid() {        
        foreach (tk2dSprite sprite in this.Runtime.GridObjects.GridObjects) {
            sprite.color = IsoManager.instance.Night ? this.materialHoverCanBuildNight : this.materialHoverCanBuild;
            sprite.GetComponent<Renderer>().enabled = false;
        }
    }
    
    /// <summary>
    /// Clears Blocked and then tests each footprint cell, stopping at the first bad one. Objects
    /// without GridObjects are never blocked. The result is also stored in Runtime.Blocked for
    /// Place.
    /// </summary>
    public bool IsBlocked() {
        bool isBridge = (this.MyName == "bridge1") || (this.MyName == "bridge2");
        this.Runtime.Blocked = false;
        if (this.Runtime.GridObjects != null) {
            foreach (DragObjectMobile cell in this.Runtime.GridObjects.GridObjectsInfo) {
                int x = (int)(this.Runtime.GridPosition.Data.GridPosition.x + cell.GridPosition.x);
                int y = (int)(this.Runtime.GridPosition.Data.GridPosition.y - cell.GridPosition.y);
                CTile tile = IsoManager.instance.GetCTile(x, y);
                // A bridge named "bridge1" or "bridge2" needs every cell to sit on an unlocked
                // pathway whose SpriteName contains "p" and that no other object has built on.
                if (isBridge) {
                    if (((tile == null) || (tile.PathWay == null)) || (!tile.PathWay.SpriteName.Contains("p") || tile.Locked)) {
                        this.Runtime.Blocked = true;
                        return this.Runtime.Blocked;
                    }
                    if ((tile.GameObjectBuilt != null) && (tile.GameObjectBuilt != this)) {
                        this.Runtime.Blocked = true;
                        return this.Runtime.Blocked;
                    }
                    continue;
                }
                // Any other object needs every cell to exist, to be unlocked, and to have
                // HaveSomething(this) return false.
                if (((tile == null) || tile.HaveSomething(this)) || tile.Locked) {
                    this.Runtime.Blocked = true;
                    return this.Runtime.Blocked;
                }
            }
        }
        return this.Runtime.Blocked;
    }
    
    /// <summary>
    /// Always points the camera at the anchor. Only a change from a status other than Selected or
    /// Moving starts a selection, so repeated calls just aim the camera again.
    /// </summary>
    public void Select() {
        CameraZoom.cameraZoom.CTileToPointTo = this.Runtime.GridPosition.GridCTile;
        if ((this.Status != SpriteStatus.Selected) && (this.Status != SpriteStatus.Moving)) {
            this.Status = SpriteStatus.Selected;
            this.MakeItSelected();
            this.Runtime.PulseSprite.Pulse();
        }
    }
    
    private void MakeItSelected() {
        if (IsoManager.instance.SelectedBuilding != this) {
            IsoManager.instance.SelectedBuilding = this;
        }
    }
    
    /// <summary>
    /// Expects a "02Base" child, because myBaseSprite is used here without a null check.
    /// </summary>
    public void Move() {
        this.placedAndMoved = true;
        this.myBaseSprite.gameObject.SetActive(false);
        this.Runtime.PulseSprite.ResetScaleAndColor();
    }
    
    /// <summary>
    /// Leaves Status unchanged. Update moves it back to Placed once SelectedBuilding points
    /// elsewhere.
    /// </summary>
    public void UnSelect() {
        this.Runtime.PulseSprite.ResetScaleAndColor();
        this.Runtime.PulseSprite.StopPulse();
        this.HideGrid();
    }
    
    /// <summary>
    /// Checks the footprint against an anchor at (xs, ys) using the grid sprites' local positions.
    /// For example, local x 1 and z 2 at (5, 5) give tile (6, 7). Each tile must exist, have
    /// nothing built, and pass isEmptyPathway.
    /// </summary>
    internal bool FitsIn(int xs, int ys) {
        foreach (tk2dSprite sprite in this.Runtime.GridObjects.GridObjects) {
            CTile cTile = IsoManager.instance.GetCTile((int)(xs + sprite.transform.localPosition.x), (int)(ys - (sprite.transform.localPosition.z * -1f)));
            if ((cTile == null) || ((cTile.GameObjectBuilt != null) || !cTile.isEmptyPathway())) {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Gives the pathfinding weight of the footprint cell that Place mapped onto (x, y).
    /// </summary>
    internal byte PesoPathFinding(int x, int y) {
        foreach (DragObjectMobile cell in this.Runtime.GridObjects.GridObjectsInfo) {
            // GridObject is null before Place and for a cell off the map; such cells are skipped.
            // Returns 0 when no footprint cell sits at (x, y).
            if ((cell.GridObject != null) && (cell.GridObject.GridPosition == new Vector2(x, y))) {
                return (byte)cell.PathFindingWeight;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// The base version always allows the purchase. Subclasses can override it.
    /// </summary>
    public virtual bool Buy() {
        return true;
    }
    
    /// <summary>
    /// With now set, the object is destroyed at once and there is no payment or gardener. Otherwise
    /// PriceCoinRemove and PleaseRemoveFinish go to player.EfetuaOperacaoSeTiverDinheiro. The
    /// method returns true either way.
    /// </summary>
    internal virtual bool PleaseRemove(bool now = false) {
        if (now) {
            Destroy(gameObject);
        }
        else {
            Main.main.player.EfetuaOperacaoSeTiverDinheiro(Information.PriceCoinRemove, 0, PleaseRemoveFinish, null);
        }
        return true;
    }
    
    public void PleaseRemoveFinish() {
        // Hands RemoveObjectWithGardener to GardenerDisponivel as the callback that receives a
        // gardener.
        Garden.garden.GardenerDisponivel(RemoveObjectWithGardener, null);
    }
    
    /// <summary>
    /// Blocks selection, sends the gardener to the anchor, links the gardener and this object both
    /// ways, stamps the removal deadline and sets Removing. Update's removal branch then takes
    /// over.
    /// </summary>
    public void RemoveObjectWithGardener(Gardener gardener) {
        this.Information.Selectable = false;
        gardener.MoveTo(this.Runtime.GridPosition.Data.GridPosition);
        gardener.ObjetoAcaoAtual = this;
        this.GardenerWorkingOnIt = gardener;
        this.SaveData.TimeStarted = GameEconomy.CurrentTime;
        this.SaveData.TimeWillComplete = GameEconomy.CurrentTime.AddSeconds(this.Information.TimeToRemove);
        this.Status = SpriteStatus.Removing;
        this.myTK2DProgressBar.Remove();
    }
    
    /// <summary>
    /// The remove interface is only offered while the object is Selected.
    /// </summary>
    internal virtual bool PodeMostrarInterfaceRemover() {
        return (this.Status == SpriteStatus.Selected);
    }

    internal virtual void BuyCancel() {
    }
    
    /// <summary>
    /// Flipped cycles 1–2, or 1–4 when CanFlipChangeSprite is set. For example, 2 + 1 = 3 resets to
    /// 1 without sprite changes, and 4 + 1 = 5 resets to 1 with them. Flip(0) applies the current
    /// state again.
    /// </summary>
    public void Flip(int SomaQuanto = 1, bool NeedCheckPersonagens = true) {
        this.SaveData.Flipped += SomaQuanto;
        if (!this.Information.CanFlipChangeSprite && (this.SaveData.Flipped > 2)) {
            this.SaveData.Flipped = 1;
        }
        else if (this.SaveData.Flipped > 4) {
            this.SaveData.Flipped = 1;
        }
        // VerificaPersonagens passes false, since it is already running that check.
        if (NeedCheckPersonagens) {
            this.VerificaPersonagens();
        }
        // States 1–2 use FlipSprite1 and the "a" characters, and states 3–4 use FlipSprite2 and
        // the "b" characters. Characters only change when this object holds a Garden slot.
        if (this.SaveData.Flipped <= 2) {
            if (this.Information.FlipSprite1 != string.Empty) {
                this.Runtime.myTK2DFrontSprite.SetSprite(this.Information.FlipSprite1);
                if (Garden.garden.TotalChar1 == this) {
                    this.Information.Char1a.gameObject.SetActive(true);
                    this.Information.Char1b.gameObject.SetActive(false);
                    if ((this.SaveData.Flipped == 1) || (this.SaveData.Flipped == 3)) {
                        this.Information.Char1a.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    else {
                        this.Information.Char1a.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
                if (Garden.garden.TotalChar2 == this) {
                    this.Information.Char2a.gameObject.SetActive(true);
                    this.Information.Char2b.gameObject.SetActive(false);
                    if ((this.SaveData.Flipped == 1) || (this.SaveData.Flipped == 3)) {
                        this.Information.Char2a.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    else {
                        this.Information.Char2a.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
            }
        }
        else if (this.Information.FlipSprite2 != string.Empty) {
            this.Runtime.myTK2DFrontSprite.SetSprite(this.Information.FlipSprite2);
            if (Garden.garden.TotalChar1 == this) {
                this.Information.Char1a.gameObject.SetActive(false);
                this.Information.Char1b.gameObject.SetActive(true);
                if ((this.SaveData.Flipped == 1) || (this.SaveData.Flipped == 3)) {
                    this.Information.Char1b.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                else {
                    this.Information.Char1b.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            if (Garden.garden.TotalChar2 == this) {
                this.Information.Char2a.gameObject.SetActive(false);
                this.Information.Char2b.gameObject.SetActive(true);
                if ((this.SaveData.Flipped == 1) || (this.SaveData.Flipped == 3)) {
                    this.Information.Char2b.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                else {
                    this.Information.Char2b.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        // States 1 and 3 are mirrored. This uses FlipSpriteX if it is set, and otherwise a
        // negative x in OriginalScale. The other states go back to the MyName sprite or a positive
        // x.
        if ((this.SaveData.Flipped == 1) || (this.SaveData.Flipped == 3)) {
            if (this.Information.FlipSpriteX != string.Empty) {
                this.Runtime.myTK2DFrontSprite.SetSprite(this.Information.FlipSpriteX);
            }
            else {
                this.Runtime.PulseSprite.OriginalScale = new Vector3(-Mathf.Abs(this.Runtime.PulseSprite.OriginalScale.x), this.Runtime.PulseSprite.OriginalScale.y, this.Runtime.PulseSprite.OriginalScale.z);
            }
        }
        else if (this.Information.FlipSpriteX != string.Empty) {
            this.Runtime.myTK2DFrontSprite.SetSprite(this.MyName);
        }
        else {
            this.Runtime.PulseSprite.OriginalScale = new Vector3(Mathf.Abs(this.Runtime.PulseSprite.OriginalScale.x), this.Runtime.PulseSprite.OriginalScale.y, this.Runtime.PulseSprite.OriginalScale.z);
        }
        if (this.Runtime.PulseSprite) {
            this.Runtime.PulseSprite.ResetScaleAndColor();
        }
    }

    /// <summary>
    /// Only runs for completed buildings with both Char1 objects assigned. All four characters are
    /// sorted one step above the front sprite.
    /// </summary>
    private void VerificaPersonagens() {
        if (this.SaveData.BuldingCompleted && (Information.Char1a != null) && (Information.Char1b != null)) {
            this.Information.Char1a.GetComponent<tk2dSprite>().SortingOrder = Runtime.myTK2DFrontSprite.SortingOrder + 1;
            this.Information.Char1b.GetComponent<tk2dSprite>().SortingOrder = Runtime.myTK2DFrontSprite.SortingOrder + 1;
            this.Information.Char2a.GetComponent<tk2dSprite>().SortingOrder = Runtime.myTK2DFrontSprite.SortingOrder + 1;
            this.Information.Char2b.GetComponent<tk2dSprite>().SortingOrder = Runtime.myTK2DFrontSprite.SortingOrder + 1;
            // While Selected or Moving, the object gives up any Garden character slot it holds and
            // hides all four characters.
            if (this.Status == SpriteStatus.Selected || this.Status == SpriteStatus.Moving) {
                if (Garden.garden.TotalChar1 == this) {
                    Garden.garden.TotalChar1 = null;
                }
                if (Garden.garden.TotalChar2 == this) {
                    Garden.garden.TotalChar2 = null;
                }
                this.Information.Char1a.gameObject.SetActive(false);
                this.Information.Char1b.gameObject.SetActive(false);
                this.Information.Char2a.gameObject.SetActive(false);
                this.Information.Char2b.gameObject.SetActive(false);
            }
            else {
                // Otherwise it takes TotalChar1 if free, or else TotalChar2. Both checks require
                // it not to hold either slot already, so it holds at most one, and Flip(0, false)
                // then shows the matching character.
                if ((Garden.garden.TotalChar1 == null) && (Garden.garden.TotalChar1 != this) && (Garden.garden.TotalChar2 != this)) {
                    Garden.garden.TotalChar1 = this;
                    Flip(0, false);
                }
                if ((Garden.garden.TotalChar2 == null) && (Garden.garden.TotalChar1 != this) && (Garden.garden.TotalChar2 != this)) {
                    Garden.garden.TotalChar2 = this;
                    Flip(0, false);
                }
            }
        }
    }

    /// <summary>
    /// Plays SFXSelected when set. Otherwise it picks one of Gardening_Fluff1 to Gardening_Fluff5,
    /// because Random.Range with ints excludes the upper bound 6.
    /// </summary>
    public void PlayFluffSFX() {
        if (this.Information.SFXSelected != string.Empty) {
            MasterAudio.PlaySound(this.Information.SFXSelected);
        }
        else {
            MasterAudio.PlaySound("Gardening_Fluff" + UnityEngine.Random.Range(1, 6));
        }
    }

    /// <summary>
    /// Runs once when a timed build finishes. It releases the gardener only if that gardener's
    /// current action is this object, always drops its own reference, then spawns XP and a particle
    /// burst at height 60.
    /// </summary>
    private void BaseSpriteCompleted() {
        if ((this.GardenerWorkingOnIt != null) && (this.GardenerWorkingOnIt.ObjetoAcaoAtual == this)) {
            this.GardenerWorkingOnIt.ObjetoAcaoAtual = null;
        }
        this.GardenerWorkingOnIt = null;
        XP_win.SpawnXP(base.gameObject.transform.position, this.Information.XPonBuy);
        ParticleSystem particles = ((GameObject) UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Garden/Particles/Building_Completed"))).GetComponent<ParticleSystem>();
        particles.transform.position = new Vector3(base.gameObject.transform.position.x, 60f, base.gameObject.transform.position.z);
        particles.Play();
        // 4950 draws above the 4000 used for footprint tiles.
        particles.GetComponent<Renderer>().sortingOrder = 4950;
        // The particles are destroyed 2.5 seconds after their start lifetime ends.
        UnityEngine.Object.Destroy(particles.gameObject, particles.startLifetime + 2.5f);
        MasterAudio.PlaySound("releasing_worker");
    }
}
