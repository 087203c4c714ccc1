using UnityEngine;

public class XP_win {
    /// <summary>Gives the player that XP, won at that position.</summary>
    public static void SpawnXP(Vector3 position, int amount) {
        Main.main.player.XP += amount;
    }
}
