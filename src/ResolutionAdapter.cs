/*
 * Measures the main camera's visible world width from its orthographic size and the screen's
 * aspect ratio. When that width is below the design width of 10.8, it sets a shrink factor for
 * both axes. For example, size 9.6 at 1080x2340 gives a width of 19.2 × 0.4615 ≈ 8.86 and a scale
 * of ≈ 0.82. Wider screens keep a scale of 1. Without a main camera, the design defaults stay.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public static class ResolutionAdapter
    {
        public static float HorizontalScale { get; private set; }
        public static float VerticalScale { get; private set; }

        public static float OrthoGraphicSize { get; private set; }

        public static float CameraWidth { get; private set; }

        public const float DesignOrthoGraphicSize = 9.6f;
        public const float DesignCameraWidth = 10.8f;

        static ResolutionAdapter()
        {
            HorizontalScale = 1;
            VerticalScale = 1;
            OrthoGraphicSize = DesignOrthoGraphicSize;
            CameraWidth = DesignCameraWidth;
        }

        /// <summary>
        /// 初始化分辨率设置
        /// </summary>
        public static void Init()
        {
            if (Camera.main == null)
            {
                Log.Debug("Camera is null, will use default size");
                return;
            }

            OrthoGraphicSize = Camera.main.orthographicSize;

            float ratio = (float)Screen.width / (float)Screen.height;
            CameraWidth = OrthoGraphicSize * 2 * ratio;

            if (CameraWidth > DesignCameraWidth)
            {
            }
            else
            {
                HorizontalScale = CameraWidth / DesignCameraWidth;
                VerticalScale = HorizontalScale;
            }
        }

        public static float GetMinGameSceneWidth()
        {
            return Mathf.Min(CameraWidth, DesignCameraWidth);
        }
    }
}
