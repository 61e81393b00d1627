/*
 * Main belt that takes its speed from BurgerUtility after base setup and re-reads it in
 * UpdateSpeedAndGap; SetTargetPosition only stores a position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LorleVan
{
    public class MainConveyor : ConveyorBase
    {

        Vector3 targetPos;

        protected override void Start()
        {
            base.Start();
            // Set after base.Start so this speed is the one kept.
            Speed = BurgerUtility.BurgerConveyorSpeed();
        }

        public void UpdateSpeedAndGap()
        {
            Speed = BurgerUtility.BurgerConveyorSpeed();
        }

        public void SetTargetPosition(Vector3 pos)
        {
            targetPos = pos;
        }

        void OnDestroy()
        {
        }

        private void Update()
        {
        }
    }
}
