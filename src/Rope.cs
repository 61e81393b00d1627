using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// An elevator rope: scrolls its material's texture up or down at the set speed each frame, or stands still.
    /// </summary>
    public class Rope : MonoBehaviour
    {
        private float speed;
        private int direction;

        public void SetSpeed(float speed) { this.speed = speed; }
        public void MoveUp() { direction = 1; }
        public void MoveDown() { direction = -1; }
        public void Stop() { direction = 0; }

        void Update()
        {
            if (direction == 0) return;
            Material material = GetComponent<Renderer>().material;
            Vector2 offset = material.mainTextureOffset;
            offset.y = (offset.y + direction * speed * Time.deltaTime) % 1f;
            material.mainTextureOffset = offset;
        }
    }
}
