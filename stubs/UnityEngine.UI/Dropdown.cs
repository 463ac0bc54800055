// Stand-in for Unity's UnityEngine.UI.Dropdown: options, the chosen value (a pick fires onValueChanged) and the caption that shows it; no drop-down list is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Dropdown, it has no click, submit or cancel handling and no captionImage, so
    /// a pick happens only by setting value in code.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }

            public OptionData() { }

            public OptionData(string text)
            {
                this.text = text;
            }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                    return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        // Found by UiSetterHelper through reflection, after it writes m_Value.
        void Refresh()
        {
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = new OptionData();
            if (m_Value >= 0 && m_Value < options.Count)
                data = options[m_Value];

            if (m_CaptionText)
                m_CaptionText.text = data.text ?? "";
        }

        /// <summary>
        /// Only the OptionData overload is here; Unity also takes lists of strings or of sprites.
        /// </summary>
        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
