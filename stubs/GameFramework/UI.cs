// Stands in for the framework's UI: IUIGroup and IUIGroupHelper (GameFramework.UI), and
// UIComponent, UIForm, UIFormLogic, UIGroupHelperBase and the UI form events
// (UnityGameFramework.Runtime). A group stacks its open forms, the latest on top; every form below
// another is covered, and a form opened with pauseCoveredUIForm pauses the forms below it (a paused
// form gets no OnUpdate). Closed forms are kept, inactive, and reused by the next open of the same
// asset without a second OnInit.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using GameFramework.UI;
using UnityEngine;

namespace GameFramework.UI
{
    public interface IUIGroupHelper
    {
        void SetDepth(int depth);
    }

    public interface IUIGroup
    {
        string Name { get; }
        int Depth { get; }
        IUIGroupHelper Helper { get; }
    }
}

namespace UnityGameFramework.Runtime
{
    public abstract class UIGroupHelperBase : MonoBehaviour, IUIGroupHelper
    {
        public abstract void SetDepth(int depth);
    }

    public sealed class DefaultUIGroupHelper : UIGroupHelperBase
    {
        /// <summary>
        /// Does nothing in this stub, while the framework's default helper sets its canvas to
        /// override sorting with an order taken from the depth.
        /// </summary>
        public override void SetDepth(int depth) { }
    }

    public abstract class UIFormLogic : MonoBehaviour
    {
        public UIForm UIForm { get; internal set; }

        protected internal virtual void OnInit(object userData) { }
        protected internal virtual void OnOpen(object userData) { gameObject.SetActive(true); }
        protected internal virtual void OnClose(object userData) { gameObject.SetActive(false); }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnCover() { }
        protected internal virtual void OnReveal() { }
        protected internal virtual void OnRefocus(object userData) { }
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }
        protected internal virtual void OnDepthChanged(int uiGroupDepth, int depthInUIGroup) { }
    }

    public sealed class UIForm : MonoBehaviour
    {
        internal UIGroup Group;
        internal bool Paused, Covered, PauseCoveredUIForm;
        internal int DepthInUIGroup;

        public int SerialId { get; internal set; }
        public string UIFormAssetName { get; internal set; }
        public IUIGroup UIGroup => Group;
        public UIFormLogic Logic { get; internal set; }
    }

    internal sealed class UIGroup : IUIGroup
    {
        internal readonly List<UIForm> Forms = new List<UIForm>();
        internal UIGroup(string name, int depth, UIGroupHelperBase helper) { Name = name; Depth = depth; HelperBase = helper; helper.SetDepth(depth); }

        public string Name { get; }
        public int Depth { get; }
        public IUIGroupHelper Helper => HelperBase;
        internal UIGroupHelperBase HelperBase { get; }

        internal void Refresh()
        {
            Forms.RemoveAll(f => f == null);
            bool pause = false, cover = false;
            for (int i = Forms.Count - 1; i >= 0; i--)
            {
                var form = Forms[i];
                if (cover && !form.Covered) { form.Covered = true; form.Logic.OnCover(); }
                if (pause && !form.Paused) { form.Paused = true; form.Logic.OnPause(); }
                if (!pause && form.Paused) { form.Paused = false; form.Logic.OnResume(); }
                if (!cover && form.Covered) { form.Covered = false; form.Logic.OnReveal(); }
                if (form.DepthInUIGroup != i) { form.DepthInUIGroup = i; form.Logic.OnDepthChanged(Depth, i); }
                cover = true;
                pause |= form.PauseCoveredUIForm;
            }
        }
    }

    public sealed class OpenUIFormSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(OpenUIFormSuccessEventArgs).GetHashCode();
        public override int Id => EventId;
        public UIForm UIForm { get; internal set; }
        public object UserData { get; internal set; }
        public override void Clear() { UIForm = null; UserData = null; }
    }

    public sealed class OpenUIFormFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(OpenUIFormFailureEventArgs).GetHashCode();
        public override int Id => EventId;
        public int SerialId { get; internal set; }
        public string UIFormAssetName { get; internal set; }
        public string UIGroupName { get; internal set; }
        public string ErrorMessage { get; internal set; }
        public object UserData { get; internal set; }
        /// <summary>
        /// SerialId is left as it was, while the framework's Clear also resets it to zero.
        /// </summary>
        public override void Clear() { UIFormAssetName = UIGroupName = ErrorMessage = null; UserData = null; }
    }

    public sealed class CloseUIFormCompleteEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(CloseUIFormCompleteEventArgs).GetHashCode();
        public override int Id => EventId;
        public int SerialId { get; internal set; }
        public string UIFormAssetName { get; internal set; }
        public IUIGroup UIGroup { get; internal set; }
        public object UserData { get; internal set; }
        /// <summary>
        /// SerialId is left as it was, while the framework's Clear also resets it to zero.
        /// </summary>
        public override void Clear() { UIFormAssetName = null; UIGroup = null; UserData = null; }
    }

    public sealed class UIComponent : GameFrameworkComponent
    {
        /// <summary>Group names; a group's depth is its index. Groups are made in Start and on use.</summary>
        public string[] UIGroupNames = new string[0];
        /// <summary>Type name of the UIGroupHelperBase put on each group's object; empty = DefaultUIGroupHelper.</summary>
        public string UIGroupHelperTypeName;

        readonly List<UIGroup> m_Groups = new List<UIGroup>();
        readonly Dictionary<int, string> m_Loading = new Dictionary<int, string>();
        readonly HashSet<int> m_ReleaseOnLoad = new HashSet<int>();
        readonly List<UIForm> m_Recycled = new List<UIForm>();
        int m_Serial;

        public IUIGroup GetUIGroup(string uiGroupName) { EnsureGroups(); return m_Groups.Find(g => g.Name == uiGroupName); }

        private void Start() => EnsureGroups();

        void EnsureGroups()
        {
            for (int i = 0; i < UIGroupNames.Length; i++)
            {
                if (m_Groups.Exists(g => g.Name == UIGroupNames[i])) continue;
                var type = string.IsNullOrEmpty(UIGroupHelperTypeName) ? typeof(DefaultUIGroupHelper) : TypeFinder.Find(UIGroupHelperTypeName);
                if (type == null) throw new GameFrameworkException("UI group helper type '" + UIGroupHelperTypeName + "' is not found.");
                var go = new GameObject("UI Group - " + UIGroupNames[i], typeof(RectTransform));
                go.transform.SetParent(transform, false);
                m_Groups.Add(new UIGroup(UIGroupNames[i], i, (UIGroupHelperBase)go.AddComponent(type)));
            }
        }

        IEnumerable<UIForm> OpenForms => m_Groups.SelectMany(g => g.Forms).Where(f => f != null);

        public UIForm GetUIForm(int serialId) => OpenForms.FirstOrDefault(f => f.SerialId == serialId);
        public UIForm GetUIForm(string uiFormAssetName) => OpenForms.FirstOrDefault(f => f.UIFormAssetName == uiFormAssetName);

        public int OpenUIForm(string uiFormAssetName, string uiGroupName, object userData) => OpenUIForm(uiFormAssetName, uiGroupName, false, userData);

        /// <summary>Returns the serial id; the form opens once its prefab has loaded (a later frame),
        /// or at once when a closed instance of the asset is kept.</summary>
        public int OpenUIForm(string uiFormAssetName, string uiGroupName, bool pauseCoveredUIForm, object userData)
        {
            var group = (UIGroup)GetUIGroup(uiGroupName) ?? throw new GameFrameworkException("UI group '" + uiGroupName + "' does not exist.");
            int serialId = ++m_Serial;
            m_Recycled.RemoveAll(f => f == null);
            var kept = m_Recycled.Find(f => f.UIFormAssetName == uiFormAssetName);
            if (kept != null)
            {
                m_Recycled.Remove(kept);
                Open(kept, serialId, group, pauseCoveredUIForm, userData);
                return serialId;
            }
            m_Loading.Add(serialId, uiFormAssetName);
            GameEntry.GetComponent<ResourceComponent>().LoadAsset(uiFormAssetName, typeof(GameObject), new LoadAssetCallbacks(
                (name, asset, duration, data) =>
                {
                    m_Loading.Remove(serialId);
                    if (m_ReleaseOnLoad.Remove(serialId)) return;
                    var go = Instantiate((GameObject)asset, group.HelperBase.transform);
                    var form = go.GetOrAddComponent<UIForm>();
                    form.UIFormAssetName = uiFormAssetName;
                    form.Logic = go.GetComponent<UIFormLogic>();
                    if (form.Logic == null)
                    {
                        Destroy(go);
                        Fail(serialId, uiFormAssetName, uiGroupName, "UI form '" + name + "' has no UIFormLogic.", data);
                        return;
                    }
                    form.Logic.UIForm = form;
                    form.Logic.OnInit(data);
                    Open(form, serialId, group, pauseCoveredUIForm, data);
                },
                (name, status, error, data) =>
                {
                    m_Loading.Remove(serialId);
                    if (!m_ReleaseOnLoad.Remove(serialId)) Fail(serialId, uiFormAssetName, uiGroupName, error, data);
                }), userData);
            return serialId;
        }

        void Open(UIForm form, int serialId, UIGroup group, bool pauseCoveredUIForm, object userData)
        {
            form.SerialId = serialId;
            form.Group = group;
            form.PauseCoveredUIForm = pauseCoveredUIForm;
            form.Paused = form.Covered = false;
            form.DepthInUIGroup = -1;
            if (form.transform.parent != group.HelperBase.transform) form.transform.SetParent(group.HelperBase.transform, false);
            group.Forms.Add(form);
            form.Logic.OnOpen(userData);
            group.Refresh();
            GameEntry.GetComponent<EventComponent>().Fire(this, new OpenUIFormSuccessEventArgs { UIForm = form, UserData = userData });
        }

        void Fail(int serialId, string assetName, string groupName, string error, object userData)
        {
            Log.Error("Open UI form '{0}' failure: {1}", assetName, error);
            GameEntry.GetComponent<EventComponent>().Fire(this, new OpenUIFormFailureEventArgs
                { SerialId = serialId, UIFormAssetName = assetName, UIGroupName = groupName, ErrorMessage = error, UserData = userData });
        }

        /// <summary>A form still loading is dropped when its load ends.</summary>
        public void CloseUIForm(int serialId, object userData = null)
        {
            if (m_Loading.ContainsKey(serialId)) { m_ReleaseOnLoad.Add(serialId); return; }
            CloseUIForm(GetUIForm(serialId) ?? throw new GameFrameworkException("UI form '" + serialId + "' is not open."), userData);
        }

        public void CloseUIForm(UIForm uiForm, object userData = null)
        {
            if (uiForm == null) throw new GameFrameworkException("UI form is invalid.");
            var group = uiForm.Group;
            if (group == null || !group.Forms.Remove(uiForm)) throw new GameFrameworkException("UI form '" + uiForm.UIFormAssetName + "' is not open.");
            uiForm.Logic.OnClose(userData);
            group.Refresh();
            m_Recycled.Add(uiForm);
            GameEntry.GetComponent<EventComponent>().Fire(this, new CloseUIFormCompleteEventArgs
                { SerialId = uiForm.SerialId, UIFormAssetName = uiForm.UIFormAssetName, UIGroup = group, UserData = userData });
        }

        private void Update()
        {
            foreach (var group in m_Groups)
                foreach (var form in group.Forms.ToArray())
                    if (form != null && !form.Paused && group.Forms.Contains(form)) form.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
