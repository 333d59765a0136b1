// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.Assertions): UI components as plain state (no layout or drawing), UnityEvent and the click handler.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Assertions
{
    // The scripts only import this namespace.
    public static class Assert { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour { }

    public class Image : Graphic
    {
        float m_FillAmount = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Unlike Unity's Button, this class implements no pointer click handler, so onClick runs only
    /// when some code calls Invoke on it.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain property here: setting it notifies no ToggleGroup and raises no event, unlike
        /// Unity's Toggle.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    // Setting value clamps it to the options and shows the chosen option in captionText.
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        int m_Value;
        public Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();

        public int value
        {
            get => m_Value;
            set
            {
                if (options.Count > 0) value = Math.Clamp(value, 0, options.Count - 1);
                m_Value = value;
                if (captionText is not null && value < options.Count) captionText.text = options[value].text;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ToggleGroup : MonoBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class VerticalLayoutGroup : MonoBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : MonoBehaviour { }
}
