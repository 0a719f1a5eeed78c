using System;
using System.Text;
using System.Drawing;
using Microsoft.Win32;

namespace TorleVio.Dev.Common
{
    /// <summary>
    /// Static helpers for Shift-JIS conversion, the fonts folder, the registered custom-character
    /// font, icons and path quoting.
    /// </summary>
    public class MelvavelUtility
    {
        // * 外字文字コード → JIS変換   [変更]
        public static uint Unicode2Sjis(char iGaijiMoji)
        {
            const int CODE_PAGE = 932;
            uint mSjiscode = 0;
            // * string 型を作ることが="0"を避けるのに必要そうだ。
            string mstGai = iGaijiMoji.ToString();
            byte[] mbtGai = Encoding.GetEncoding(CODE_PAGE).GetBytes(mstGai);
            // Code page 932 gives two bytes only for double-byte characters; any other length,
            // including one byte or a character the code page cannot map, returns 0.
            if (mbtGai.Length == 2)   // * 全角判定
            {
                // byte[] を　ushort値で扱うには、2equals で　×256 （＝　<<8　）して足す必要がある。
                // ま、どうせ  0xE0**  から 0xFF**  の間になるだけなので、byte値の前後関係だけ判断すれば
                // いいんだけどね^-^;
                mSjiscode = (uint)(mbtGai[0] * 256 + mbtGai[1]);
            }
            return mSjiscode;
        }


        /// <summary>
        /// フォント格納フォルダのパスを返す。
        /// </summary>
        public static string GetFontsFolderPath()
        {
            //フォントフォルダの場所を取得することができた！
            System.Text.StringBuilder dir = new StringBuilder(260);
            // Folder id 20 is passed as the shell folder identifier; the buffer of MAX_PATH (260)
            // characters is filled by the API and its contents are returned as they stand.
            Api.SHGetFolderPath(IntPtr.Zero, 20, IntPtr.Zero, 0, dir);
            return dir.ToString();
        }


        /// <summary>
        /// レジストリから現在のEUDCからリンクされているフォントの情報を得ます。
        /// </summary>
        public static string GetNowEudcFile(ref int oValueCount)
        {
            // OpenSubKey returns null when the key is absent: no font is linked, so the count is 0
            // and the name null.
            RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"EUDC\932");
            if (rKey == null) { oValueCount = 0; return null; }
            // The out count is the number of values under the key, not the number of subkeys.
            oValueCount = rKey.ValueCount;
            string rOriginName = (string)rKey.GetValue("SystemDefaultEUDCFont");
            rKey.Close();
            return rOriginName;
        }


        /// <summary>
        /// レジストリから現在のEUDCからリンクされているフォントの情報を得ます。
        /// </summary>
        public static string GetNowEudcFile()
        {
            int dummy = 0;
            return GetNowEudcFile(ref dummy);
        }


        /// <summary>
        /// EcmのIconを得る。
        /// </summary>
        public static Icon GetMelvavelIcon1()
        {
            return MelvavelCommon.Properties.Resources.Icon1;
        }
        public static Icon GetMelvavelIcon2()
        {
            return MelvavelCommon.Properties.Resources.Icon2;
        }


        /// <summary>
        /// 数値か？
        /// </summary>
        public static bool IsNumeric(string stTarget)
        {
            double dummy;
            // NumberStyles.Any with a null provider parses by the current culture, so thousands
            // separators, currency signs and exponents also count as numeric.
            return double.TryParse(stTarget, System.Globalization.NumberStyles.Any, null, out dummy);
        }


        /// <summary>
        /// パス文字の文字列を Windows の APIでのリテラルパスにして返す。
        /// </summary>
        public static string MakeLiteralPath(string iPath)
        {
            // Quotes are added unconditionally; a path already quoted or containing a quote is not
            // escaped.
            return "\"" + iPath + "\"";
        }

    }
}
