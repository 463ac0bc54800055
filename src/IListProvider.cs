/// <summary>
/// Synchronously lists recordings and tags under a path and key, and resolves one recording's URL.
/// </summary>
public interface IListProvider
{
    string[] GetRecordings(string path, string key, QueryFilter[] filters, bool recursive);
    string[] GetTags(string path, string key, bool recursive);
    string GetRecordingUrl(string path, string key, string name, QueryFilter[] filters);
}
