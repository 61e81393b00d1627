// Stand-in for UnityGameFramework's UI form types: UIForm (the component on a form instance that the UIComponent
// drives), UIFormLogic (the game's form base: OnInit once per instance, OnOpen/OnClose, OnPause/OnResume hide and
// show it, OnCover/OnReveal, OnUpdate) and UIGroupHelperBase. As in the framework, an exception thrown by a form's
// logic is logged as an error and the game goes on.
using System;
using GameFramework.UI;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class UIForm : MonoBehaviour
    {
        [NonSerialized] private UIFormLogic m_Logic;

        public int SerialId { get; private set; }
        public string UIFormAssetName { get; private set; }
        public IUIGroup UIGroup { get; internal set; }
        public int DepthInUIGroup { get; private set; }
        public bool PauseCoveredUIForm { get; private set; }
        public UIFormLogic Logic { get { return m_Logic; } }

        internal void OnInit(int serialId, string assetName, IUIGroup group, bool pauseCoveredUIForm, bool isNewInstance, object userData)
        {
            SerialId = serialId;
            UIFormAssetName = assetName;
            UIGroup = group;
            DepthInUIGroup = 0;
            PauseCoveredUIForm = pauseCoveredUIForm;
            if (!isNewInstance) return;
            m_Logic = GetComponent<UIFormLogic>();
            if (m_Logic == null)
            {
                Log.Error("UI form '{0}' can not get UI form logic.", assetName);
                return;
            }
            Call("OnInit", () => m_Logic.OnInit(userData));
        }

        internal void OnRecycle() { Call("OnRecycle", () => m_Logic.OnRecycle()); SerialId = 0; DepthInUIGroup = 0; }
        internal void OnOpen(object userData) { Call("OnOpen", () => m_Logic.OnOpen(userData)); }
        internal void OnClose(object userData) { Call("OnClose", () => m_Logic.OnClose(userData)); }
        internal void OnPause() { Call("OnPause", () => m_Logic.OnPause()); }
        internal void OnResume() { Call("OnResume", () => m_Logic.OnResume()); }
        internal void OnCover() { Call("OnCover", () => m_Logic.OnCover()); }
        internal void OnReveal() { Call("OnReveal", () => m_Logic.OnReveal()); }
        internal void OnUpdate(float elapseSeconds, float realElapseSeconds) { Call("OnUpdate", () => m_Logic.OnUpdate(elapseSeconds, realElapseSeconds)); }

        internal void OnDepthChanged(int uiGroupDepth, int depthInUIGroup)
        {
            DepthInUIGroup = depthInUIGroup;
            Call("OnDepthChanged", () => m_Logic.OnDepthChanged(uiGroupDepth, depthInUIGroup));
        }

        private void Call(string what, Action action)
        {
            if (m_Logic == null) return;
            try { action(); }
            catch (Exception exception)
            {
                Log.Error("UI form '[{0}]{1}' {2} with exception '{3}'.", SerialId, UIFormAssetName, what, exception);
            }
        }
    }

    public abstract class UIFormLogic : MonoBehaviour
    {
        [NonSerialized] private bool m_Available;
        [NonSerialized] private bool m_Visible;
        [NonSerialized] private UIForm m_UIForm;
        [NonSerialized] private Transform m_CachedTransform;

        public UIForm UIForm { get { return m_UIForm; } }
        public string Name { get { return gameObject.name; } set { gameObject.name = value; } }
        public bool Available { get { return m_Available; } }
        public Transform CachedTransform { get { return m_CachedTransform; } }

        /// <summary>Whether the form shows; setting it activates or deactivates the form's object.</summary>
        public bool Visible
        {
            get { return m_Available && m_Visible; }
            set
            {
                // When the form is not available, this stub ignores the change silently; the
                // framework's UIFormLogic logs a warning before returning.
                if (!m_Available || m_Visible == value) return;
                m_Visible = value;
                InternalSetVisible(value);
            }
        }

        protected virtual void InternalSetVisible(bool visible) { gameObject.SetActive(visible); }

        protected internal virtual void OnInit(object userData)
        {
            if (m_CachedTransform == null) m_CachedTransform = transform;
            m_UIForm = GetComponent<UIForm>();
        }

        protected internal virtual void OnRecycle() { }

        protected internal virtual void OnOpen(object userData)
        {
            m_Available = true;
            Visible = true;
        }

        /// <summary>
        /// Closing here only hides the form and marks it unavailable, whereas the framework's
        /// UIFormLogic also restores the object layer it recorded in OnInit.
        /// </summary>
        protected internal virtual void OnClose(object userData)
        {
            Visible = false;
            m_Available = false;
        }

        protected internal virtual void OnPause() { Visible = false; }
        protected internal virtual void OnResume() { Visible = true; }
        protected internal virtual void OnCover() { }
        protected internal virtual void OnReveal() { }
        /// <summary>
        /// Nothing in this stub's UIForm calls OnRefocus, whereas the framework's UIForm forwards a
        /// refocus to its logic.
        /// </summary>
        protected internal virtual void OnRefocus(object userData) { }
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }
        protected internal virtual void OnDepthChanged(int uiGroupDepth, int depthInUIGroup) { }
    }

    /// <summary>The component on a UI group's object that the group tells its depth.</summary>
    public abstract class UIGroupHelperBase : MonoBehaviour
    {
        public abstract void SetDepth(int depth);
    }
}
