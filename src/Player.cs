using System;

[Serializable]
public class Player {
    public int Coins;
    public int Gems;
    public int XP;

    /// <summary>Pays and calls onDone when the player holds enough of both; else calls onRefused, when given.</summary>
    public void EfetuaOperacaoSeTiverDinheiro(int coins, int gems, Action onDone, Action onRefused) {
        if ((this.Coins < coins) || (this.Gems < gems)) {
            if (onRefused != null) {
                onRefused();
            }
            return;
        }
        this.Coins -= coins;
        this.Gems -= gems;
        onDone();
    }
}
