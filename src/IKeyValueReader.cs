/// <summary>
/// Reads a keyed store: whether a key exists, its entry count and its name.
/// </summary>
public interface IKeyValueReader
{
    bool HasKey(string key);
    int GetCount();
    string GetName();
}
