/*
 * Spawn data for a customer entity: the base ids plus a parent entity id, a VIP flag and the id of
 * its customer table row.
 */
namespace LorleVan
{
    /// <summary>
    /// 顾客实体数据类。
    /// </summary>
    public class CustomerData : EntityData
    {
        /// <summary>
        /// The tuple assignment sets the three private-set properties together after the base
        /// constructor has stored the entity and type ids. Nothing in the class changes them later.
        /// </summary>
        public CustomerData(int entityId, int typeId, int parentId,bool isVip, int drCustomerId)
            : base(entityId, typeId)
                => (ParentId, IsVip,DRCustomerId) = (parentId, isVip,drCustomerId);
        /// <summary>
        /// 父节点ID
        /// </summary>
        public int ParentId { get; private set; }
        
        /// <summary>
        /// 顾客是否是VIP
        /// </summary>
        public bool IsVip { get; private set; }
        /// <summary>
        /// 对应配表编号
        /// </summary>
        public int DRCustomerId { get;private set; }

        
    }
}
