// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (the base of the UI components; the loop calls its messages).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
