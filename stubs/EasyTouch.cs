// Stand-in for the EasyTouch plug-in: the tap event, and Tap, the touch screen's part, which raises it.
using UnityEngine;

public class Gesture {
    public GameObject pickObject;
}

public class EasyTouch {
    public delegate void SimpleTapHandler(Gesture gesture);
    public static event SimpleTapHandler On_SimpleTap;

    /// <summary>Not EasyTouch's: a tap on the screen that picked this object.</summary>
    public static void Tap(GameObject picked) => On_SimpleTap?.Invoke(new Gesture { pickObject = picked });
}
