/*
 * Event telling listeners that a customer became ready or is going home, as chosen by EventType.
 * Its Id is the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 顾客事件
    /// </summary>
    public class CustomerEvent : GameEventArgs
    {
        /// <summary>
        /// 顾客事件编号
        /// </summary>
        public static readonly int EventId = typeof(CustomerEvent).GetHashCode();

        /// <summary>
        /// Defaults to Ready, value 0, when never set, and Clear does not reset it.
        /// </summary>
        public CustomerEventType EventType { get; set; }
        /// <summary>
        /// The values are given explicitly, so reordering the names keeps their numbers.
        /// </summary>
        public enum CustomerEventType
        {
            Ready=0,
            GoHome=1,
        }

        /// <summary>
        /// 顾客事件类型
        /// </summary>
        public override int Id => EventId;
        

        public override void Clear()
        {
        }
    }
}
