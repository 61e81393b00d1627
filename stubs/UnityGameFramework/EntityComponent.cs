// Stand-in for UnityGameFramework's EntityComponent (the framework's entity manager and groups): ShowEntity
// instantiates the entity's view (or reuses a hidden instance of it) under its group's object
// ("Entity Instances/Entity Group - <name>/<view>"), gives it the logic, then OnInit (new instances) and OnShow;
// HideEntity hides its children first, detaches it, calls OnHide and keeps the instance for reuse; AttachEntity
// calls the parent's OnAttached and the child's OnAttachTo; shown entities get OnUpdate each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameFramework;
using GameFramework.Entity;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private sealed class EntityGroup : IEntityGroup
        {
            public string Name { get; set; }
            public Transform Transform;
            public int EntityCount { get; set; }
        }

        [NonSerialized] private readonly Dictionary<string, EntityGroup> m_Groups = new Dictionary<string, EntityGroup>();
        [NonSerialized] private readonly Dictionary<int, Entity> m_Entities = new Dictionary<int, Entity>();
        [NonSerialized] private readonly List<Entity> m_Shown = new List<Entity>();
        [NonSerialized] private readonly Dictionary<string, List<Entity>> m_Hidden = new Dictionary<string, List<Entity>>();
        [NonSerialized] private Transform m_InstanceRoot;

        public int EntityCount { get { return m_Entities.Count; } }

        private Transform InstanceRoot
        {
            get
            {
                if (m_InstanceRoot == null)
                {
                    m_InstanceRoot = new GameObject("Entity Instances").transform;
                    m_InstanceRoot.SetParent(transform, false);
                }
                return m_InstanceRoot;
            }
        }

        public bool HasEntityGroup(string entityGroupName) { return entityGroupName != null && m_Groups.ContainsKey(entityGroupName); }

        public bool AddEntityGroup(string entityGroupName)
        {
            if (string.IsNullOrEmpty(entityGroupName) || HasEntityGroup(entityGroupName)) return false;
            GameObject go = new GameObject("Entity Group - " + entityGroupName);
            go.transform.SetParent(InstanceRoot, false);
            m_Groups.Add(entityGroupName, new EntityGroup { Name = entityGroupName, Transform = go.transform });
            return true;
        }

        public void ShowEntity<T>(int entityId, string entityAssetName, string entityGroupName, object userData = null) where T : EntityLogic
        {
            ShowEntity(entityId, typeof(T), entityAssetName, entityGroupName, userData);
        }

        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, int priority, object userData)
        {
            ShowEntity(entityId, entityLogicType, entityAssetName, entityGroupName, userData);
        }

        /// <summary>Shows the view at that asset path as entity entityId, with the logic of that type.</summary>
        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, object userData = null)
        {
            if (entityLogicType == null || !typeof(EntityLogic).IsAssignableFrom(entityLogicType)) throw new GameFrameworkException("Entity logic type is invalid.");
            if (string.IsNullOrEmpty(entityAssetName)) throw new GameFrameworkException("Entity asset name is invalid.");
            if (m_Entities.ContainsKey(entityId)) throw new GameFrameworkException(string.Format("Entity id '{0}' is already exist.", entityId));
            AddEntityGroup(entityGroupName);
            EntityGroup group = m_Groups[entityGroupName];
            Entity entity = null;
            if (m_Hidden.TryGetValue(entityAssetName, out List<Entity> hidden))
            {
                hidden.RemoveAll(e => e == null);
                entity = hidden.FirstOrDefault();
                if (entity != null) hidden.Remove(entity);
            }
            bool isNewInstance = entity == null;
            if (isNewInstance)
            {
                GameObject view = ViewLoader.Load(entityAssetName) ?? throw new GameFrameworkException(string.Format("Can not load entity '{0}': no such view.", entityAssetName));
                GameObject instance = Instantiate(view, group.Transform);
                instance.name = Path.GetFileNameWithoutExtension(entityAssetName);
                entity = instance.GetOrAddComponent<Entity>();
            }
            else if (entity.transform.parent != group.Transform) entity.transform.SetParent(group.Transform);
            m_Entities.Add(entityId, entity);
            m_Shown.Add(entity);
            group.EntityCount++;
            entity.OnInit(entityId, entityAssetName, group, isNewInstance, entityLogicType, userData);
            entity.OnShow(userData);
        }


        /// <summary>The shown entity of that id, or null.</summary>
        public Entity GetEntity(int entityId) { return m_Entities.TryGetValue(entityId, out Entity entity) ? entity : null; }

        public Entity[] GetAllLoadedEntities() { return m_Shown.ToArray(); }

        public void HideEntity(Entity entity, object userData = null)
        {
            if (entity == null) throw new GameFrameworkException("Entity is invalid.");
            HideEntity(entity.Id, userData);
        }

        public void HideEntity(int entityId, object userData = null)
        {
            Entity entity = GetEntity(entityId);
            if (entity == null)
            {
                Log.Warning("Can not hide entity '{0}': it is not shown.", entityId);
                return;
            }
            foreach (Entity child in entity.m_Children.ToArray()) HideEntity(child.Id, userData);
            if (entity.m_Parent != null) DetachEntity(entityId, userData);
            entity.OnHide(userData);
            m_Entities.Remove(entityId);
            m_Shown.Remove(entity);
            ((EntityGroup)entity.EntityGroup).EntityCount--;
            entity.OnRecycle();
            if (!m_Hidden.TryGetValue(entity.EntityAssetName, out List<Entity> hidden)) m_Hidden[entity.EntityAssetName] = hidden = new List<Entity>();
            hidden.Add(entity);
        }

        /// <summary>
        /// Attaches the child entity to the parent entity (under the parent's transform, or its child at that path):
        /// the parent's OnAttached, then the child's OnAttachTo.
        /// </summary>
        public void AttachEntity(int childEntityId, int parentEntityId, string parentTransformPath = null, object userData = null)
        {
            Entity child = GetEntity(childEntityId) ?? throw new GameFrameworkException(string.Format("Can not find child entity '{0}'.", childEntityId));
            Entity parent = GetEntity(parentEntityId) ?? throw new GameFrameworkException(string.Format("Can not find parent entity '{0}'.", parentEntityId));
            if (child == parent) throw new GameFrameworkException(string.Format("Can not attach entity '{0}' to itself.", childEntityId));
            Transform parentTransform = parent.Logic.CachedTransform;
            if (!string.IsNullOrEmpty(parentTransformPath))
            {
                Transform found = parentTransform.Find(parentTransformPath);
                if (found == null) Log.Warning("Can not find transform path '{0}' of entity '{1}'.", parentTransformPath, parentEntityId);
                else parentTransform = found;
            }
            if (child.m_Parent != null) DetachEntity(childEntityId, userData);
            child.m_Parent = parent;
            parent.m_Children.Add(child);
            parent.OnAttached(child, parentTransform, userData);
            child.OnAttachTo(parent, parentTransform, userData);
        }

        public void DetachEntity(int childEntityId, object userData = null)
        {
            Entity child = GetEntity(childEntityId) ?? throw new GameFrameworkException(string.Format("Can not find child entity '{0}'.", childEntityId));
            Entity parent = child.m_Parent;
            if (parent == null) return;
            parent.m_Children.Remove(child);
            child.m_Parent = null;
            parent.OnDetached(child, userData);
            child.OnDetachFrom(parent, userData);
        }

        private void Update()
        {
            foreach (Entity entity in m_Shown.ToArray())
                if (m_Shown.Contains(entity)) entity.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
