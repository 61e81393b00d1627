/*
 * Each frame, turns all renderers on this object and its children on or off together, depending on
 * whether this object's own renderer passes IsVisibleFrom for Camera.main.
 */
using UnityEngine;

namespace LorleVan
{
    public class DynamicRendererHelper : MonoBehaviour
    {
        private void Update()
        {
            Renderer renderer = GetComponent<Renderer>();
            // The array also holds this object's own renderer, so it is switched along with the
            // children.
            Renderer[] allRenderers = GetComponentsInChildren<Renderer>();

            if (renderer.IsVisibleFrom(Camera.main))
            {
                foreach (Renderer tempRenderer in allRenderers)
                {
                    if (!tempRenderer.enabled)
                    {
                        tempRenderer.enabled = true;
                    }
                }
            }
            else
            {
                // Only renderers whose state differs are changed.
                foreach (Renderer tempRenderer in allRenderers)
                {
                    if (tempRenderer.enabled)
                    {
                        tempRenderer.enabled = false;
                    }
                }
            }
        }
    }
}
