using System;
using System.Net.Sockets;
using System.Text;

namespace ChatServer
{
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

        public static int GetString(byte[] buffer, int index, out String text)
        {
            Int16 len;
            GetShort(buffer, index, out len);

            text = Encoding.UTF8.GetString(buffer, index + 2, len);

            return index + text.Length + 2;
        }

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
}
