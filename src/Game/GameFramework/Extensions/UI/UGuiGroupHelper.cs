/*
 * Gives each UI group a sorting canvas whose order is 1000 times the group depth, so every form of
 * a higher group draws above a lower group. Awake creates the canvas and raycaster so SetDepth can
 * run before Start. Start reapplies the stored depth and stretches the group to fill its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.UI;
using UnityGameFramework.Runtime;

namespace Game.GameFramework.Extensions.UI
{
    /// <summary>
    /// 实现 UGUI 界面组辅助器。
    /// </summary>
    public class UGuiGroupHelper : UIGroupHelperBase
    {
        public const int DepthFactor = 1000;

        private int m_Depth = 0;
        private Canvas m_CachedCanvas = null;

        /// <summary>
        /// 设置界面组深度。
        /// </summary>
        /// <param name="depth">界面组深度。</param>
        public override void SetDepth(int depth)
        {
            // m_Depth is stored so Start can reapply it if SetDepth ran first. Example: depth 2
            // gives sorting order 2000.
            m_Depth = depth;
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * depth;
        }

        private void Awake()
        {
            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            gameObject.GetOrAddComponent<GraphicRaycaster>();
        }

        private void Start()
        {
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * m_Depth;
            RectTransform transform = GetComponent<RectTransform>();
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;
        }
    }
}
