/*
 * Runs the chat server: a background thread accepts TCP clients, greets each with CONNECT and
 * starts a blocking receive thread for each one. Each thread rebuilds length-prefixed UTF-8
 * messages and passes them to ParsePacket, which adds a user on its CONNECT reply, relays CHAT and
 * MOVE, and ends the session on DISCONNECT. The shared users list is read and changed only under
 * its lock, and its positions are the user indices every client sees.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ChatServer
{
    /// <summary>
    /// The buffer holds 32768 bytes, and a valid length prefix is at most 32767, so a complete
    /// message always fits.
    /// </summary>
    class UserData
    {
        public const int BufferSize = 32768;

        public Socket workSocket = null;

        public int recvlen = 0;
        public byte[] buffer = new byte[BufferSize];
    }

    class Util
    {
        public static int GetShort(byte[] buffer, int index, out Int16 value)
        {
            value = BitConverter.ToInt16(buffer, index);
            return index + 2;
        }

        public static int GetInteger(byte[] buffer, int index, out Int32 value)
        {
            value = BitConverter.ToInt32(buffer, index);
            return index + 4;
        }

        /// <summary>
        /// Reads a 2-byte length, then that many UTF-8 bytes, and returns the index just past them;
        /// e.g. length 3 at index 10 returns 15.
        /// </summary>
        public static int GetString(byte[] buffer, int index, out String text)
        {
            Int16 len;
            GetShort(buffer, index, out len);

            text = Encoding.UTF8.GetString(buffer, index + 2, len);

            return index + len + 2;
        }

        /// <summary>
        /// Little-endian: 0x01020304 gives {0x04, 0x03, 0x02, 0x01}.
        /// </summary>
        public static byte[] IntToByte(int val)
        {
            byte[] tmp = new byte[4];
            tmp[3] = (byte)((val & 0xff000000) >> 24);
            tmp[2] = (byte)((val & 0x00ff0000) >> 16);
            tmp[1] = (byte)((val & 0x0000ff00) >> 08);
            tmp[0] = (byte)((val & 0x000000ff));
            return tmp;
        }

        public static byte[] ShortToByte(int val)
        {
            byte[] tmp = new byte[2];
            tmp[1] = (byte)((val & 0x0000ff00) >> 08);
            tmp[0] = (byte)((val & 0x000000ff));
            return tmp;
        }

        public static int SetShort(byte[] buffer, int index, int value)
        {
            Buffer.BlockCopy(ShortToByte(value), 0, buffer, index, 2);

            return index + 2;
        }

        public static int SetInteger(byte[] buffer, int index, int value)
        {
            Buffer.BlockCopy(IntToByte(value), 0, buffer, index, 4);

            return index + 4;
        }

        public static int SetString(byte[] buffer, int index, String text)
        {
            byte[] tmp = Encoding.UTF8.GetBytes(text);

            Buffer.BlockCopy(ShortToByte(tmp.Length), 0, buffer, index, 2);
            Buffer.BlockCopy(tmp, 0, buffer, index + 2, tmp.Length);

            return index + tmp.Length + 2;
        }
    }

    public class Server
    {
        class User : UserData
        {
            /// <summary>
            /// New users start at 0,0 with move state 0 and direction 1; USER reports these values
            /// until the first MOVE.
            /// </summary>
            public string nick, avatar, x = "0", y = "0", move = "0", dir = "1";
        }

        private List<User> users = new List<User>();
        private TcpListener listener;

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            new Thread(AcceptProc) { IsBackground = true }.Start();
        }

        void AcceptProc()
        {
            while (true)
            {
                User user = new User();
                user.workSocket = listener.AcceptSocket();
                // The greeting goes out before the user is in the list; the client joins only when
                // its CONNECT reply is parsed.
                Send(user, "CONNECT");
                new Thread(() => ClientProc(user)) { IsBackground = true }.Start();
            }
        }

        void ClientProc(User user)
        {
            try
            {
                int n;
                // Receive blocks on this thread and returns 0 when the peer closes, which ends the
                // loop; every exit path reaches Remove through finally.
                while ((n = user.workSocket.Receive(user.buffer, user.recvlen, UserData.BufferSize - user.recvlen, SocketFlags.None)) > 0)
                {
                    user.recvlen += n;
                    Int16 len;
                    while (user.recvlen >= 2)
                    {
                        Util.GetShort(user.buffer, 0, out len);
                        if (len < 2) return; // lengths above the buffer read as negative
                        if (user.recvlen < len) break;
                        if (!ParsePacket(user, Encoding.UTF8.GetString(user.buffer, 2, len - 2))) return;
                        user.recvlen -= len;
                        Buffer.BlockCopy(user.buffer, len, user.buffer, 0, user.recvlen);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Remove(user);
            }
        }

        bool ParsePacket(User user, string packet)
        {
            string[] data = packet.Split(':');
            lock (users)
            {
                int index = users.IndexOf(user);
                if (data[0] == "DISCONNECT")
                    return false;
                // index < 0 accepts CONNECT once per connection; CHAT and MOVE need index >= 0, so
                // they are ignored until the user has joined.
                if (data[0] == "CONNECT" && index < 0 && data.Length > 2)
                {
                    user.nick = data[1];
                    user.avatar = data[2];
                    // The newcomer learns every existing user in list order and each of them
                    // learns the newcomer; it is then appended last, so its index equals the
                    // number of USER messages it received.
                    foreach (User other in users)
                    {
                        Send(user, UserText(other));
                        Send(other, UserText(user));
                    }
                    Send(user, "ADDUSER:" + user.avatar);
                    users.Add(user);
                }
                else if (data[0] == "CHAT" && index >= 0 && data.Length > 1)
                {
                    foreach (User other in users)
                        Send(other, "CHAT:" + index + packet.Substring(4));
                }
                else if (data[0] == "MOVE" && index >= 0 && data.Length > 4)
                {
                    user.x = data[1];
                    user.y = data[2];
                    user.move = data[3];
                    user.dir = data[4];
                    foreach (User other in users)
                        if (other != user) Send(other, String.Format("MOVE:{0}:{1}:{2}:{3}:{4}", index, user.x, user.y, user.move, user.dir));
                }
            }
            return true;
        }

        void Remove(User user)
        {
            lock (users)
            {
                // Only joined users are announced; clients remove the same index, so later users
                // shift down in step on both sides.
                int index = users.IndexOf(user);
                if (index >= 0)
                {
                    users.RemoveAt(index);
                    foreach (User other in users)
                        Send(other, "REMOVE:" + index);
                }
            }
            user.workSocket.Close();
        }

        static string UserText(User u)
        {
            return String.Format("USER:{0}:{1}:{2}:{3}:{4}:{5}", u.nick, u.x, u.y, u.move, u.dir, u.avatar);
        }

        static void Send(UserData user, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            byte[] packet = new byte[body.Length + 2];
            // SetShort writes the total length, header included, and returns 2, the offset for the
            // body; send errors are swallowed so one dead client does not stop a broadcast.
            Buffer.BlockCopy(body, 0, packet, Util.SetShort(packet, 0, packet.Length), body.Length);
            try
            {
                user.workSocket.Send(packet);
            }
            catch (Exception)
            {
            }
        }
    }
}
