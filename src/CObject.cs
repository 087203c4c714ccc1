/*
 * When it starts, it caches the CTile on this GameObject and the tk2dSprite of its MyGraphic
 * child.
 */
using UnityEngine;

public class CObject : MonoBehaviour {
	
	public CTile Tile;    
    public tk2dSprite Sprite;
    public CObjectInfo Object;
	
	private void Start() {
	    Tile = gameObject.GetComponent<CTile>();
	    Sprite = gameObject.transform.FindChild("MyGraphic").GetComponent<tk2dSprite>();
    }
	
	private void Update() {
	    
	}
}
