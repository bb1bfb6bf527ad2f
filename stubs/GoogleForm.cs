// Stand-in for the Google Form that DIGASystem posts impressions to: a listener on 127.0.0.1, on a free port,
// that takes POSTs to /forms/d/e/{FORM_ID}/formResponse, prints each response as one line and keeps it.
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Web;

public class GoogleForm {
	public readonly string url;
	public readonly List<NameValueCollection> responses = new();
	readonly HttpListener listener = new HttpListener();

	public GoogleForm() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/forms/d/e/FORM_ID/formResponse";
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve() {
		while (true) {
			HttpListenerContext context = listener.GetContext();
			bool taken = context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == new Uri(url).AbsolutePath;
			if (taken) {
				NameValueCollection fields = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				lock (responses) responses.Add(fields);
				Console.WriteLine("Google Form response: " + string.Join(", ", fields.AllKeys.Select(key => key + "=" + fields[key])));
			}
			context.Response.StatusCode = taken ? 200 : 404;
			context.Response.Close();
		}
	}
}
