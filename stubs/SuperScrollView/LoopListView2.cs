// Stands in for the SuperScrollView plug-in's LoopListView2 and LoopListViewItem2: a vertical list
// that builds every row through the callback it is initialised with, from the child item templates
// named by NewListViewItem, reusing hidden rows in the order they were hidden, and lays them out top to bottom.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListViewInitParam { }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public int ItemIndex { get; set; } = -1;
        public LoopListView2 ParentListView { get; set; }
        internal string prefabName;
    }

    public class LoopListView2 : MonoBehaviour
    {
        Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
        readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        readonly Dictionary<string, Queue<LoopListViewItem2>> pool = new Dictionary<string, Queue<LoopListViewItem2>>();
        readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        int count, building = -1;

        public ScrollRect ScrollRect => GetComponent<ScrollRect>();

        Transform Content => ScrollRect != null && ScrollRect.content != null ? ScrollRect.content : transform;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            this.onGetItemByIndex = onGetItemByIndex;
            count = itemTotalCount;
            RefreshAllShownItem();
        }

        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            count = itemCount;
            RefreshAllShownItem();
            if (resetPos) MovePanelToItemIndex(0, 0);
        }

        public void RefreshAllShownItem()
        {
            foreach (var item in shown)
            {
                if (!item) continue;
                item.gameObject.SetActive(false);
                if (!pool.TryGetValue(item.prefabName, out var queue)) pool[item.prefabName] = queue = new Queue<LoopListViewItem2>();
                queue.Enqueue(item);
            }
            shown.Clear();
            // Every row is built at once, with one callback for each index, while SuperScrollView
            // creates only the rows that fall inside the viewport. A negative count builds nothing
            // here, while SuperScrollView treats a negative count as an endless list.
            for (int i = 0; i < count && onGetItemByIndex != null; i++)
            {
                building = i;
                var item = onGetItemByIndex(this, i);
                if (item != null) { item.ItemIndex = i; shown.Add(item); }
            }
            building = -1;
            Layout();
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            LoopListViewItem2 item = null;
            if (pool.TryGetValue(itemPrefabName, out var queue))
                while (queue.Count > 0 && !item) item = queue.Dequeue();
            if (!item)
            {
                var go = Instantiate(Template(itemPrefabName), Content);
                item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
                item.prefabName = itemPrefabName;
                item.ParentListView = this;
            }
            item.ItemIndex = building;
            item.transform.SetAsLastSibling();
            item.gameObject.SetActive(true);
            return item;
        }

        public void OnItemSizeChanged(int itemIndex) { Layout(); }

        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            float y = offset;
            foreach (var item in shown)
                if (item && item.ItemIndex < itemIndex) y += Height(item);
            var pos = Content.localPosition;
            Content.localPosition = new Vector3(pos.x, y, pos.z);
        }

        GameObject Template(string name)
        {
            if (templates.TryGetValue(name, out var t) && t) return t;
            // Templates are found by object name among the view's own children, while
            // SuperScrollView takes them from the item prefab list set on the component.
            foreach (var tr in GetComponentsInChildren<Transform>(true))
            {
                if (tr.name != name) continue;
                tr.gameObject.SetActive(false);
                return templates[name] = tr.gameObject;
            }
            throw new InvalidOperationException("LoopListView2 " + this.name + " has no item template named " + name);
        }

        static float Height(LoopListViewItem2 item) => item.transform is RectTransform r ? r.rect.height : 0;

        void Layout()
        {
            float y = 0;
            foreach (var item in shown)
            {
                if (!item) continue;
                var pos = item.transform.localPosition;
                item.transform.localPosition = new Vector3(pos.x, -y, pos.z);
                y += Height(item);
            }
            if (Content is RectTransform content) content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y);
        }
    }
}
