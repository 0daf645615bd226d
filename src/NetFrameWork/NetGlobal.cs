/*
 * Shared helpers for the network layer: fixed byte lengths for protocol string fields, converters
 * between strings and zero-terminated byte buffers, and log wrappers tagged NET. ReadCharArray and
 * WriteCharArray move fixed-width string fields through an ISerializer using static 255-entry
 * scratch buffers that every call shares. Init builds NetSystem through a loader delegate and then
 * initialises it.
 */
using System;
using System.Net.Sockets;
using System.Text;

using UnityEngine;

namespace NetFrameWork
{
    public class NetGlobal
    {

        // name
        public const string NET_NAME = "NET";

        //世界名字。
        public const int WORLD_NAME_LEN = 17;

        //服务器名字。
        public const int SERVER_NAME_LEN = 17;

        //地图名字。
        public const int MAP_NAME_LEN = 31;

        //平台代号。
        public const int PLATFORM_NAME_LEN = 21;

        //用户名字。
        public const int ACCOUNT_NAME_LEN = 41;

        //用户Token。
        public const int PLAYER_TOKEN_LEN = 33;

        //角色名字。
        public const int ACTOR_NAME_LEN = 61;

        //NPC名字。
        public const int NPC_NAME_LEN = 61;

        //阵地名字。
        public const int FACTION_NAME_LEN = 61;

        //用户密码。
        public const int USER_PASS_LEN = 16;

        // 最大消息包的长度
        public const int MAX_LOGIC_DATA_LEN = 4000;

        /// <summary>
        /// Shared scratch space for fixed-width fields; field lengths above 255 do not fit it.
        /// </summary>
        private static byte[] s_ByteArrays = new byte[255];
        private static char[] s_CharArrays = new char[255];

        public static string UTF8ByteBuffToString(byte[] buff, int iDataLength)
        {
            // A new decoder is made per call, so no partial character carries over between calls.
            int i = Encoding.UTF8.GetDecoder().GetChars(buff, 0, iDataLength, s_CharArrays, 0);
            return new string(s_CharArrays, 0, i);
        }

        public static void StringToUTF8ByteBuff(string str, byte[] buff)
        {
            Encoding.UTF8.GetEncoder().GetBytes(str.ToCharArray(), 0, str.Length, buff, 0, false);
        }

        public static string ReadCharArray(ISerializer sr, int len)
        {
            sr.Serialize(s_ByteArrays, 0, len);

            // Without a zero byte the whole field is decoded; for example a 17-byte field holding
            // "abc" and zeros gives "abc".
            int _index = len;

            for (int i = 0; i < len; i++)
            {
                if (s_ByteArrays[i] == 0)
                {
                    _index = i;
                    break;
                }
            }

            return UTF8ByteBuffToString(s_ByteArrays, _index);
        }

        public static void WriteCharArray(ISerializer sr, string str, int len)
        {

            // Clearing the whole buffer first gives zero padding: "abc" in a 17-byte field writes
            // 3 text bytes and 14 zeros. Text longer than len is cut at len bytes, which may split
            // a multi-byte character.
            Array.Clear(s_ByteArrays, 0, s_ByteArrays.Length);
            StringToUTF8ByteBuff(str, s_ByteArrays);

            sr.Serialize(s_ByteArrays, 0, len);
        }

		public static string ByteBuffToString(byte[] buff)
		{
			CoreGlobal.s_strBuilder.Length = 0;

			for (int i = 0; i < buff.Length; ++i)
			{
				if (buff[i] == 0)
					break;

				// Each byte becomes one char by value, so this is not UTF-8 decoding; it stops at
				// the first zero byte and reuses the shared builder CoreGlobal.s_strBuilder.
				CoreGlobal.s_strBuilder.Append((char)buff[i]);
			}

			return CoreGlobal.s_strBuilder.ToString();
		}

        public static void StringToByteBuff(string str, byte[] buff)
        {
            int iCopyLen = Mathf.Min(str.Length, buff.Length);
            for (int i = 0; i < iCopyLen; ++i)
            {
                // Keeps only the low byte of each char; bytes past the string are left unchanged
                // and no terminator is written.
                buff[i] = (byte)str[i];
            }
        }

        public static void Init(LOAD_SCRIPT_FUNC LoadScript)
        {
            // The loader's result is cast with as, so a result that is not a NetSystem leaves
            // Instance null before Init is called.
            NetSystem.Instance = (LoadScript(typeof(NetSystem))) as NetSystem;
            NetSystem.Instance.Init();
        }

        public static void AssertLog(bool assert, string info)
        {
            LogSystem.Instance.AssertLog(assert, info, NET_NAME);
        }

        public static void AssertLogWarning(string info)
        {
            Debug.LogWarning(info);
        }

        public static void LogError(string info)
        {
            LogSystem.Instance.LogError(info, NET_NAME);
        }

        public static void Log(string info)
        {
            LogSystem.Instance.Log(info, NET_NAME);
        }
    }
}
