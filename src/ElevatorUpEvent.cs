/*
 * Event announcing an elevator upgrade and carrying the elevator's data row. Its Id is the hash
 * code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 电梯升级事件
    /// </summary>
    public class ElevatorUpEvent : GameEventArgs
    {
        /// <summary>
        /// 电梯升级事件编号
        /// </summary>
        public static readonly int EventId = typeof(ElevatorUpEvent).GetHashCode();

        /// <summary>
        /// Set by the sender; Clear does not null it.
        /// </summary>
        public DRElevator Elevator { get; set; }

        /// <summary>
        /// 电梯升级事件类型
        /// </summary>
        public override int Id => EventId;


        /// <summary>
        /// Empty, so Elevator is not reset here.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
