// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock (interactable, colour tint of the target graphic, selection).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ColorBlock also holds a pressed colour and a fade duration. This one has neither, so
    /// every tint change is instant.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                var c = new ColorBlock();
                c.m_NormalColor = Color.white;
                c.m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                c.m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                c.m_ColorMultiplier = 1f;
                return c;
            }
        }
    }

    /// <summary>
    /// Unlike Unity's Selectable, only pointer-down is handled, with no pointer enter, exit or up,
    /// select, deselect or move. As a result, the highlighted colour is never used.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Only ColorTint is here; Unity also offers None, SpriteSwap and Animation.
        /// </summary>
        public enum Transition
        {
            ColorTint
        }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; DoStateTransition(); }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; DoStateTransition(); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                DoStateTransition();
            }
        }

        // As Unity: a CanvasGroup above with interactable off makes this not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                        return false;
                    if (group.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition();
        }

        // Colour tint only, at once: the target graphic's tint is the normal or the disabled colour.
        private void DoStateTransition()
        {
            if (m_Transition != Transition.ColorTint || m_TargetGraphic == null)
                return;
            Color tint = IsInteractable() ? m_Colors.normalColor : m_Colors.disabledColor;
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, 0f, true, true);
        }

        // A press selects the object, as in Unity.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }
}
