/*
 * Signal with no payload. Listeners match it by Id, the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 输出点群全部加载完成事件。
    /// </summary>
    public class OutletsReadyEvent : GameEventArgs
    {
        /// <summary>
        /// 输出点群全部加载完成事件编号。
        /// </summary>
        public static readonly int EventId = typeof(OutletsReadyEvent).GetHashCode();
        /// <summary>
        /// GameFramework事件类型
        /// </summary>
        public override int Id => EventId;

        /// <summary>
        /// Nothing to reset, since it holds no data.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
