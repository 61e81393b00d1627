/*
 * Gives each UI group its own Canvas with override sorting and a sortingOrder of depth × 10000;
 * depth 3, for example, gives 30000. Start stretches the group's RectTransform to fill its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class UGuiGroupHelper : UIGroupHelperBase
    {
        public const int DepthFactor = 10000;

        int m_Depth = 0;

        Canvas m_CachedCanvas = null;

        public override void SetDepth(int depth)
        {
            m_Depth = depth;
            // This uses the Canvas cached in Awake, so it must not be called before Awake has run.
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * depth;
        }

        void Awake()
        {
            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            gameObject.GetOrAddComponent<GraphicRaycaster>();
        }

        private void Start()
        {
            m_CachedCanvas.overrideSorting = true;
            // The stored depth is applied again here, so a depth set before Start still takes
            // effect.
            m_CachedCanvas.sortingOrder = DepthFactor * m_Depth;

            RectTransform rect = GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
        }
    }
}
