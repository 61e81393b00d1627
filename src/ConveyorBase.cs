/*
 * Base for conveyors. It holds a direction and a speed, and keeps a VIP speed factor that starts
 * at 1 and returns to 1 when a VIP leaves. It also offers a UI hit test for screen positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LorleVan
{
    public class ConveyorBase : MonoBehaviour
    {
        public virtual ConveyorDirection Direction { get; set; }
        public float Speed { get; set; }

        protected float VipSpeed;

        protected virtual void Start()
        {
            VipSpeed = 1;
        }

        /// <summary>
        /// Empty virtual hook that subclasses can override to react when a VIP customer is shown.
        /// </summary>
        public virtual void VipShown(DRCustomer customer)
        {
            ;
        }

        public virtual void VipLeave()
        {
            VipSpeed = 1;
        }

        /// <summary>
        /// 是否在UI上.
        /// </summary>
        /// <param name="screenPosition">当前屏幕坐标</param>
        /// <returns>是否在UI上</returns>
        public bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(screenPosition.x, screenPosition.y);
            List<RaycastResult> uiRaycastResultCache = new List<RaycastResult>();
            // Raycasts against every UI raycaster at that point, and any hit at all counts;
            // EventSystem.current must exist.
            EventSystem.current.RaycastAll(eventData, uiRaycastResultCache);
            return uiRaycastResultCache.Count > 0;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
