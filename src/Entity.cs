/*
 * Base class for the game's entities; on show it places the object from the EntityData given as
 * user data.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 实体基类。显示时取实体数据（EntityData）的位置、朝向和缩放，UseNativePosition 时保留预制体自己的。
    /// </summary>
    public abstract class Entity : EntityLogic
    {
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

            EntityData entityData = userData as EntityData;
            // Any other user data, or none, leaves the prefab's own transform untouched.
            if (entityData == null || entityData.UseNativePosition)
            {
                return;
            }

            // Position is set in world space, while rotation and scale are local, relative to any
            // parent.
            CachedTransform.position = entityData.Position;
            CachedTransform.localRotation = entityData.Rotation;
            CachedTransform.localScale = entityData.Scale;
        }
    }
}
