public class CSprite {
    /// <summary>Whether the garden has a fountain.</summary>
    public static bool TemFountain;
}
