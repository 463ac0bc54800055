// Stand-in for Unity's UnityEngine.EventSystems input modules and BaseInput: the input that event data reports (the host drives the events itself).
namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition
        {
            get { return Input.mousePosition; }
        }
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseInput m_DefaultInput;

        public BaseInput inputOverride { get; set; }

        public BaseInput input
        {
            get
            {
                if (inputOverride != null)
                    return inputOverride;

                if (m_DefaultInput == null)
                {
                    // Subclasses of BaseInput count here; Unity takes only a component of exactly
                    // that type.
                    m_DefaultInput = GetComponent<BaseInput>();
                    if (m_DefaultInput == null)
                        m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }
                return m_DefaultInput;
            }
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }
}
