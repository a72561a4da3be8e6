// Stands in for outside servers (NTP time server, SMTP mail provider): `ntp <port>` or `smtp <port> <maildir> <user> <password>`, runs until killed.
using System;
using System.Threading;
using Stubs.Services;

int port = int.Parse (args[1]);
int bound = args[0] == "ntp" ? new NtpServer (port).Port : new SmtpServer (port, args[2], args[3], args[4]).Port;
Console.WriteLine (args[0] + " listening on 127.0.0.1:" + bound);
Thread.Sleep (Timeout.Infinite);
