// Stand-in for UnityEngine.UI (Unity's uGUI) ScrollRect and GraphicRaycaster. The scroll view keeps its content
// rect (where list items are instantiated); the raycaster finds the raycast-target graphics under a screen point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // Screen space overlay: a graphic's world rect is its screen rect.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
            {
                RectTransform rt = g.rectTransform;
                if (!g.raycastTarget || !g.IsActive() || rt == null) continue;
                Rect r = rt.rect;
                Vector3 p = rt.position, s = rt.lossyScale;
                float x0 = p.x + r.x * s.x, x1 = p.x + (r.x + r.width) * s.x;
                float y0 = p.y + r.y * s.y, y1 = p.y + (r.y + r.height) * s.y;
                Vector2 q = eventData.position;
                if (q.x >= Mathf.Min(x0, x1) && q.x <= Mathf.Max(x0, x1) && q.y >= Mathf.Min(y0, y1) && q.y <= Mathf.Max(y0, y1))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, screenPosition = q });
            }
        }
    }
}
