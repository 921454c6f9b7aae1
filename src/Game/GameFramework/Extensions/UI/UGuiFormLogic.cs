/*
 * Base class for the UGUI forms. At init it gives each form its own sorting canvas and a
 * raycaster, stretches the form to fill its parent, caches every child transform for lookup by
 * name, and adds UGuiController. When the framework changes a form's depth, all canvases under it
 * shift so the root sorts at group depth times 1000, plus in-group depth times 100, plus its
 * original order. Helpers play, restart or rewind every DOTweenAnimation under the form.
 * OnClosePreviewUI is a hook that subclasses pass as an open-success callback to close themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace Game.GameFramework.Extensions.UI
{
    /// <summary>
    /// 实现 UGUI 界面。
    /// </summary>
    public class UGuiFormLogic : UIFormLogic
    {
        /// <summary>
        /// Spacing between forms within one group. UGuiGroupHelper.DepthFactor, 1000, spaces the
        /// groups, so an in-group depth of 10 reaches the next group's base order.
        /// </summary>
        public const int DepthFactor = 100;

        private Canvas m_CachedCanvas = null;
        private CanvasGroup m_CanvasGroup = null;
        /// <summary>
        /// Filled once in OnInit with every transform under the form, inactive ones included.
        /// GetChildComponent searches only this snapshot.
        /// </summary>
        private Transform[] m_Transforms = null;






        /// <summary>
        /// The sorting order the canvas had at init, kept as an offset that is added on every depth
        /// change.
        /// </summary>
        public int OriginalDepth
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads the root canvas, so it is only valid after OnInit has set m_CachedCanvas.
        /// </summary>
        public int Depth
        {
            get
            {
                return m_CachedCanvas.sortingOrder;
            }
        }

        /// <summary>
        /// Closes through the UI component, using the serial id of the UIForm on the same object,
        /// rather than through GameUIManager.
        /// </summary>
        public void Close()
        {
            BralaVik.GameEntry.UI.CloseUIForm(gameObject.GetComponent<UnityGameFramework.Runtime.UIForm>().SerialId);
        }

        /// <summary>
        /// 设置主字体。
        /// </summary>
        /// <param name="mainFont">要设置的主字体。</param>
        public static void SetMainFont(Font mainFont)
        {
            // A null font logs an error and leaves s_MainFont unchanged.
            if (mainFont == null)
            {
                global::GameFramework.Log.Error("Main font is invalid.");
                return;
            }

            s_MainFont = mainFont;
            // A temporary object with a Text using the font is created and destroyed at once.
            GameObject go = new GameObject();
            go.AddComponent<Text>().font = mainFont;
            Destroy(go);
        }

        /// <summary>
        /// 界面初始化。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected internal override void OnInit(object userData)
        {
            base.OnInit(userData);

            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            // overrideSorting lets this canvas keep its own sortingOrder instead of the parent's,
            // which OnDepthChanged relies on.
            m_CachedCanvas.overrideSorting = true;
            OriginalDepth = m_CachedCanvas.sortingOrder;

            gameObject.GetOrAddComponent<GraphicRaycaster>();
            // Anchors from 0 to 1, with zero position and size delta, make the form fill its
            // parent rect.
            RectTransform transform = GetComponent<RectTransform>();
            transform.anchoredPosition = Vector2.zero;
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;
            m_Transforms = transform.GetComponentsInChildren<Transform>(true);

            //添加公共Controller
            gameObject.GetOrAddComponent<UGuiController>();
        }

        /// <summary>
        /// 预览界面释放资源
        /// </summary>
        internal protected void UnloadPreviewUIForm()
        {
            // Only resets the game speed through GameEntry.Base.
            BralaVik.GameEntry.Base.ResetNormalGameSpeed();
        }

        /// <summary>
        /// 界面打开。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
        }

        /// <summary>
        /// 界面关闭。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
        }

        /// <summary>
        /// 界面暂停。
        /// </summary>
        protected internal override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// 界面暂停恢复。
        /// </summary>
        protected internal override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// 界面遮挡。
        /// </summary>
        protected internal override void OnCover()
        {
            base.OnCover();
        }

        /// <summary>
        /// 界面遮挡恢复。
        /// </summary>
        protected internal override void OnReveal()
        {
            base.OnReveal();
        }

        /// <summary>
        /// 界面激活。
        /// </summary>
        /// <param name="userData">用户自定义数据。</param>
        protected internal override void OnRefocus(object userData)
        {
            base.OnRefocus(userData);
        }

        /// <summary>
        /// 界面轮询。
        /// </summary>
        /// <param name="elapseSeconds">逻辑流逝时间，以秒为单位。</param>
        /// <param name="realElapseSeconds">真实流逝时间，以秒为单位。</param>
        protected internal override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        /// <summary>
        /// 界面深度改变。
        /// </summary>
        /// <param name="uiGroupDepth">界面组深度。</param>
        /// <param name="depthInUIGroup">界面在界面组中的深度。</param>
        protected internal override void OnDepthChanged(int uiGroupDepth, int depthInUIGroup)
        {
            int oldDepth = Depth;
            base.OnDepthChanged(uiGroupDepth, depthInUIGroup);
            // Example: group depth 2, in-group depth 3, OriginalDepth 0 and a root currently at
            // 500 give 2000 + 300 - 500 + 0 = 1800, so the root moves to 2300.
            int deltaDepth = UGuiGroupHelper.DepthFactor * uiGroupDepth + DepthFactor * depthInUIGroup - oldDepth + OriginalDepth;
            // Includes the root canvas and inactive children. Nested canvases get the same delta,
            // so their offsets from the root are kept.
            Canvas[] canvases = GetComponentsInChildren<Canvas>(true);
            for (int i = 0; i < canvases.Length; i++)
            {
                canvases[i].sortingOrder += deltaDepth;
            }
        }

        /// <summary>
        /// Empty hook. Subclasses override it and pass it as an OpenUISuccessCallback to close
        /// themselves once the next form has opened.
        /// </summary>
        protected internal virtual void OnClosePreviewUI(object data)
        {
        }

        /// <summary>
        /// Returns T from the first cached transform with that exact name. It returns default, null
        /// for reference types, if no name matches or the match lacks T. Callers that dereference
        /// the result need the child to exist.
        /// </summary>
        public T GetChildComponent<T>(string name)
        {
            for (int i = 0; i < m_Transforms.Length; i++)
            {
                if (name == m_Transforms[i].name)
                {
                    return m_Transforms[i].GetComponent<T>();
                }
            }
            return default(T);
        }

        /// <summary>
        /// Plays the tween with this id on every DOTweenAnimation under the form, inactive ones
        /// included.
        /// </summary>
        protected void DoPlay(string id)
        {
            var components = GetComponentsInChildren<DG.Tweening.DOTweenAnimation>(true);
            for (int i = 0; i < components.Length; i++)
            {
                components[i].DOPlayById(id);
            }
        }



        protected void DoRestartById(string id)
        {
            var components = GetComponentsInChildren<DG.Tweening.DOTweenAnimation>(true);
            for (int i = 0; i < components.Length; i++)
            {
                components[i].DORestartById(id);
            }
        }

        /// <summary>
        /// Rewinds all tweens. Subclasses call it in OnClose so the next open starts from the first
        /// frame.
        /// </summary>
        protected void RewindAnimation()
        {
            var components = GetComponentsInChildren<DG.Tweening.DOTweenAnimation>(true);
            for (int i = 0; i < components.Length; i++)
            {
                components[i].DORewind();
            }
        }





        private static Font s_MainFont = null;
    }
}
