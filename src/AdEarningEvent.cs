/*
 * Event with no payload that announces an ad earning. Subscribers match it by Id, which is the
 * hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    public class AdEarningEvent : GameEventArgs
    {
        /// <summary>
        /// 广告收益事件编号
        /// </summary>
        public static readonly int EventId = typeof(AdEarningEvent).GetHashCode();
        /// <summary>
        /// 广告收益事件类型
        /// </summary>
        public override int Id => EventId;


        /// <summary>
        /// Nothing to reset, because the class holds no state of its own.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
