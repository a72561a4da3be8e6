/*
 * Runs an HttpListener on a free loopback port. A background task accepts each request and starts
 * a thread per request, so a closed gate blocks only the waiting answers while new requests keep
 * being accepted and recorded. Tests fill Pages before the game asks, then read Requests or Count
 * to see what was fetched and how many requests were open at once.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

// Pages and files for WWW and downloads, on 127.0.0.1: answers by the last part of the path (404 for
// others), records each request's path and query, and a closed gate holds the answers back.
public sealed class PageServer : IDisposable
{
	readonly HttpListener http = new HttpListener();
	public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
	public readonly ConcurrentDictionary<string, byte[]> Pages = new ConcurrentDictionary<string, byte[]>();
	public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
	public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);

	/// <summary>
	/// Binding port 0 lets the system choose a free port; the listener is stopped at once so the
	/// caller can bind that port itself.
	/// </summary>
	public static int FreePort() {
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public PageServer() {
		http.Prefixes.Add(Url);
		http.Start();
		Task.Run(async () => {
			try {
				// GetContextAsync throws once Dispose closes the listener, which ends this loop
				// through the empty catch.
				while (true) { HttpListenerContext c = await http.GetContextAsync(); new Thread(() => Answer(c)).Start(); }
			} catch (Exception) { }
		});
	}

	void Answer(HttpListenerContext c) {
		Requests.Enqueue(c.Request.RawUrl);
		// Waits at most five seconds, so a gate left closed still lets the answer go out.
		Gate.Wait(5000);
		try {
			if (Pages.TryGetValue(Path.GetFileName(c.Request.Url.AbsolutePath), out byte[] b)) c.Response.OutputStream.Write(b);
			else c.Response.StatusCode = 404;
			c.Response.Close();
		} catch (Exception) { }
	}

	public void Put(string name, string text) => Pages[name] = Encoding.UTF8.GetBytes(text);
	public void Put(string name, byte[] data) => Pages[name] = data;
	/// <summary>
	/// Matches on the file name of each recorded path with the query cut off; an empty prefix
	/// counts every request.
	/// </summary>
	public int Count(string prefix) => Requests.Count(r => Path.GetFileName(r.Split('?')[0]).StartsWith(prefix));
	/// <summary>
	/// The gate is opened first so no answer thread stays blocked once the listener is closed.
	/// </summary>
	public void Dispose() { Gate.Set(); http.Close(); }
}
