/// <summary>
/// Named states for objects, placement checks, tiles, the road operation and gardeners.
/// </summary>
public enum SpriteStatus { Placed, Selected, Moving, BuildMode, Building, Removing }

public enum GridStatus { CanBuild, Blocked }

public enum TileStatus { Empty, Built }

public enum ActiveOperationType { None, BuildingRoad }

public enum GardenerMoveStatus { Idle, Walking, Gardering }
