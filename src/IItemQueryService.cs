/*
 * Queries items by path, key and filter, delivering results through onComplete callbacks instead
 * of return values.
 */
using System;

public interface IItemQueryService
{
    void GetItems(string path, string key, string filter, string[] fields, bool recursive, Action<string[]> onComplete);
    void GetItem(string path, string key, string filter, string[] fields, Action<string> onComplete);
}
