/*
 * Spawn data for a plate, fixed to a parent entity and a golden flag, with a customer index that
 * can change after creation.
 */
namespace LorleVan
{

    public class PlateData : EntityData
    {
        /// <summary>
        /// Sets the two private-set values together. CustomerIndex starts at 0 and is assigned
        /// separately.
        /// </summary>
        public PlateData(int entityId, int typeId, int parentEntityId, bool isGolden)
            : base(entityId, typeId)
                => (ParentEntityId,IsGolden) = (parentEntityId, isGolden);


        /// <summary>
        /// 记录组合的父亲Id
        /// </summary>
        public int ParentEntityId { get; private set; }
        /// <summary>
        /// 所属顾客的下标
        /// </summary>
        public int CustomerIndex { get; set; }
        /// <summary>
        /// 是否是金色汉堡
        /// </summary>
        public  bool IsGolden { get;private set; }
    }
}
