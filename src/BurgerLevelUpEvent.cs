/*
 * Event that announces a burger upgrade and carries the upgraded burger's data row. Its Id is the
 * hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 汉堡升级事件
    /// </summary>
    public class BurgerLevelUpEvent : GameEventArgs
    {
        /// <summary>
        /// 汉堡升级事件编号
        /// </summary>
        public static readonly int EventId = typeof(BurgerLevelUpEvent).GetHashCode();

        /// <summary>
        /// The sender fills this in before firing, and Clear does not null it.
        /// </summary>
        public DRBurger Burger { get; set; }
        /// <summary>
        /// 汉堡升级事件类型
        /// </summary>
        public override int Id => EventId;
 

        /// <summary>
        /// Left empty, so Burger is not reset here.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
