/// <summary>
/// Declares enable, per-frame update and initialization hooks for an implementer.
/// </summary>
public interface IBehaviourLifecycle
{
    void OnEnable();
    void Update();
    void Initialize();
}
