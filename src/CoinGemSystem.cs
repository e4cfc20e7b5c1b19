/// <summary>
/// Coin tiers and banking the coins picked up in a level.
/// </summary>
public static class CoinGemSystem
{
    /// <summary>
    /// Value of one coin of each tier, indexed by CoinType or its int (bronze 0 .. crystal 4).
    /// </summary>
    public class CoinValueTable
    {
        readonly int[] values = { 1, 10, 100, 1000, 10000 };

        public int this[int index] { get { return values[index]; } }

        public int this[CoinType type] { get { return values[(int)type]; } }
    }

    public static readonly CoinValueTable CoinValues = new CoinValueTable();

    /// <summary>
    /// Adds the worth of the picked-up coins (counts per tier) to the player's coins.
    /// </summary>
    public static void CollectCoins(int[] counts, string levelName)
    {
        if (counts == null) return;
        int total = 0;
        for (int i = 0; i < counts.Length && i < 5; i++) total += counts[i] * CoinValues[i];
        if (total > 0) PrefData.UpdateCoin(total, SMScene.Ingame);
    }
}
