namespace LorleVan
{
    /// <summary>
    /// Ordered worst to best, so Fastest is 0 and Fantastic is 5.
    /// </summary>
    public enum QualityLevelType
    {
        VeryLow = -1,
        /// <summary>
        /// 最差
        /// </summary>
        Fastest,
        /// <summary>
        /// 差
        /// </summary>
        Fast,
        Simple,
        Good,
        /// <summary>
        /// 好
        /// </summary>
        Beautiful,
        /// <summary>
        /// 最好
        /// </summary>
        Fantastic,
    }

}
