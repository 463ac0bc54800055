/*
 * Tries out the Twitch kraken API from a MonoBehaviour. On Start it requests the top ten trending
 * clips for one game and logs each, and StartTokenRequest requests an OAuth token and logs whether
 * it carries an access token. Each request runs as a coroutine over Unity's WWW class, yields
 * until the response arrives, then branches on its error string. Parsing uses Newtonsoft for clips
 * and JsonUtility for the token.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TwitchAPI
{
    public class TwitchTesting : MonoBehaviour
    {
        private const string Client_ID = "YOUR_CLIENT_ID";
        private const string Secret_ID = "YOUR_CLIENT_SECRET";
        private const string Redirect_URI = "http://www.clinic-portal.example/videohop";

        private const string Token_Type = "";
        private const string Token = "";

        private void Start()
        {
            // Start runs once before the component's first frame, so the clip request is sent
            // without any caller.
            StartCoroutine(Request_Top10VideoHopClips());
        }

        public void StartTokenRequest()
        {
            // ReadOAuth gets the parsed token, or an empty one when the request failed.
            StartCoroutine(Request_VideoHopStreamersStart(ReadOAuth));
        }

        IEnumerator Request_Top10VideoHopClips()
        {
            string url = "https://api.twitch.tv/kraken/clips/top?limit=10&game=Overwatch&trending=true";
            var headers = new Dictionary<string, string>();
            headers.Add("Client-ID", Client_ID);
            // The API version is chosen through this Accept media type, sent along with Client-ID.
            headers.Add("Accept", "application/vnd.twitchtv.v4+json");

            // Null post data with headers makes WWW send a GET.
            WWW req = new WWW(url, null, headers);
            // Yielding the WWW suspends the coroutine until the download finishes.
            yield return req;

            // The error string is null or empty on success, so only a failed request logs it.
            if (!string.IsNullOrEmpty(req.error))
            {
                Debug.LogError(req.error);
            }
            else
            {
                Debug.LogWarning(req.text);

                // Newtonsoft maps JSON keys through the JsonProperty attributes, e.g. created_at
                // onto Clip.CreatedAt.
                ClipsResponse data = JsonConvert.DeserializeObject<ClipsResponse>(req.text);

                for (int i = 0; i < data.Clips.Length; i++)
                {
                    // Debug.Log prints Clip.ToString, which nests the broadcaster's
                    // ChannelInfo.ToString.
                    Debug.Log(data.Clips[i]);
                }
            }
        }

        IEnumerator Request_VideoHopStreamersStart(UnityAction<OAuthToken> onComplete)
        {
            string url = "https://api.twitch.tv/kraken/oauth2/token";
            // Built from a URL alone, WWW sends a GET with no body or extra headers.
            WWW req = new WWW(url);
            yield return req;

            if (!string.IsNullOrEmpty(req.error))
            {
                Debug.LogErrorFormat("request error: " + req.error);
                // The callback still runs on error, with a fresh token whose AccessToken is null,
                // so ReadOAuth takes its failure branch.
                onComplete(new OAuthToken());
            }
            else
            {
                // JsonUtility fills only public fields whose names match the JSON keys exactly.
                onComplete(JsonUtility.FromJson<OAuthToken>(req.text));
            }
        }

        IEnumerator Request_UsersAccessToken()
        {
            string scopes = "";

            string request = "https://api.twitch.tv/kraken/oauth2/authorize" +
                "?responseType=code" +
                "&client_id={0}" +
                "&redirect_uri={1}" +
                "&scope={2}" +
                "&state={3}";

            string url = string.Format(request, Client_ID, Redirect_URI, scopes, "");
            url = url.ToString();

            yield break;
        }

        void ReadOAuth(OAuthToken token)
        {
            // Null and empty both count as failure, covering the empty token passed on request
            // error.
            if (!string.IsNullOrEmpty(token.AccessToken))
            {
                Debug.Log("success - OAuth, scope: " + token.Scope);
            }
            else
            {
                Debug.LogError("failure!");
            }
        }
    }
}
