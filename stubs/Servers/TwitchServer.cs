// Stand-in for the Twitch API (kraken clips/top and oauth2/token): clips come from the JSON file named by env STANDIN_TWITCH_CLIPS.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public static class TwitchServer
	{
		// The file holds {"clips": [...]} (or the bare array); a missing file is an empty list.
		// Filtered by the query's game and, where a clip carries "trending", by trending=true; then limited.
		public static StandInReply TopClips(StandInRequest request)
		{
			string file = Environment.GetEnvironmentVariable("STANDIN_TWITCH_CLIPS");
			var clips = new JArray();
			if (!string.IsNullOrEmpty(file) && File.Exists(file))
			{
				var data = JToken.Parse(File.ReadAllText(file));
				clips = data as JArray ?? (JArray)data["clips"];
			}
			string game = request.Query["game"];
			bool trending = string.Equals(request.Query["trending"], "true", StringComparison.OrdinalIgnoreCase);
			int limit;
			if (!int.TryParse(request.Query["limit"], out limit))
			{
				limit = 10;
			}
			var chosen = new JArray(clips
				.Where(c => game == null || string.Equals((string)c["game"], game, StringComparison.OrdinalIgnoreCase))
				.Where(c => !trending || c["trending"] == null || (bool)c["trending"])
				.Take(limit));
			return new StandInReply { Body = new JObject { ["clips"] = chosen }.ToString(Formatting.None), Note = chosen.Count + " clips" };
		}

		// Answers a fresh token under the field names that OAuthToken reads (AccessToken, Scope).
		public static StandInReply Token(StandInRequest request)
		{
			string scope = request.Form["scope"] ?? request.Query["scope"] ?? "";
			string token = Guid.NewGuid().ToString("N").Substring(0, 30);
			return new StandInReply { Body = JsonConvert.SerializeObject(new { AccessToken = token, Scope = scope }), Note = "token issued" };
		}
	}
}
