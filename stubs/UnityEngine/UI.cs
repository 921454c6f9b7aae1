// Stands in for the engine's UnityEngine.UI: values and events of the UI controls, no drawing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        static Material defaultMaterial;
        [SerializeField] Material m_Material;
        public Material material { get => m_Material ?? (defaultMaterial ??= new Material(Shader.Find("UI/Default"))); set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        [field: SerializeField] public Font font { get; set; }
        // No layout engine: a fixed advance of 20 units per character.
        public float preferredWidth => m_Text.Length * 20f;
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        [field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => m_Value;
            set
            {
                // The range is fixed at 0 to 1 in this stub; Unity's Slider clamps to its minValue
                // and maxValue.
                var v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        [System.Serializable] public class SliderEvent : UnityEvent<float> { }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        [field: SerializeField] public List<OptionData> options { get; set; } = new List<OptionData>();
        [field: SerializeField] public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => m_Value;
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<string> items) { foreach (var s in items) options.Add(new OptionData(s)); }
        [System.Serializable] public class DropdownEvent : UnityEvent<int> { }
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
    }

    public class GraphicRaycaster : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public RectTransform content { get; set; }
        [field: SerializeField] public float elasticity { get; set; } = 0.1f;
        [field: SerializeField] public bool horizontal { get; set; } = true;
        [field: SerializeField] public bool vertical { get; set; } = true;
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // This stub always returns true and keeps the rectangle's z, while Unity casts a ray
            // from the camera onto the rectangle's plane and returns false when the ray misses it.
            worldPoint = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z))
                : new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            worldPoint.z = rect.position.z;
            return true;
        }
    }
}
