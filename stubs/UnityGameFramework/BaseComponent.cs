// Stand-in for UnityGameFramework's BaseComponent: pausing the game sets the game speed (Time.timeScale) to 0, so
// deltaTime, WaitForSeconds and the framework's updates stand still until ResumeGame.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class BaseComponent : GameFrameworkComponent
    {
        private float m_GameSpeedBeforePause = 1f;

        public float GameSpeed
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value >= 0f ? value : 0f; }
        }

        public bool IsGamePaused { get { return GameSpeed <= 0f; } }

        public void PauseGame()
        {
            if (IsGamePaused) return;
            m_GameSpeedBeforePause = GameSpeed;
            GameSpeed = 0f;
        }

        public void ResumeGame()
        {
            if (!IsGamePaused) return;
            GameSpeed = m_GameSpeedBeforePause;
        }
    }
}
