// Stand-in for Grid Framework's rectangular grid: the scene's "Grid" object carries it; nothing of it is called.
using UnityEngine;

public class GFRectGrid : MonoBehaviour { }
