// Stand-in for an SMTP relay (the SMTP sharing path): plain-text SMTP on 127.0.0.1 that stores each message as <n>.eml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
	public class SmtpServer
	{
		static readonly object numbering = new object();
		readonly TcpListener listener;
		readonly string folder;

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public SmtpServer(string folder, int port)
		{
			this.folder = folder;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			listener.Stop();
		}

		async Task Listen()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.Latin1);
				var writer = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
				string from = null;
				var to = new List<string>();
				writer.WriteLine("220 127.0.0.1 stand-in SMTP ready");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					switch (line.Split(' ')[0].ToUpperInvariant())
					{
						case "EHLO":
							writer.WriteLine("250-127.0.0.1");
							writer.WriteLine("250 AUTH LOGIN PLAIN");
							break;
						case "HELO":
							writer.WriteLine("250 127.0.0.1");
							break;
						case "AUTH":
							Authenticate(line, reader, writer);
							break;
						case "MAIL":
							from = Address(line);
							to.Clear();
							writer.WriteLine("250 OK");
							break;
						case "RCPT":
							to.Add(Address(line));
							writer.WriteLine("250 OK");
							break;
						// DATA is taken even with no MAIL or RCPT before it, where a standard SMTP
						// server answers 503 for a bad sequence; the message is stored either way.
						case "DATA":
							writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
							string name = Store(reader);
							Console.WriteLine("[stand-in] SMTP {0} -> {1} -> stored smtp/{2}", from, string.Join(", ", to), name);
							writer.WriteLine("250 OK stored as " + name);
							break;
						case "RSET":
							from = null;
							to.Clear();
							writer.WriteLine("250 OK");
							break;
						case "NOOP":
							writer.WriteLine("250 OK");
							break;
						case "QUIT":
							writer.WriteLine("221 Bye");
							return;
						default:
							writer.WriteLine("502 Command not implemented");
							break;
					}
				}
			}
		}

		// Any credentials are accepted; LOGIN and PLAIN, with or without the initial response.
		static void Authenticate(string line, StreamReader reader, StreamWriter writer)
		{
			var parts = line.Split(' ');
			string mechanism = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
			if (mechanism != "LOGIN" && mechanism != "PLAIN")
			{
				writer.WriteLine("504 Unrecognized authentication type");
				return;
			}
			var prompts = mechanism == "LOGIN" ? new[] { "334 VXNlcm5hbWU6", "334 UGFzc3dvcmQ6" } : new[] { "334 " };
			for (int i = parts.Length > 2 ? 1 : 0; i < prompts.Length; i++)
			{
				writer.WriteLine(prompts[i]);
				reader.ReadLine();
			}
			writer.WriteLine("235 Authentication succeeded");
		}

		static string Address(string line)
		{
			int open = line.IndexOf('<');
			int close = line.IndexOf('>', open + 1);
			return open >= 0 && close > open ? line.Substring(open + 1, close - open - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
		}

		// Reads the message up to the lone "." line, undoing dot-stuffing, and writes it as FOLDER/<n>.eml.
		string Store(StreamReader reader)
		{
			var message = new StringBuilder();
			string line;
			while ((line = reader.ReadLine()) != null && line != ".")
			{
				message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
			}
			lock (numbering)
			{
				Directory.CreateDirectory(folder);
				string name = (Directory.GetFiles(folder, "*.eml").Length + 1) + ".eml";
				File.WriteAllText(Path.Combine(folder, name), message.ToString(), Encoding.Latin1);
				return name;
			}
		}
	}
}
