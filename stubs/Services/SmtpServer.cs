// Stands in for a mail provider's submission server: ESMTP with STARTTLS and AUTH of one account on 127.0.0.1, saving each message as <mailDir>/<n>.eml.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Services
{
	public sealed class SmtpServer : IDisposable
	{
		readonly TcpListener listener;
		readonly string mailDir, user, password;

		public X509Certificate2 Certificate { get; }
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public SmtpServer (int port, string mailDir, string user, string password)
		{
			this.mailDir = mailDir;
			this.user = user;
			this.password = password;
			Directory.CreateDirectory (mailDir);
			// Self-signed CN=localhost; the PFX round trip gives SslStream a usable private key on Linux.
			using (var rsa = RSA.Create (2048)) {
				var req = new CertificateRequest ("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				var san = new SubjectAlternativeNameBuilder ();
				san.AddIpAddress (IPAddress.Loopback);
				san.AddDnsName ("localhost");
				req.CertificateExtensions.Add (san.Build ());
				using (var cert = req.CreateSelfSigned (DateTimeOffset.Now.AddDays (-1), DateTimeOffset.Now.AddYears (1)))
					Certificate = X509CertificateLoader.LoadPkcs12 (cert.Export (X509ContentType.Pfx), null);
			}
			listener = new TcpListener (IPAddress.Loopback, port);
			listener.Start ();
			new Thread (Loop) { IsBackground = true }.Start ();
		}

		void Loop ()
		{
			try {
				while (true) {
					var client = listener.AcceptTcpClient ();
					Task.Run (() => Session (client));
				}
			} catch {
			}
		}

		void Session (TcpClient client)
		{
			using (client) {
				try {
					Stream s = client.GetStream ();
					var r = new StreamReader (s);
					void Say (string text)
					{
						var b = Encoding.ASCII.GetBytes (text + "\r\n");
						s.Write (b, 0, b.Length);
					}
					Say ("220 localhost ESMTP");
					string line;
					bool authed = false;
					while ((line = r.ReadLine ()) != null) {
						string[] w = line.Split (' ');
						switch (w[0].ToUpperInvariant ()) {
						case "EHLO":
							Say ("250-localhost\r\n250-STARTTLS\r\n250 AUTH LOGIN PLAIN");
							break;
						case "STARTTLS":
							Say ("220 Ready to start TLS");
							var ssl = new SslStream (s);
							ssl.AuthenticateAsServer (Certificate);
							s = ssl;
							r = new StreamReader (s);
							break;
						case "AUTH":
							// LOGIN takes user and password, PLAIN one blob ("\0user\0password"); an initial response counts as the first.
							string said = string.Empty;
							for (int n = w[1].ToUpperInvariant () == "LOGIN" ? 2 : 1, i = 2; n > 0; n--, i++) {
								if (i >= w.Length)
									Say ("334 ");
								said += "\0" + Encoding.UTF8.GetString (Convert.FromBase64String (i < w.Length ? w[i] : r.ReadLine ()));
							}
							authed = said.EndsWith ("\0" + user + "\0" + password);
							Say (authed ? "235 Authentication successful" : "535 Authentication credentials invalid");
							break;
						case "MAIL":
							Say (authed ? "250 OK" : "530 Authentication required");
							break;
						// DATA is taken here even without MAIL or RCPT first, where a real server
						// answers 503 for that order.
						case "DATA":
							Say ("354 End data with <CR><LF>.<CR><LF>");
							var sb = new StringBuilder ();
							while ((line = r.ReadLine ()) != ".")
								sb.Append (line.StartsWith (".") ? line.Substring (1) : line).Append ("\r\n");
							lock (listener)
								File.WriteAllText (Path.Combine (mailDir, Directory.GetFiles (mailDir, "*.eml").Length + 1 + ".eml"), sb.ToString ());
							Say ("250 OK");
							break;
						case "QUIT":
							Say ("221 Bye");
							return;
						// Here every other command, known or not, gets 250; a real server answers
						// an unrecognized command with an error in the 500 range.
						default:	// HELO, RCPT TO, RSET, NOOP
							Say ("250 OK");
							break;
						}
					}
				} catch {
				}
			}
		}

		public void Dispose ()
		{
			listener.Stop ();
		}
	}
}
