/*
 * Gives the scene's player a static entry point, Main.main, set in Awake.
 */
using UnityEngine;

public class Main : MonoBehaviour {
    public static Main main;
    public Player player;

    private void Awake() {
        main = this;
    }
}
