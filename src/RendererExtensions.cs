using UnityEngine;

namespace LorleVan
{
    public static class RendererExtensions
    {
        /// <summary>
        /// Whether any part of the renderer's bounds lies in the view of the (orthographic) camera: the camera
        /// sees orthographicSize up and down from its position, and that times aspect left and right.
        /// </summary>
        public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
        {
            Bounds bounds = renderer.bounds;
            Vector3 center = camera.transform.position;
            float halfHeight = camera.orthographicSize;
            float halfWidth = halfHeight * camera.aspect;
            return bounds.max.x >= center.x - halfWidth && bounds.min.x <= center.x + halfWidth
                && bounds.max.y >= center.y - halfHeight && bounds.min.y <= center.y + halfHeight;
        }
    }
}
