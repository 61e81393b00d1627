namespace LorleVan
{
    /// <summary>
    /// Rows of the UI sound table (DRUISound ids, as Constant.Sound numbers them) that the forms play.
    /// </summary>
    public enum SoundId
    {
        /// <summary>Coins credited (Constant.Sound.GotCoin).</summary>
        GetCoin = 2,
        /// <summary>The player level-up form opens (Constant.Sound.LevelUp).</summary>
        ScoreAndCoins = 8,
    }
}
