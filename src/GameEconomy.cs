using System;

public static class GameEconomy {
    /// <summary>The game clock: the machine's time.</summary>
    public static DateTime CurrentTime {
        get { return DateTime.Now; }
    }
}
