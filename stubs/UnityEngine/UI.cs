// A stand-in of Unity for running the scripts, not Unity: UnityEvent, event system interfaces, uGUI and TextMeshPro components.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// Listeners added by the host stand for the ones set in the inspector, so Instantiate copies them.
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        internal UnityEventBase CloneWithListeners()
        {
            var c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            c.listeners.AddRange(listeners);
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    /// <summary>
    /// Empty here and built with no arguments; Unity's PointerEventData takes an EventSystem in its
    /// constructor and carries pointer data such as position and button.
    /// </summary>
    public class PointerEventData { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        [SerializeField] Camera m_worldCamera;
        public Camera worldCamera { get => m_worldCamera; set => m_worldCamera = value; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        /// Clamped to 0..1.
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Empty here, derived straight from MonoBehaviour, with no onClick event; uGUI's Button
    /// derives from Selectable and raises onClick when clicked.
    /// </summary>
    public class Button : MonoBehaviour { }
}

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }
    public class TextMeshProUGUI : TMP_Text { }

    [Serializable]
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        [SerializeField] bool m_ReadOnly;

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// Kept within the options (-1 allowed with a placeholder); a change raises onValueChanged.
        public int value { get => m_Value; set => SetValue(value); }
        void SetValue(int input)
        {
            if (m_Options.Count == 0) return;
            input = Mathf.Clamp(input, m_Placeholder != null ? -1 : 0, m_Options.Count - 1);
            if (input == m_Value) return;
            m_Value = input;
            m_OnValueChanged.Invoke(m_Value);
        }
        public void ClearOptions() { m_Options.Clear(); m_Value = m_Placeholder != null ? -1 : 0; }
        public void AddOptions(List<string> texts) { foreach (var t in texts) m_Options.Add(new OptionData(t)); }
    }
}
