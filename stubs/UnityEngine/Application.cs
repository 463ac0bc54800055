// Stand-in for Unity's Application, Debug, LogType, RuntimePlatform and SystemInfo (engine: not rebuilt; paths and version from settings, log to stdout and dataPath/output_log.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unity's LogType also has Assert = 1, which is missing here.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		// UNITY_DATA_DIR names the folder that holds the app's data (default ~/.local/share/VideoPresentationPlayer).
		static string DataDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "VideoPresentationPlayer");
				return dir;
			}
		}

		static string Dir(params string[] parts)
		{
			string path = Path.Combine(new[] { DataDir }.Concat(parts).ToArray());
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath => Dir("persistent");
		public static string dataPath => Dir("data");
		public static string streamingAssetsPath => Dir("data", "StreamingAssets");

		public static string version => Environment.GetEnvironmentVariable("UNITY_APP_VERSION") is string v && v != "" ? v : "1.0.0";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isMobilePlatform => false;

		public static readonly List<string> OpenedURLs = new List<string>();

		public static event Func<bool> wantsToQuit;
		public static event LogCallback logMessageReceived;
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			OpenedURLs.Add(url);
		}

		static bool quittingNow, cancelled;

		public static void Quit() => Quit(0);
		/// <summary>
		/// exitCode is ignored here, unlike Unity, which passes it to the process on exit. A
		/// wantsToQuit handler that throws also escapes Quit here, whereas Unity logs the exception
		/// and goes on to the next handler.
		/// </summary>
		public static void Quit(int exitCode)
		{
			if (wantsToQuit != null)
				foreach (Func<bool> ask in wantsToQuit.GetInvocationList())
					if (!ask()) return;
			quittingNow = true;
			cancelled = false;
			foreach (MonoBehaviour mb in EngineLoop.Running(EngineLoop.Components())) mb.Message("OnApplicationQuit");
			quittingNow = false;
			if (cancelled) return;
			EngineLoop.QuitRequested = true;
		}

		// Cancels a quit while it is under way (called from OnApplicationQuit).
		public static void CancelQuit() { if (quittingNow) cancelled = true; }

		// The player's log file, as the desktop player of the older engine line writes it: dataPath/output_log.txt, started fresh each run.
		static string logFile;

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			Console.WriteLine(prefix + condition);
			if (logFile == null) File.WriteAllText(logFile = Path.Combine(dataPath, "output_log.txt"), "");
			File.AppendAllText(logFile, prefix + condition + Environment.NewLine);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			OpenedURLs.Clear();
			wantsToQuit = null;
			logMessageReceived = null;
			logFile = null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		/// <summary>
		/// The context object is ignored here; Unity uses it to link the message to that object in
		/// the Editor.
		/// </summary>
		public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);
		public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);

		static void Write(object message, LogType type) => Application.Log(message == null ? "Null" : message.ToString(), Environment.StackTrace, type);
	}

	public static class SystemInfo
	{
		// Derived from this machine: a hash of its machine id (or name) and the user.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(id + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
