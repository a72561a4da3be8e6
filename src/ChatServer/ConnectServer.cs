/*
 * Runs the client side of a colon-separated text protocol over one TCP connection. StartConnect
 * opens the socket and starts the PacketProc coroutine, which polls every frame, rebuilds
 * length-prefixed messages in a fixed buffer and passes each complete one to ParsePacket.
 * ParsePacket answers the server's CONNECT greeting, spawns players from USER and ADDUSER, and
 * routes CHAT, MOVE and REMOVE to UserList entries by index. WriteLine frames outgoing text the
 * same way.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace ChatServer
{
    public class ConnectServer : MonoBehaviour
    {
        private int recvlen;
        public UnityEngine.UI.InputField NickName;
        public GameObject[] UserPrefabs;

        public int AvatarType;

        private string addr = "127.0.0.1";      // 접속할 IP 주소
        private int port = 10000;      // 접속할 Port 번호

        /// <summary>
        /// Reassembly area of 4096 bytes; PacketProc rejects any declared message length above this
        /// size, so a complete message always fits.
        /// </summary>
        private byte[] buffer = new byte[0x1000];

        private static System.Net.Sockets.Socket SocketTCP = null;     // 소켓 변수

        private Coroutine packetRoutine = null;

        /// <summary>
        /// Players in the order the server announced them; a list index here matches the user index
        /// the server puts in CHAT, MOVE and REMOVE, because both sides append on join and remove
        /// at the same index.
        /// </summary>
        private List<xxPlayer> UserList = new List<xxPlayer>();

        private static ConnectServer instance;
        public static ConnectServer Instance
        {
            get { return instance; }
        }

        void Start()
        {
            instance = this;
        }

        public void SetAvatar(int type)
        {
            AvatarType = type;
        }

        /// <summary>
        /// Disconnect runs first, so a repeated call drops the old socket, coroutine and players
        /// before reconnecting; Connect blocks until it succeeds or throws, and a throw leaves
        /// packetRoutine unset.
        /// </summary>
        public void StartConnect()
        {
            Disconnect();

            // 소켓을 설정한다.
            IPAddress ipAddr = IPAddress.Parse(addr);

            SocketTCP = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            SocketTCP.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReceiveTimeout, 10000);
            SocketTCP.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.SendTimeout, 10000);

            IPEndPoint ipep = new IPEndPoint(ipAddr, port);
            SocketTCP.Connect(ipep);

            packetRoutine = StartCoroutine(PacketProc());
        }



        public void WriteLine(string text)
        {
            try
            {
                if (SocketTCP != null && SocketTCP.Connected)
                {
                    byte[] sendPacket = new byte[0x1000];

                    // The frame is a 2-byte little-endian length that counts itself, then the
                    // UTF-8 text: "CHAT:hi" is 7 bytes, so the prefix is 9 and 9 bytes are sent.
                    System.Buffer.BlockCopy(ShortToByte((Encoding.UTF8.GetBytes(text)).Length + 2), 0, sendPacket, 0, 2);
                    System.Buffer.BlockCopy((Encoding.UTF8.GetBytes(text)), 0, sendPacket, 2, (Encoding.UTF8.GetBytes(text)).Length);

                    SocketTCP.Send(sendPacket, (Encoding.UTF8.GetBytes(text)).Length + 2, SocketFlags.None);
                }            
            }
            catch (Exception)
            {
            }
        }

        public void SendChat(InputField input)
        {
            // The server rebroadcasts this as CHAT:<sender index>:<text> to every joined user, the
            // sender included, so the local echo also arrives through ParsePacket.
            WriteLine(String.Format("CHAT:{0}", input.text));
        }

        public void Disconnect()
        {
            if (SocketTCP != null)
            {
                SocketTCP.Close();
            }

            if (packetRoutine != null) StopCoroutine(packetRoutine);
            packetRoutine = null;

            foreach (xxPlayer user in UserList) Destroy(user.gameObject);
            UserList.Clear();
        }

        System.Collections.IEnumerator PacketProc()
        {
            while (true)
            {
                if (SocketTCP.Available > 0)
                {
                    byte[] receive = new byte[0x1000];

                    // Reads no more than is waiting and no more than the space left in buffer;
                    // e.g. with 4000 bytes held, at most 96 are read this frame.
                    int readLen = Math.Min(SocketTCP.Available, Math.Min(receive.Length, buffer.Length - recvlen));
                    int byteLen = SocketTCP.Receive(receive, readLen, SocketFlags.None);
                    if (0 < byteLen)
                    {
                        System.Buffer.BlockCopy(receive, 0, buffer, recvlen, byteLen);
                        recvlen += byteLen;

                        // One read may hold several messages or part of one, so complete messages
                        // are drained here and a partial tail waits for later frames.
                        while (recvlen >= 2)
                        {
                            int len = BitConverter.ToInt16(buffer, 0);

                            // A length below 2, which includes values that read as negative, or
                            // above 4096 cannot be framed, so the connection is dropped.
                            if (len < 2 || len > buffer.Length)
                            {
                                recvlen = 0;
                                Disconnect();
                                yield break;
                            }

                            if (recvlen >= len)
                            {
                                try
                                {
                                    // Malformed fields raise one of the caught exceptions; the
                                    // message is still consumed below, so one bad message does not
                                    // stall the stream.
                                    ParsePacket(len);
                                }
                                catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
                                {
                                }
                                recvlen -= len;

                                System.Buffer.BlockCopy(buffer, len, buffer, 0, recvlen);
                            }
                            else 
                                break;
                        }
                    }
                }
                yield return null;
            }
        }

        public static byte[] ShortToByte(int val)
        {
            byte[] tmp = new byte[2];
            tmp[1] = (byte)((val & 0x0000ff00) >> 08);
            tmp[0] = (byte)((val & 0x000000ff));
            return tmp;
        }

        /// <summary>
        /// An avatar type outside UserPrefabs, or no prefabs at all, skips the spawn without adding
        /// anything to UserList.
        /// </summary>
        public void CreatePlayer(int type, Vector3 pos, MOVE move,MOVE dir, string nick, bool isPlayer)
        {
            if (UserPrefabs == null || type < 0 || type >= UserPrefabs.Length)
                return;

            GameObject player = GameObject.Instantiate(UserPrefabs[type], pos, Quaternion.identity);
            xxPlayer script = player.GetComponent<xxPlayer>();
            script.myMove = move;
            script.SetDirection(dir);
            script.NickName.text = nick;
            script.isPlayer = isPlayer;

            UserList.Add(script);
        }

        public void ParsePacket(int length)
        {
            string recvPacket = Encoding.UTF8.GetString(buffer, 2, length - 2);
            string[] recvData = recvPacket.Split(':');

            if (recvData[0].Equals("CONNECT"))
            {
                WriteLine(String.Format("CONNECT:{0}:{1}", NickName.text, AvatarType));
            }
            else if (recvData[0].Equals("USER"))
            {
                // USER fields: 1 nickname, 2 x, 3 y, 4 move state, 5 direction, 6 avatar type;
                // coordinates parse with the invariant culture, so a '.' separator works on any
                // locale.
                CreatePlayer(int.Parse(recvData[6]), new Vector3(float.Parse(recvData[2], CultureInfo.InvariantCulture), float.Parse(recvData[3], CultureInfo.InvariantCulture)), (MOVE)int.Parse(recvData[4]), (MOVE)int.Parse(recvData[5]), recvData[1], false);
            }
            else if (recvData[0].Equals("ADDUSER"))
            {
                // ADDUSER carries this client's own avatar; the local player spawns at the origin,
                // stopped and facing down, and is marked as the player.
                CreatePlayer(int.Parse(recvData[1]), new Vector3(0, 0, 0), MOVE.STOP, MOVE.DOWN, NickName.text, true);
            }
            else if (recvData[0].Equals("CHAT"))
            {
                int userIndex = int.Parse(recvData[1]);
                if (userIndex < 0 || userIndex >= UserList.Count) return;

                // Splitting into at most three parts keeps colons inside the chat text:
                // "CHAT:2:a:b" gives the text "a:b" for user 2.
                UserList[userIndex].SetChatText(recvPacket.Split(new char[] { ':' }, 3)[2]);
            }
            else if (recvData[0].Equals("MOVE")) //0:"MOVE" 1.userIndex 2.PosX 3.PosY 4.MOVE 5.DIR 
            {
                int userIndex = int.Parse(recvData[1]);
                if (userIndex < 0 || userIndex >= UserList.Count) return;
                UserList[userIndex].transform.position = new Vector3(float.Parse(recvData[2], CultureInfo.InvariantCulture), float.Parse(recvData[3], CultureInfo.InvariantCulture));
                UserList[userIndex].myMove = (MOVE)int.Parse(recvData[4]);
            }
            else if(recvData[0].Equals("REMOVE")) //0:"REMOVE" 1.userIndex 
            {
                int userIndex = int.Parse(recvData[1]);
                if (userIndex < 0 || userIndex >= UserList.Count) return;
                Destroy(UserList[userIndex].gameObject);
                UserList.RemoveAt(userIndex);


            }
        }

        /// <summary>
        /// Sends DISCONNECT so the server ends the session, then blocks the main thread for 500 ms
        /// before closing; players are not destroyed here.
        /// </summary>
        void OnDestroy()
        {

            if (SocketTCP != null && SocketTCP.Connected)
            {
                WriteLine("DISCONNECT");
                System.Threading.Thread.Sleep(500);
                SocketTCP.Close();
            }

            if (packetRoutine != null) StopCoroutine(packetRoutine);
            packetRoutine = null;
        }
    }
}
