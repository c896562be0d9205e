/*
 * Static helpers that test whether text parses as a 32-bit integer and convert between hex text
 * and byte arrays, two hex digits per byte.
 */
using System;

namespace DAL
{
    public static class Function
    {
        /// <summary>
        /// Any parse exception yields false, whether from null, non-digit characters or
        /// out-of-range text like "3000000000".
        /// </summary>
        public static bool IsNumber(string sNumber)
        {
            try
            {
                Int32.Parse(sNumber);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 串行数据转换--十六进制Str到bytes
        /// </summary>
        public static byte[] HexToByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            // After spaces are removed, an odd length drops the last digit: "0A 1" yields one
            // byte.
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        /// <summary>
        /// 串行数据转换--十六进制bytes到Str
        /// </summary>
        public static string ByteToHex(byte[] Msg, int MsgLength = 0, int Type = 0, int Offset = 0)
        {
            string returnStr = string.Empty;
            // Type 1 reverses the caller's array in place. MsgLength 0 reads from Offset to the
            // end; otherwise Offset 2 with MsgLength 3 emits bytes 2 to 4.
            if (Type == 1)
            { Array.Reverse(Msg); }
            if (MsgLength == 0)
            { MsgLength = Msg.Length; }
            else
            { MsgLength += Offset; }
            for (int i = Offset; i < MsgLength; i++)
            {
                returnStr += Msg[i].ToString("X2");
            }
            return returnStr;
        }
    }
}
