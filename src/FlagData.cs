/*
 * Spawn data for a flag entity, adding a parent entity id to the base ids.
 */
namespace LorleVan
{
    /// <summary>
    /// 旗子的实体数据类
    /// </summary>
    public class FlagData : EntityData
    {
        /// <summary>
        /// ParentId is set once here and has a private setter.
        /// </summary>
        public FlagData(int entityId, int typeId, int parentId)
            : base(entityId, typeId)
            => ParentId = parentId;

        /// <summary>
        /// 父节点ID
        /// </summary>
        public int ParentId { get; private set; }
    }
}
