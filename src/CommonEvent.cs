using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 通用事件
    /// </summary>
    public class CommonEvent : GameEventArgs
    {
        /// <summary>
        /// 通用事件编号
        /// </summary>
        public static readonly int EventId = typeof(CommonEvent).GetHashCode();
        /// <summary>
        /// 通用事件类型
        /// </summary>
        public CommonEventType EventType { get; set; }


        /// <summary>
        /// Typed as object, so receivers must cast it. It is null unless the sender sets it; Clear
        /// resets it when the event goes back to the pool.
        /// </summary>
        public object ExtraData { get; set; }

        /// <summary>
        /// 通用事件类型
        /// </summary>
        public override int Id => EventId;
        

        public override void Clear()
        {
            EventType = default(CommonEventType);
            ExtraData = null;
        }
    }
}
