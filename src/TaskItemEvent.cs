/*
 * Event carrying one task data row. Listeners match it by Id, the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 任务项的事件
    /// </summary>
    public class TaskItemEvent : GameEventArgs
    {
        /// <summary>
        /// 任务项事件编号
        /// </summary>
        public static readonly int EventId = typeof(TaskItemEvent).GetHashCode();
        /// <summary>
        /// 任务项事件编号
        /// </summary>
        public override int Id => EventId;

        /// <summary>
        /// Clear leaves the last task in place, so the sender must assign it each time.
        /// </summary>
        public DRTask Task { get; set; }

        public override void Clear()
        {
        }
    }
}
