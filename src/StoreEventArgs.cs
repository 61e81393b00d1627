/*
 * Event carrying a restaurant data row for store notices. Its Id is the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 汉堡店事件参数基类
    /// </summary>
    public class StoreEventArgs : GameEventArgs
    {
        public StoreEventArgs()
        {
        }
        /// <summary>
        /// GameEventArgs Id
        /// </summary>
        public static readonly int EventId = typeof(StoreEventArgs).GetHashCode();

        /// <summary>
        /// Set by the sender; Clear keeps the last row.
        /// </summary>
        public DRResturant Store { get; set; }

        public override int Id
        {
            get
            {
                return EventId;
            }
        }

        public override void Clear()
        {
        }
    }
}
