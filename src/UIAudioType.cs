namespace LorleVan
{
    /// <summary>
    /// UI sounds by their DRUISound id (as Constant.Sound numbers them).
    /// </summary>
    public enum UIAudioType
    {
        /// <summary>A button tap (Constant.Sound.ButtonTap).</summary>
        UISwitch = 5,
    }
}
