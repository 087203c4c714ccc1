using UnityEngine;
using System;

/// <summary>The bar over an object that is being built or removed.</summary>
public class CBuildProgressBar : MonoBehaviour {
    public BaseSprite BaseSprite;
    public float Fill;
    public string TimeLeft;
    public bool Removing;

    public void UpdatePosition(float progress, double secondsLeft) {
        this.Fill = progress;
        this.TimeLeft = TimeSpan.FromSeconds(Math.Ceiling(secondsLeft)).ToString(@"m\:ss");
    }

    /// <summary>Turns the bar to its removal look.</summary>
    public void Remove() {
        this.Removing = true;
    }
}
