// Stand-in for UnityGameFramework's entity types: Entity (the component on an entity instance that the
// EntityComponent drives: Id, asset, logic, parent and children) and EntityLogic (the game's entity base: OnInit
// once per instance, OnShow/OnHide show and hide its object, OnAttachTo parents it under the parent entity,
// OnDetachFrom puts it back, OnUpdate). As in the framework, an exception thrown by the logic is logged as an error.
using System;
using System.Collections.Generic;
using GameFramework.Entity;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class Entity : MonoBehaviour
    {
        [NonSerialized] private EntityLogic m_Logic;
        [NonSerialized] internal Entity m_Parent;
        [NonSerialized] internal readonly List<Entity> m_Children = new List<Entity>();

        /// <summary>The id it was shown with; 0 once hidden.</summary>
        public int Id { get; private set; }
        public string EntityAssetName { get; private set; }
        public IEntityGroup EntityGroup { get; private set; }
        public EntityLogic Logic { get { return m_Logic; } }

        internal void OnInit(int entityId, string entityAssetName, IEntityGroup entityGroup, bool isNewInstance, Type entityLogicType, object userData)
        {
            Id = entityId;
            EntityAssetName = entityAssetName;
            EntityGroup = entityGroup;
            if (m_Logic != null)
            {
                if (entityLogicType.IsInstanceOfType(m_Logic))
                {
                    m_Logic.enabled = true;
                    return;
                }
                Destroy(m_Logic);
                m_Logic = null;
            }
            // The view may hold the logic already (with its serialized fields); otherwise it is added.
            m_Logic = (EntityLogic)(GetComponent(entityLogicType) ?? gameObject.AddComponent(entityLogicType));
            Call("OnInit", () => m_Logic.OnInit(userData));
        }

        internal void OnRecycle()
        {
            Call("OnRecycle", () => m_Logic.OnRecycle());
            if (m_Logic != null) m_Logic.enabled = false;
            Id = 0;
        }

        internal void OnShow(object userData) { Call("OnShow", () => m_Logic.OnShow(userData)); }
        internal void OnHide(object userData) { Call("OnHide", () => m_Logic.OnHide(userData)); }
        internal void OnAttached(Entity child, Transform parentTransform, object userData) { Call("OnAttached", () => m_Logic.OnAttached(child.Logic, parentTransform, userData)); }
        internal void OnDetached(Entity child, object userData) { Call("OnDetached", () => m_Logic.OnDetached(child.Logic, userData)); }
        internal void OnAttachTo(Entity parent, Transform parentTransform, object userData) { Call("OnAttachTo", () => m_Logic.OnAttachTo(parent.Logic, parentTransform, userData)); }
        internal void OnDetachFrom(Entity parent, object userData) { Call("OnDetachFrom", () => m_Logic.OnDetachFrom(parent.Logic, userData)); }
        internal void OnUpdate(float elapseSeconds, float realElapseSeconds) { Call("OnUpdate", () => m_Logic.OnUpdate(elapseSeconds, realElapseSeconds)); }

        private void Call(string what, Action action)
        {
            if (m_Logic == null) return;
            try { action(); }
            catch (Exception exception)
            {
                Log.Error("Entity '[{0}]{1}' {2} with exception '{3}'.", Id, EntityAssetName, what, exception);
            }
        }
    }

    public abstract class EntityLogic : MonoBehaviour
    {
        [NonSerialized] private bool m_Available;
        [NonSerialized] private bool m_Visible;
        [NonSerialized] private Entity m_Entity;
        [NonSerialized] private Transform m_CachedTransform;
        [NonSerialized] private Transform m_OriginalTransform;

        public Entity Entity { get { return m_Entity; } }
        public string Name { get { return gameObject.name; } set { gameObject.name = value; } }
        public bool Available { get { return m_Available; } }
        public Transform CachedTransform { get { return m_CachedTransform; } }

        /// <summary>Whether the entity shows; setting it activates or deactivates the entity's object.</summary>
        public bool Visible
        {
            get { return m_Available && m_Visible; }
            set
            {
                if (!m_Available || m_Visible == value) return;
                m_Visible = value;
                InternalSetVisible(value);
            }
        }

        protected virtual void InternalSetVisible(bool visible) { gameObject.SetActive(visible); }

        protected internal virtual void OnInit(object userData)
        {
            if (m_CachedTransform == null) m_CachedTransform = transform;
            m_Entity = GetComponent<Entity>();
            m_OriginalTransform = CachedTransform.parent;
        }

        protected internal virtual void OnRecycle() { }

        protected internal virtual void OnShow(object userData)
        {
            m_Available = true;
            Visible = true;
        }

        protected internal virtual void OnHide(object userData)
        {
            Visible = false;
            m_Available = false;
        }

        protected internal virtual void OnAttached(EntityLogic childEntity, Transform parentTransform, object userData) { }
        protected internal virtual void OnDetached(EntityLogic childEntity, object userData) { }

        protected internal virtual void OnAttachTo(EntityLogic parentEntity, Transform parentTransform, object userData)
        {
            CachedTransform.SetParent(parentTransform);
        }

        protected internal virtual void OnDetachFrom(EntityLogic parentEntity, object userData)
        {
            CachedTransform.SetParent(m_OriginalTransform);
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }
    }
}
