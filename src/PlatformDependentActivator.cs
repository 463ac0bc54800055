/*
 * On Awake, if the running platform is in the list, sets every listed object active or inactive
 * and every listed behaviour enabled or disabled, as the chosen state says, then fires onRun. It
 * stops at the first matching entry, so a platform listed twice acts only once. On any other
 * platform nothing changes and onRun does not fire.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class PlatformDependentActivator : MonoBehaviour {

    [SerializeField]
    private GameObject[] actOn;

    [SerializeField]
    private MonoBehaviour[] behaviours;

    [SerializeField]
    private RuntimePlatform[] platforms;

    [SerializeField]
    private UnityEvent onRun;

    private enum State { activate, deactivate }
    [SerializeField]
    private State state;

    private void Awake()
    {
        for (int i = 0; i < platforms.Length; i++)
        {
            if (platforms[i] == Application.platform)
            {
                for (int j = 0; j < actOn.Length; j++)
                {
                    // The same state both activates the objects and enables the behaviours.
                    actOn[j].SetActive(state == State.activate);
                }
                for(int j = 0; j < behaviours.Length; j++)
                {
                    behaviours[j].enabled = (state == State.activate);
                }
                onRun.Invoke();
                return;
            }
        }
    }
}
