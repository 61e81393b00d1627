// Stand-in for UnityGameFramework's UIComponent (the framework's UI manager and groups): a form's view is
// instantiated once per asset and reused after it closes (OnInit once, OnOpen each open) under its group's object
// ("UI Form Instances/UI Group - <name>/<form>"); open forms get OnUpdate each frame, top first; opening and
// closing refresh the group as the framework does (the forms below the top one are covered, and paused when a
// form above asked for it). GetTopUIForm is what the device's back key reaches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameFramework;
using GameFramework.UI;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class UIComponent : GameFrameworkComponent
    {
        private sealed class UIFormInfo
        {
            public UIForm Form;
            public bool Paused = true;
            public bool Covered = true;
        }

        private sealed class UIGroup : IUIGroup
        {
            public string Name { get; set; }
            public int Depth { get; set; }
            public Transform Transform;
            public UIGroupHelperBase Helper;
            public readonly List<UIFormInfo> Forms = new List<UIFormInfo>(); // the top form first
            public int UIFormCount { get { return Forms.Count; } }
        }

        /// <summary>The full name of the component type each group's object gets (the inspector's helper type).</summary>
        [SerializeField] private string m_UIGroupHelperTypeName = "";

        [NonSerialized] private readonly List<UIGroup> m_Groups = new List<UIGroup>();
        [NonSerialized] private readonly Dictionary<string, List<UIForm>> m_Closed = new Dictionary<string, List<UIForm>>();
        [NonSerialized] private Transform m_InstanceRoot;
        [NonSerialized] private int m_Serial;

        public string UIGroupHelperTypeName { get { return m_UIGroupHelperTypeName; } set { m_UIGroupHelperTypeName = value; } }

        private Transform InstanceRoot
        {
            get
            {
                if (m_InstanceRoot == null)
                {
                    m_InstanceRoot = new GameObject("UI Form Instances").transform;
                    m_InstanceRoot.SetParent(transform, false);
                }
                return m_InstanceRoot;
            }
        }

        public bool HasUIGroup(string uiGroupName) { return Group(uiGroupName) != null; }

        /// <summary>Adds a group; a deeper group's forms are above a shallower group's.</summary>
        public bool AddUIGroup(string uiGroupName, int depth = 0)
        {
            if (string.IsNullOrEmpty(uiGroupName) || HasUIGroup(uiGroupName)) return false;
            GameObject go = new GameObject("UI Group - " + uiGroupName);
            go.transform.SetParent(InstanceRoot, false);
            UIGroup group = new UIGroup { Name = uiGroupName, Depth = depth, Transform = go.transform };
            if (!string.IsNullOrEmpty(m_UIGroupHelperTypeName))
            {
                Type helperType = FindType(m_UIGroupHelperTypeName) ?? throw new GameFrameworkException("Can not find UI group helper type '" + m_UIGroupHelperTypeName + "'.");
                group.Helper = (UIGroupHelperBase)go.AddComponent(helperType);
                group.Helper.SetDepth(depth);
            }
            m_Groups.Add(group);
            return true;
        }

        /// <summary>
        /// Opens a form of that view in the group (added with depth 0 if it is not there) and returns its serial id.
        /// A closed instance of the same view is reused; otherwise the view is instantiated.
        /// </summary>
        public int OpenUIForm(string uiFormAssetName, string uiGroupName, int priority = 0, bool pauseCoveredUIForm = false, object userData = null)
        {
            if (string.IsNullOrEmpty(uiFormAssetName)) throw new GameFrameworkException("UI form asset name is invalid.");
            AddUIGroup(uiGroupName);
            UIGroup group = Group(uiGroupName) ?? throw new GameFrameworkException("UI group is invalid.");
            UIForm form = null;
            if (m_Closed.TryGetValue(uiFormAssetName, out List<UIForm> closed))
            {
                closed.RemoveAll(f => f == null);
                if (closed.Count > 0)
                {
                    form = closed[0];
                    closed.RemoveAt(0);
                }
            }
            bool isNewInstance = form == null;
            if (isNewInstance)
            {
                GameObject view = ViewLoader.Load(uiFormAssetName) ?? throw new GameFrameworkException(string.Format("Can not load UI form '{0}': no such view.", uiFormAssetName));
                GameObject instance = Instantiate(view, group.Transform);
                instance.name = Path.GetFileNameWithoutExtension(uiFormAssetName);
                form = instance.GetOrAddComponent<UIForm>();
            }
            else if (form.transform.parent != group.Transform) form.transform.SetParent(group.Transform, false);
            int serialId = ++m_Serial;
            form.OnInit(serialId, uiFormAssetName, group, pauseCoveredUIForm, isNewInstance, userData);
            group.Forms.Insert(0, new UIFormInfo { Form = form });
            form.transform.SetAsLastSibling();
            form.OnOpen(userData);
            Refresh(group);
            return serialId;
        }

        public void CloseUIForm(int serialId, object userData = null)
        {
            UIForm form = GetUIForm(serialId);
            if (form == null) Log.Warning("Can not close UI form '{0}': it is not open.", serialId);
            else CloseUIForm(form, userData);
        }

        public void CloseUIForm(UIForm uiForm, object userData = null)
        {
            UIGroup group = uiForm == null ? null : m_Groups.FirstOrDefault(g => g.Forms.Any(i => i.Form == uiForm));
            if (group == null)
            {
                Log.Warning("Can not close UI form '{0}': it is not open.", uiForm == null ? "null" : uiForm.name);
                return;
            }
            UIFormInfo info = group.Forms.First(i => i.Form == uiForm);
            if (!info.Covered)
            {
                info.Covered = true;
                uiForm.OnCover();
            }
            if (!info.Paused)
            {
                info.Paused = true;
                uiForm.OnPause();
            }
            group.Forms.Remove(info);
            uiForm.OnClose(userData);
            Refresh(group);
            uiForm.OnRecycle();
            uiForm.UIGroup = null;
            if (!m_Closed.TryGetValue(uiForm.UIFormAssetName, out List<UIForm> closed)) m_Closed[uiForm.UIFormAssetName] = closed = new List<UIForm>();
            closed.Add(uiForm);
        }

        public bool HasUIForm(int serialId) { return GetUIForm(serialId) != null; }
        public bool HasUIForm(string uiFormAssetName) { return GetUIForm(uiFormAssetName) != null; }

        public UIForm GetUIForm(int serialId) { return GetAllLoadedUIForms().FirstOrDefault(f => f.SerialId == serialId); }
        public UIForm GetUIForm(string uiFormAssetName) { return GetAllLoadedUIForms().FirstOrDefault(f => f.UIFormAssetName == uiFormAssetName); }

        /// <summary>The open forms, the topmost first (deeper groups before shallower ones).</summary>
        public UIForm[] GetAllLoadedUIForms()
        {
            return m_Groups.OrderByDescending(g => g.Depth).SelectMany(g => g.Forms.Select(i => i.Form)).ToArray();
        }

        /// <summary>The open form on top of all (of the deepest group that has one), or null.</summary>
        public UIForm GetTopUIForm() { return GetAllLoadedUIForms().FirstOrDefault(); }

        private void Update()
        {
            foreach (UIGroup group in m_Groups.ToArray())
            {
                foreach (UIFormInfo info in group.Forms.ToArray())
                {
                    if (!group.Forms.Contains(info)) continue;
                    if (info.Paused) break;
                    info.Form.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        private UIGroup Group(string name) { return m_Groups.FirstOrDefault(g => g.Name == name); }

        /// <summary>The framework's UIGroup.Refresh: depths, then pause and cover from the top form down.</summary>
        private static void Refresh(UIGroup group)
        {
            bool pause = false;
            bool cover = false;
            int depth = group.Forms.Count;
            foreach (UIFormInfo info in group.Forms.ToArray())
            {
                if (!group.Forms.Contains(info)) continue;
                info.Form.OnDepthChanged(group.Depth, depth--);
                if (pause)
                {
                    if (!info.Covered)
                    {
                        info.Covered = true;
                        info.Form.OnCover();
                    }
                    if (!info.Paused)
                    {
                        info.Paused = true;
                        info.Form.OnPause();
                    }
                    continue;
                }
                if (info.Paused)
                {
                    info.Paused = false;
                    info.Form.OnResume();
                }
                if (info.Form.PauseCoveredUIForm) pause = true;
                if (cover)
                {
                    if (!info.Covered)
                    {
                        info.Covered = true;
                        info.Form.OnCover();
                    }
                }
                else
                {
                    if (info.Covered)
                    {
                        info.Covered = false;
                        info.Form.OnReveal();
                    }
                    cover = true;
                }
            }
        }

        private static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }
    }
}
