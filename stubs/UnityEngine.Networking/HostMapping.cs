// Stand-in for the network's name resolution: points the outside hosts that the code's URL constants name at this machine (env UNITY_HOST_MAP).
using System;

namespace UnityEngine.Networking
{
	public static class HostMapping
	{
		// The licence server's host: the setting never maps it; only the stand-in servers do, in code, to the
		// licence stand-in (which always refuses). Unmapped, the request fails here.
		internal const string LicenceHost = "licensing.example";
		internal static string LicenceTarget;

		// UNITY_HOST_MAP is "host=address:port,..."; "*" stands for every host but this machine's and the licence server's.
		// A mapped URL goes to http://address:port/ORIGINAL-HOST/path?query; others pass unchanged.
		public static string Map(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				return url;
			}
			bool licence = string.Equals(uri.Host, LicenceHost, StringComparison.OrdinalIgnoreCase);
			string target = licence ? LicenceTarget : null;
			foreach (var entry in (licence ? "" : Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				var pair = entry.Split('=', 2, StringSplitOptions.TrimEntries);
				if (pair.Length != 2)
				{
					continue;
				}
				if (string.Equals(pair[0], uri.Host, StringComparison.OrdinalIgnoreCase))
				{
					target = pair[1];
					break;
				}
				if (pair[0] == "*" && !uri.IsLoopback && target == null)
				{
					target = pair[1];
				}
			}
			return target == null ? url : "http://" + target + "/" + uri.Host + uri.PathAndQuery;
		}
	}
}
