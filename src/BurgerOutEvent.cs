/*
 * Event that reports coins gained from a burger and carries the added amount as a BigInteger. Its
 * Id is the hash code of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{
    /// <summary>
    /// 汉堡获得金币事件
    /// </summary>
    public class BurgerOutEvent : GameEventArgs
    {
        /// <summary>
        /// 汉堡获得金币事件。
        /// </summary>
        public static readonly int EventId = typeof(BurgerOutEvent).GetHashCode();

        /// <summary>
        /// Set by the sender; Clear leaves it as it was.
        /// </summary>
        public BigInteger AddedCoin { get; set; }
        /// <summary>
        /// 汉堡事件
        /// </summary>
        public override int Id => EventId;

        /// <summary>
        /// Empty, so AddedCoin is not reset here.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
