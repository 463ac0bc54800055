// Stand-in for the version server (version.php): answers the latest version from env STANDIN_LATEST_VERSION (default 1.0.0).
using System;

namespace StandIns
{
	public static class VersionServer
	{
		public static StandInReply Latest(StandInRequest request)
		{
			string latest = Environment.GetEnvironmentVariable("STANDIN_LATEST_VERSION");
			if (string.IsNullOrEmpty(latest))
			{
				latest = "1.0.0";
			}
			return StandInReply.Message(200, latest, latest);
		}
	}
}
