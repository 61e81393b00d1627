/*
 * Data type deriving from HamburgResourceDataBase that adds no members of its own.
 */
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class HamburgTopData : HamburgResourceDataBase
    {
        /// <summary>
        /// Forwards the entity id, type id and parent id unchanged to the base constructor.
        /// </summary>
        public HamburgTopData(int entityId, int typeid, int parentId) : base(entityId, typeid, parentId)
        {
        }
    }

}
