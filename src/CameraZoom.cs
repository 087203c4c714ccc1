using UnityEngine;

/// <summary>Takes the camera to the tile it is pointed at.</summary>
public class CameraZoom : MonoBehaviour {
    public static CameraZoom cameraZoom;
    public CTile CTileToPointTo;

    private void Awake() {
        cameraZoom = this;
    }

    private void Update() {
        if (this.CTileToPointTo) {
            base.transform.position = this.CTileToPointTo.transform.position;
        }
    }
}
