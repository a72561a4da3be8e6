/*
 * Sends mail through the game's mail helper to a local SMTP stub that writes each accepted message
 * to a numbered .eml file in mailDir, then reads those files to check sender, headers and body.
 * The constructor points the helper's static host and port at the stub and accepts only the stub's
 * certificate. Dispose puts those statics back, since they outlive each test object.
 */
using System.IO;
using System.Net;
using System.Net.Mail;
using Stubs.Services;
using Xunit;

public class MailTests : HostTest
{
	readonly SmtpServer server;
	readonly string mailDir;

	public MailTests() {
		mailDir = Path.Combine(dataDir, "mail");
		server = new SmtpServer(0, mailDir, "mailer@sender.example", "YOUR_PASSWORD");
		xMail.smtpServer = "127.0.0.1";
		xMail.smtpPort = server.Port;
		// The certificate check compares the presented certificate's hash with the stub's own
		// thumbprint, so only the local stub's certificate is accepted.
		ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, e) => cert.GetCertHashString() == server.Certificate.Thumbprint;
	}

	public override void Dispose() {
		ServicePointManager.ServerCertificateValidationCallback = null;
		xMail.smtpServer = "smtp.gmail.com";
		xMail.smtpPort = 587;
		server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void MailArrivesWithGivenOrDefaultSender() {
		xMail.sendMail("player@game.example", "Title one", "Message one");
		xMail.sendMail("mailer@sender.example", "YOUR_PASSWORD", "player@game.example", "Title two", "Message two");
		// The stub numbers files by arrival, so 1.eml holds the first send, which used the default
		// sender, and 2.eml the second, which named its sender and password.
		string one = File.ReadAllText(Path.Combine(mailDir, "1.eml")), two = File.ReadAllText(Path.Combine(mailDir, "2.eml"));
		Assert.Contains("From: mailer@sender.example", one);
		Assert.Contains("To: player@game.example", one);
		Assert.Contains("Subject: Title one", one);
		Assert.Contains("Message one", one);
		Assert.Contains("Message two", two);
	}

	[Fact]
	public void RefusedConnectionThrowsSmtpException() {
		// With a wrong password the stub refuses the message, so the send throws and no file is
		// written.
		Assert.Throws<SmtpException>(() => xMail.sendMail("mailer@sender.example", "wrong", "player@game.example", "t", "m"));
		Assert.Empty(Directory.GetFiles(mailDir));
		// FreePort hands back a port whose listener was just stopped, so nothing answers there and
		// the connection itself fails.
		xMail.smtpPort = PageServer.FreePort();
		Assert.Throws<SmtpException>(() => xMail.sendMail("player@game.example", "t", "m"));
	}
}
