// Stand-in for Unity's UnityEngine.WWWForm (engine: not rebuilt; url-encoded fields, or multipart/form-data once binary data is added).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	/// <summary>
	/// Keeps form fields in order and rebuilds the body on each read of data or headers:
	/// url-encoded pairs until binary data is added, then multipart parts under one boundary per
	/// form.
	/// </summary>
	public class WWWForm
	{
		class Entry
		{
			public string name;
			public string value;
			public byte[] contents;
			public string fileName;
			public string mimeType;
		}

		readonly List<Entry> entries = new List<Entry>();
		readonly string boundary = Guid.NewGuid().ToString("N");
		bool containsFiles;

		public void AddField(string fieldName, string value)
		{
			entries.Add(new Entry { name = fieldName, value = value });
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			containsFiles = true;
			entries.Add(new Entry { name = fieldName, contents = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", Content().Headers.ContentType.ToString() } }; }
		}

		public byte[] data
		{
			get { return Content().ReadAsByteArrayAsync().Result; }
		}

		HttpContent Content()
		{
			if (!containsFiles)
			{
				var fields = new List<KeyValuePair<string, string>>();
				foreach (var entry in entries)
				{
					fields.Add(new KeyValuePair<string, string>(entry.name, entry.value));
				}
				return new FormUrlEncodedContent(fields);
			}
			var content = new MultipartFormDataContent(boundary);
			foreach (var entry in entries)
			{
				if (entry.contents == null)
				{
					content.Add(new StringContent(entry.value ?? ""), entry.name);
					continue;
				}
				var part = new ByteArrayContent(entry.contents);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(entry.mimeType);
				content.Add(part, entry.name, entry.fileName);
			}
			return content;
		}
	}
}
