// Stand-in for Unity's web and JSON helpers: WWW (GET, or POST of form data, done when made), WWWForm and
// JsonUtility, over System.Net.WebClient (file:// and http://) and System.Text.Json.
using System.Buffers.Binary;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public class WWW {
		public readonly string error;
		readonly byte[] bytes;

		public WWW(string url, byte[] postData = null) {
			try {
				using System.Net.WebClient web = new System.Net.WebClient();
				if (postData == null) {
					bytes = web.DownloadData(url);
				} else {
					web.Headers["Content-Type"] = "application/x-www-form-urlencoded";
					bytes = web.UploadData(url, postData);
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		// The downloaded PNG, its width and height read from its header.
		public Texture2D texture =>
			new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
	}

	public class WWWForm {
		readonly List<string> fields = new();
		public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
	}

	public static class JsonUtility {
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
	}
}
