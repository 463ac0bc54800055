// Stand-in for the mailer (mailer.php) and file upload (imkupload.php) servers: stores each request's fields and files and answers success.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace StandIns
{
	public static class DropServer
	{
		static readonly object numbering = new object();

		// Each request goes to FOLDER/<n>/: fields.json (name -> value) and each file under its own name.
		public static StandInReply Store(StandInRequest request, string folder, string message)
		{
			string dir;
			lock (numbering)
			{
				Directory.CreateDirectory(folder);
				dir = Path.Combine(folder, (Directory.GetDirectories(folder).Length + 1).ToString());
				Directory.CreateDirectory(dir);
			}
			var fields = new Dictionary<string, string>();
			foreach (string key in request.Form.AllKeys)
			{
				fields[key ?? ""] = request.Form[key];
			}
			File.WriteAllText(Path.Combine(dir, "fields.json"), JsonConvert.SerializeObject(fields, Formatting.Indented));
			foreach (var file in request.Files)
			{
				File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(file.FileName)), file.Contents);
			}
			return StandInReply.Message(200, message, "stored " + Path.GetFileName(folder) + "/" + Path.GetFileName(dir));
		}
	}
}
