using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 桌布驱动事件
    /// </summary>
    public class BackgroundCommentEvent : GameEventArgs
    {
        /// <summary>
        /// 桌布驱动事件编号。
        /// </summary>
        public static readonly int EventId = typeof(BackgroundCommentEvent).GetHashCode();
        /// <summary>
        /// 事件类型
        /// </summary>
        public BackgroundEventType EventType { get; set; }
        /// <summary>
        /// 桌布驱动事件类型
        /// </summary>
        public override int Id => EventId;

        /// <summary>
        /// Clear leaves EventType untouched, so a reused instance keeps its last type until it is
        /// reassigned.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
