using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 语言项的事件
    /// </summary>
    public class LangItemEvent : GameEventArgs
    {
        /// <summary>
        /// 语言项的事件编号
        /// </summary>
        public static readonly int EventId = typeof(LangItemEvent).GetHashCode();


        /// <summary>
        /// 语言项的事件类型
        /// </summary>
        public override int Id => EventId;

        /// <summary>
        /// Nothing to reset, because the event carries no payload beyond its id.
        /// </summary>
        public override void Clear()
        {
        }

    }
}
