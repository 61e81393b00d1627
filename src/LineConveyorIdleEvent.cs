/*
 * Event reporting that a moving conveyor went idle, identified by InstanceId. Its Id is the hash
 * code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 移动传送带空闲的事件
    /// </summary>
    public class LineConveyorIdleEvent : GameEventArgs
    {
        /// <summary>
        /// 移动传送带空闲的事件编号
        /// </summary>
        public static readonly int EventId = typeof(LineConveyorIdleEvent).GetHashCode();

        /// <summary>
        /// Must be set on each send, because Clear leaves it unchanged.
        /// </summary>
        public int InstanceId { get; set; }


        /// <summary>
        /// 移动传送带空闲的事件类型
        /// </summary>
        public override int Id => EventId;

        public override void Clear()
        {
        }

    }
}
