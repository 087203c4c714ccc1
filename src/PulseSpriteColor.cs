using UnityEngine;

/// <summary>Pulses the front sprite (child 01Sprite) while its object is selected or in build mode.</summary>
public class PulseSpriteColor : MonoBehaviour {
    public Vector3 OriginalScale;
    private tk2dSprite sprite;
    private float pulseStarted;

    private void Awake() {
        this.sprite = base.transform.FindChild("01Sprite").GetComponent<tk2dSprite>();
        this.OriginalScale = this.sprite.scale;
    }

    public void Pulse() {
        this.pulseStarted = Time.time;
    }

    /// <summary>Once a frame: the brightness swings between 0.7 and 1.</summary>
    public void UpdatePulse() {
        float light = 0.85f + (0.15f * Mathf.Cos((Time.time - this.pulseStarted) * 6f));
        this.sprite.color = new Color(light, light, light, 1f);
    }

    public void StopPulse() {
        this.ResetScaleAndColor();
    }

    public void ResetScaleAndColor() {
        this.sprite.scale = this.OriginalScale;
        this.sprite.color = Color.white;
    }
}
