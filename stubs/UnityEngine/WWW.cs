// Stands in for the Unity engine (UnityEngine.WWW): real bytes from file:// and http(s):// addresses.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		volatile bool m_IsDone;
		byte[] m_Bytes;
		string m_Error;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			Task.Run(() => Fetch(postData));
		}

		async Task Fetch(byte[] postData)
		{
			try
			{
				Uri uri;
				if (m_Url != null && Uri.TryCreate(m_Url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
				{
					HttpResponseMessage resp;
					if (postData != null) resp = await s_Client.PostAsync(uri, new ByteArrayContent(postData)).ConfigureAwait(false);
					else resp = await s_Client.GetAsync(uri).ConfigureAwait(false);
					byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) m_Error = ((int)resp.StatusCode) + " " + resp.ReasonPhrase;
					m_Bytes = body;
				}
				else
				{
					string path = m_Url ?? string.Empty;
					if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						path = path.Substring("file://".Length);
						if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
						path = Uri.UnescapeDataString(path);
					}
					m_Bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Bytes = new byte[0];
			}
			finally
			{
				m_IsDone = true;
			}
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_IsDone; } }
		/// <summary>
		/// Only 0 until the fetch ends and 1 after, unlike Unity, whose progress rises as the
		/// download goes.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public string error { get { return m_IsDone ? m_Error : null; } }
		public byte[] bytes { get { return m_IsDone ? (m_Bytes ?? new byte[0]) : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_IsDone || m_Bytes == null) return string.Empty;
				string s = Encoding.UTF8.GetString(m_Bytes);
				if (s.Length > 0 && s[0] == '\uFEFF') s = s.Substring(1);
				return s;
			}
		}

		// The image's size is read from a PNG header; any other data gives the engine's 8x8 stand-in image.
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				int w = 8, h = 8;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
				{
					w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				}
				return new Texture2D(w, h);
			}
		}

		public void Dispose() { }
	}
}
