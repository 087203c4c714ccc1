using UnityEngine;
using System.Collections.Generic;

/// <summary>An object's footprint: the cells' sprites and the cells themselves.</summary>
public class BaseGrid : MonoBehaviour {
    public List<tk2dSprite> GridObjects;
    public List<DragObjectMobile> GridObjectsInfo;
}
