/*
 * Event carrying a single parent entity id for the ingredient display notice. Subscribers tell it
 * apart by Id, the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 到达候选区的原材料种类显示
    /// </summary>
    public class BurgerResShownEvent : GameEventArgs
    {
        /// <summary>
        /// 原材料显示事件编号
        /// </summary>
        public static readonly int EventId = typeof(BurgerResShownEvent).GetHashCode();


        /// <summary>
        /// Not reset by Clear, so the sender must assign it on every send.
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// 显示事件类型
        /// </summary>
        public override int Id => EventId;
        

        /// <summary>
        /// Empty, so ParentId survives a Clear.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
