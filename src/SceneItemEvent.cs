/*
 * Event for scene-item actions. EventType chooses among a diamond reward, three ways to unlock, a
 * scene switch and resource loading, and EventData is an untyped payload. Its Id is the hash code
 * of this type.
 */
using GameFramework;
using GameFramework.Event;

namespace LorleVan
{

    /// <summary>
    /// 场景项目的事件
    /// </summary>
    public class SceneItemEvent : GameEventArgs
    {
        /// <summary>
        /// 场景项目的事件编号
        /// </summary>
        public static readonly int EventId = typeof(SceneItemEvent).GetHashCode();
        /// <summary>
        /// 场景项目的事件编号
        /// </summary>
        public override int Id => EventId;

        public SceneItemEventType EventType { get; set; }

        /// <summary>
        /// Typed as object, so receivers must cast it to whatever the sender stored. Clear does not
        /// reset it.
        /// </summary>
        public object EventData { get; set; }

        public override void Clear()
        {
        }

        /// <summary>
        /// 场景项目的事件类型
        /// </summary>
        public enum SceneItemEventType
        {
            /// <summary>
            /// Numbers 0 to 5 are fixed explicitly.
            /// </summary>
            GetDiamondReward=0,
            UnlockByCoins=1,
            UnlockByDiamond=2,
            UnlockByAd=3,
            SwitchScene=4,
            ResourceLoaded=5,
        }

    }
}
