// Stand-in for the outside servers that the code's URLs name: one HttpListener on 127.0.0.1 routing by original host + path, plus the SMTP listener.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace StandIns
{
	public static class StandInServers
	{
		// Starts the servers and points every outside host (UNITY_HOST_MAP) and the SMTP path
		// (UNITY_SMTP_HOST / UNITY_SMTP_PORT) at them, each on a free port.
		public static StandInServer Start(string folder)
		{
			var server = new StandInServer(folder, FreePort());
			Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "*=127.0.0.1:" + server.Port);
			HostMapping.LicenceTarget = "127.0.0.1:" + server.Port;
			Environment.SetEnvironmentVariable("UNITY_SMTP_HOST", "127.0.0.1");
			Environment.SetEnvironmentVariable("UNITY_SMTP_PORT", server.SmtpPort.ToString());
			return server;
		}

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}

	public class StandInRequest
	{
		public string Method;
		public string Host;
		public string Path;
		public NameValueCollection Query;
		public NameValueCollection Form = new NameValueCollection();
		public List<StandInFile> Files = new List<StandInFile>();
	}

	public class StandInFile
	{
		public string FileName;
		public byte[] Contents;
	}

	public class StandInReply
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public string Body = "";
		public string Note;

		// The {status, message} answer that the code reads into UploadResponse.
		public static StandInReply Message(int status, string message, string note)
		{
			return new StandInReply { Body = JsonConvert.SerializeObject(new { status, message }), Note = note };
		}
	}

	public class StandInServer
	{
		readonly HttpListener listener = new HttpListener();
		readonly SmtpServer smtp;
		readonly Dictionary<string, Func<StandInRequest, StandInReply>> routes;

		public int Port { get; private set; }
		public int SmtpPort { get { return smtp.Port; } }
		public string Folder { get; private set; }

		internal StandInServer(string folder, int port)
		{
			Folder = folder;
			Port = port;
			Directory.CreateDirectory(folder);
			routes = new Dictionary<string, Func<StandInRequest, StandInReply>>(StringComparer.OrdinalIgnoreCase)
			{
				{ HostMapping.LicenceHost + "/videohop/api/licensing/api.php", LicensingServer.Register },
				{ "studio.example/videohop/api/version.php", VersionServer.Latest },
				{ "app.example/videohop/api/mailer.php", r => DropServer.Store(r, Path.Combine(folder, "mailer"), "Mail sent to " + r.Form["to"]) },
				{ "www.upload.example/videohop/api/imkupload.php", r => DropServer.Store(r, Path.Combine(folder, "upload"), "Uploaded " + string.Join(", ", r.Files.ConvertAll(f => Path.GetFileName(f.FileName)))) },
				{ "api.twitch.tv/kraken/clips/top", TwitchServer.TopClips },
				{ "api.twitch.tv/kraken/oauth2/token", TwitchServer.Token },
			};
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			smtp = new SmtpServer(Path.Combine(folder, "smtp"), 0);
			Task.Run(Listen);
		}

		public void Stop()
		{
			listener.Close();
			smtp.Stop();
			HostMapping.LicenceTarget = null;
		}

		async Task Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			StandInRequest request = Read(context.Request);
			StandInReply reply;
			Func<StandInRequest, StandInReply> route;
			try
			{
				reply = routes.TryGetValue(request.Host + request.Path, out route)
					? route(request)
					: new StandInReply { Status = 404, ContentType = "text/plain", Body = "Not Found", Note = "not found" };
			}
			catch (Exception e)
			{
				reply = new StandInReply { Status = 500, ContentType = "text/plain", Body = e.Message, Note = "failed: " + e.Message };
			}
			Console.WriteLine("[stand-in] {0} {1}{2} -> {3}", request.Method, request.Host, request.Path, reply.Note);
			var bytes = Encoding.UTF8.GetBytes(reply.Body);
			context.Response.StatusCode = reply.Status;
			context.Response.ContentType = reply.ContentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		// The first path segment is the original host (see HostMapping); the body is read as the form it is.
		static StandInRequest Read(HttpListenerRequest http)
		{
			string path = http.Url.AbsolutePath;
			int slash = path.IndexOf('/', 1);
			var request = new StandInRequest
			{
				Method = http.HttpMethod,
				Host = slash < 0 ? path.Substring(1) : path.Substring(1, slash - 1),
				Path = slash < 0 ? "/" : path.Substring(slash),
				Query = HttpUtility.ParseQueryString(http.Url.Query),
			};
			var body = new MemoryStream();
			http.InputStream.CopyTo(body);
			string type = http.ContentType ?? "";
			// Only urlencoded and multipart bodies are parsed; any other body, such as JSON, is
			// read and dropped, so a route then sees only the host, path and query.
			if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
			{
				request.Form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body.ToArray()));
			}
			else if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				ReadMultipart(body.ToArray(), Parameter(type, "boundary"), request);
			}
			return request;
		}

		static void ReadMultipart(byte[] body, string boundary, StandInRequest request)
		{
			byte[] data = new byte[body.Length + 2];
			data[0] = (byte)'\r';
			data[1] = (byte)'\n';
			body.CopyTo(data, 2);
			byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
			byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			int at = data.AsSpan().IndexOf(delimiter);
			while (at >= 0)
			{
				int start = at + delimiter.Length;
				if (start + 1 >= data.Length || (data[start] == '-' && data[start + 1] == '-'))
				{
					break;
				}
				start += 2;
				int next = data.AsSpan(start).IndexOf(delimiter);
				if (next < 0)
				{
					break;
				}
				next += start;
				int head = data.AsSpan(start, next - start).IndexOf(headEnd);
				string headers = Encoding.UTF8.GetString(data, start, head);
				byte[] contents = data[(start + head + headEnd.Length)..next];
				string name = Parameter(headers, "name");
				string fileName = Parameter(headers, "filename");
				if (fileName == null)
				{
					request.Form.Add(name, Encoding.UTF8.GetString(contents));
				}
				else
				{
					request.Files.Add(new StandInFile { FileName = fileName, Contents = contents });
				}
				at = next;
			}
		}

		static string Parameter(string header, string key)
		{
			var match = Regex.Match(header, @"[;\s]" + key + @"=(?:""([^""]*)""|([^;\r\n]*))", RegexOptions.IgnoreCase);
			return match.Success ? match.Groups[1].Value + match.Groups[2].Value : null;
		}
	}
}
