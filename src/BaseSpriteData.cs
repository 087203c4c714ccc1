/*
 * Three serializable holders split a placeable object's fields by role: settings fixed on its
 * prefab, references and flags used while it runs, and the state that is saved. Held in a
 * component's public fields, they exist before Awake, which is why the example can fill
 * Information right after AddComponent.
 */
using UnityEngine;
using System;

/// <summary>What a placeable object is: set on its prefab.</summary>
[Serializable]
public class BaseSpriteInfo {
    public bool Selectable;
    public bool BaseAlwaysVisible;
    public bool CanFlipChangeSprite;
    /// <summary>
    /// Seconds; the example adds it to the clock to set TimeWillComplete.
    /// </summary>
    public float TimeToBuild;
    public float TimeToRemove;
    public int XPonBuy;
    public int XPonRemove;
    public int PriceCoinRemove;
    public string FlipSprite1;
    public string FlipSprite2;
    public string FlipSpriteX;
    public string SFXSelected;
    public tk2dSprite FrontLayerSprite;
    public GameObject Char1a;
    public GameObject Char1b;
    public GameObject Char2a;
    public GameObject Char2b;
}

/// <summary>What a placeable object holds while the game runs.</summary>
[Serializable]
public class BaseSpriteRuntinme {
    public PulseSpriteColor PulseSprite;
    public CTileSnap GridPosition;
    public BaseGrid GridObjects;
    public tk2dSprite myTK2DFrontSprite;
    public CTile GridPositionBeforeMoving;
    public bool _moving;
    public bool Blocked;
    public bool CanUnSelect;
}

/// <summary>What a placeable object saves.</summary>
[Serializable]
public class BaseSpriteSave {
    public SpriteStatus _status;
    public int Flipped;
    public DateTime TimeStarted;
    public DateTime TimeWillComplete;
    public TimeSpan TimeToComplete;
    public double SecondsToComplete;
    /// <summary>
    /// A fraction, printed as a percentage.
    /// </summary>
    public double ProgressBuilt;
    public bool BuldingCompleted;
}
