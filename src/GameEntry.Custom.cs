/*
 * Adds the game's own PersistentData component to GameEntry; InitCustomComponents fetches it from
 * the same GameObject, and it stays null until then.
 */
namespace LorleVan
{
    /// <summary>
    /// 游戏入口：游戏自己的组件。
    /// </summary>
    public partial class GameEntry
    {
        /// <summary>
        /// 存档
        /// </summary>
        public static PersistentData PersistentData { get; private set; }

        private void InitCustomComponents()
        {
            PersistentData = GetComponent<PersistentData>();
        }
    }
}
