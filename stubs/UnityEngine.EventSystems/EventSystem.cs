// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system and its selected object (the host sends the input).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity, no guard stops a select or deselect handler from calling SetSelectedGameObject
    /// again while it runs; Unity logs an error and ignores such a call.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        [SerializeField] private int m_DragThreshold = 10;

        private GameObject m_CurrentSelected;

        public static EventSystem current { get; set; }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public BaseInputModule currentInputModule
        {
            get { return GetComponent<BaseInputModule>(); }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == m_CurrentSelected)
                return;

            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
            base.OnDisable();
        }
    }
}
