/*
 * Base spawn data for candidate ingredients. It records the parent entity and the conveyor and
 * scales itself to the current resolution.
 */
using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// 候选原材料基类
    /// </summary>
    public class HamburgResourceDataBase : EntityData
    {
        public HamburgResourceDataBase(int entityId, int typeId, int parentId)
            : base(entityId, typeId)
        {
            ParentEntityId = parentId;
            // Replaces the base default scale of one with ResolutionAdapter's horizontal and
            // vertical factors, keeping z at 1, as soon as the object is built.
            Scale = new Vector3(ResolutionAdapter.HorizontalScale, ResolutionAdapter.VerticalScale, 1);
        }

        /// <summary>
        /// 对应的传送带实体是否为位置传送带
        /// </summary>
        public bool ParentIsPlate { get; set; }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public int ParentEntityId { get; set; }

        /// <summary>
        /// 移动传送带类
        /// </summary>

        public LineConveyor Conveyor { get; set; }



    }

}
