/// <summary>
/// Registers a share target under an event name and sends share requests by name.
/// </summary>
public interface IEventSubscriber
{
    void RegisterHandler(string eventName, ShareTarget target);
    void SendShare(string eventName, ShareRequest request);
}
