/*
 * Event telling listeners that an object of a given ObjectType is ready. Its Id is the hash code
 * of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 对象就绪的事件
    /// </summary>
    public class ObjectReadyEvent : GameEventArgs
    {
        /// <summary>
        /// 对象就绪事件编号
        /// </summary>
        public static readonly int EventId = typeof(ObjectReadyEvent).GetHashCode();

        /// <summary>
        /// Box is only the initial value of a new instance; Clear does not put it back to Box.
        /// </summary>
        public ObjectType Type { get; set; } = ObjectType.Box;
        /// <summary>
        /// Values 0 to 4 are set explicitly, so reordering the names does not change their numbers.
        /// </summary>
        public enum ObjectType
        {
            Box=0,
            Elevator=1,
            Store=2,
            Rope=3,
            Waiter=4,
        }

        /// <summary>
        /// 对象就绪事件类型
        /// </summary>
        public override int Id => EventId;
        

        public override void Clear()
        {
        }
    }
}
