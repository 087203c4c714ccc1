// Stand-in for the 2D Toolkit plug-in (tk2dSprite, tk2dSpriteCollectionData, tk2dUIItem): a sprite keeps
// what it would draw (its sprite's name, scale, colour, order) and draws nothing.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : MonoBehaviour {
    public Vector3 scale = new Vector3(1f, 1f, 1f);
    public Color color = Color.white;
    public string SpriteName { get; private set; }

    public int SortingOrder {
        get => GetComponent<Renderer>().sortingOrder;
        set => GetComponent<Renderer>().sortingOrder = value;
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name) => SetSprite(name);
    public void SetSprite(string name) => SpriteName = name;
}

public class tk2dSpriteCollectionData : Object { }

public class tk2dUIItem : MonoBehaviour { }
