/*
 * Base entity for one burger-part sprite. On each show it stores the show data, clears its scale
 * flags, loads the sprite for the data's type id, and, when it has a non-zero parent id, fires
 * BurgerResShownEvent so the parent learns the part is up. The sprite comes from a loader
 * callback, so it may be assigned after OnShow returns.
 */
using DG.Tweening;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class HamBurgResourceBase : Entity
    {
        private float scale;
        private bool playScale;
        private bool scaled;
        private bool bHidden;
        private HamburgResourceDataBase m_Data;
        public HamBurgResourceBase()
        {
        }

        public void InternalReset()
        {
            playScale = false;
            scaled = false;
            bHidden = false;
        }

        public int ResourceTypeId
        {
            get
            {
                return m_Data.TypeId;
            }
        }

        protected virtual void LoadTexture(int resTypeId)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            // The renderer is only switched on when the main camera can see it.
            if (sr.IsVisibleFrom(Camera.main))
                sr.enabled = true;
            ItemResourceHelper.SharedInstance().LoadResource(resTypeId, delegate (Sprite sp)
                {
                    sr.sprite = sp;
                });
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            
            m_Data = userData as HamburgResourceDataBase;
            InternalReset();
            HamburgResourceDataBase hamBurgerData = (HamburgResourceDataBase)userData;
            LoadTexture(hamBurgerData.TypeId);
            // A parent id of 0 means the part belongs to no entity, so no event is sent.
            if (hamBurgerData.ParentEntityId != 0)
            {
                BurgerResShownEvent ie = GameFramework.ReferencePool.Acquire<BurgerResShownEvent>();
                ie.ParentId = hamBurgerData.ParentEntityId;
                GameEntry.Event.Fire(this, ie);
            }
        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnHide(object userData)
        {
            base.OnHide(userData);
        }

        public void PlayScale()
        {
            // Scaling can be requested only once per show; scaled stays true until OnShow calls
            // InternalReset.
            if (playScale || scaled) return;
            scaled = true;
            playScale = true;
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {



        }

        private void FixedUpdate()
        {
            if (bHidden) return;

            if (playScale)
            {

            }
        }


        public void OnConveyorStateChanged(object sender, GameEventArgs args)
        {
  
        }

        protected override void OnAttachTo(EntityLogic parentEntity, Transform parentTransform, object userData)
        {
            base.OnAttachTo(parentEntity, parentTransform, userData);

        }
    }
}
