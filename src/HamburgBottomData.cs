/*
 * Entity data type that adds no fields or behaviour of its own to EntityData.
 */
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class HamburgBottomData : EntityData
    {
        /// <summary>
        /// Passes both ids unchanged to the EntityData constructor.
        /// </summary>
        public HamburgBottomData(int entityId, int typeId)
            : base(entityId, typeId)
        {
        }

    }
}
