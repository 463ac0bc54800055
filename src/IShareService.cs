/*
 * Starts a share with a message, reporting success through a bool callback.
 */
using UnityEngine.Events;

public interface IShareService
{
    void Share(ShareRequest request, string message, UnityAction<bool> onComplete);
    void Cancel();
}
