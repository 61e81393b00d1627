using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 实体基类。显示时取实体数据（EntityData）的位置、朝向和缩放，UseNativePosition 时保留预制体自己的。
    /// </summary>
    public abstract class Entity : EntityLogic
    {
        private EntityData m_EntityData = null;

        /// <summary>
        /// 实体编号；隐藏后为 0。
        /// </summary>
        public int Id
        {
            get
            {
                return Entity != null ? Entity.Id : 0;
            }
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            m_EntityData = userData as EntityData;
            if (m_EntityData == null || m_EntityData.UseNativePosition)
            {
                return;
            }

            CachedTransform.position = m_EntityData.Position;
            CachedTransform.localRotation = m_EntityData.Rotation;
            CachedTransform.localScale = m_EntityData.Scale;
        }
    }
}
