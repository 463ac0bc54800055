using System;
using UnityEngine;

/// <summary>
/// For when the application makes server calls to get tokens
/// </summary>
public class OAuthToken
{
    // access token for usage of headers and params
    public string AccessToken;
    // scope to allow permissions 
    public string Scope;
    /// <summary>
    /// Only this class can set the value, which is local clock time.
    /// </summary>
    public DateTime time { get; private set; }

    public OAuthToken()
    {
        // Stamped at construction, so it records when the object was created.
        time = System.DateTime.Now;
    }

    public override string ToString()
    {
        return string.Format("access_token: '{0}'\nscope: '{1}'\ntime: {2}",
            AccessToken,
            Scope,
            time);
    }
}
