/*
 * Event for outlet-group notices, where EventType tells a burger-worker press apart from a player
 * level-up. Its Id is the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
	/// <summary>
	/// 输出点群事件参数基类
	/// </summary>
	public class OutletGroupEventArgs : GameEventArgs
	{
		public OutletGroupEventArgs()
		{
		}
		/// <summary>
		/// GameEventArgs Id
		/// </summary>
		public static readonly int EventId = typeof(OutletGroupEventArgs).GetHashCode();

		/// <summary>
		/// 事件类型
		/// </summary>
		public OutletGroupEventType EventType { get; set; }

		/// <summary>
		/// 输出点群事件类型
		/// </summary>
		public enum OutletGroupEventType
		{
			/// <summary>
			/// Explicit values keep these numbers fixed if the members are reordered.
			/// </summary>
			BurgerWorkerPress = 0,
            PlayerLevelUp = 1,
		}

		public override int Id
        {
            get
            {
				return EventId;
            }
        }

        /// <summary>
        /// EventType is not reset here.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
