using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 收取奖励页面关闭的事件
    /// </summary>
    public class BonusFormClosedEvent : GameEventArgs
    {
        /// <summary>
        /// 已经收取奖励页面关闭事件编号
        /// </summary>
        public static readonly int EventId = typeof(BonusFormClosedEvent).GetHashCode();
        /// <summary>
        /// 奖励值
        /// </summary>

        public BigInteger Bonus { get; set; }

        /// <summary>
        /// Clear leaves Bonus as it was, so a reused instance still carries the previous reward
        /// until it is set again.
        /// </summary>
        public override void Clear()
        {
        }
        /// <summary>
        /// 收取奖励页面关闭事件类型
        /// </summary>
        public override int Id => EventId;
    }
}
