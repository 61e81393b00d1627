using System;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 实体扩展。实体资源由实体表（DREntity）按数据的 TypeId 给出，实体数据作为 userData。
    /// </summary>
    public static class EntityExtension
    {
        public const string CustomerGroup = "Customer";
        public const string HamburgResourceGroup = "HamburgResource";

        /// <summary>
        /// 实体的序列编号从 -1 递减，不会和 0（无）相同。
        /// </summary>
        private static int s_SerialId = 0;

        public static int GenerateSerialId(this EntityComponent entityComponent)
        {
            return --s_SerialId;
        }

        /// <summary>
        /// Shows a customer. Customer.OnShow attaches it to its ParentId (the background) itself.
        /// </summary>
        public static void ShowCustomer(this EntityComponent entityComponent, CustomerData data)
        {
            entityComponent.ShowEntity(typeof(Customer), CustomerGroup, data);
        }

        /// <summary>
        /// Shows a burger part. The view may hold HamburgTop or HamburgBottom, otherwise it gets
        /// HamBurgResourceBase. ParentEntityId is the outlet's instance id that the part reports to (BurgerResShownEvent),
        /// not an entity, so nothing is attached.
        /// </summary>
        public static void ShowHamburgResource(this EntityComponent entityComponent, HamburgResourceDataBase data)
        {
            entityComponent.ShowEntity(typeof(HamBurgResourceBase), HamburgResourceGroup, data);
        }

        /// <summary>
        /// 显示 DREntity 中 data.TypeId 对应资源的实体。
        /// </summary>
        public static void ShowEntity(this EntityComponent entityComponent, Type logicType, string entityGroup, EntityData data)
        {
            if (data == null)
            {
                Log.Warning("Data is invalid.");
                return;
            }

            DREntity drEntity = GameEntry.DataTable.GetDataTable<DREntity>()?.GetDataRow(data.TypeId);
            if (drEntity == null)
            {
                Log.Warning("Can not load entity id '{0}' from data table.", data.TypeId);
                return;
            }

            entityComponent.ShowEntity(data.Id, logicType, AssetUtility.GetEntityAsset(drEntity.AssetName), entityGroup, data);
        }
    }
}
