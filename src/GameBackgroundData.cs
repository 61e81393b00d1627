/*
 * Spawn data for a game background entity that also carries a desk conveyor speed.
 */
namespace LorleVan
{
    public class GameBackgroundData : EntityData
    {
        /// <summary>
        /// The speed is fixed at construction.
        /// </summary>
        public GameBackgroundData(int entityId, int typeId, float deskConveyorSpeed)
            : base(entityId, typeId)
                => ConveyorSpeed = deskConveyorSpeed;

        /// <summary>
        /// 桌面传送带速率
        /// </summary>
        public float ConveyorSpeed { get; private set; }
    }
}
