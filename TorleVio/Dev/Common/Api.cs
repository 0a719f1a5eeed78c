using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TorleVio.Dev.Common
{
    /// <summary>
    /// Windows API の宣言
    /// </summary>
    public class Api
    {
        /// <summary>
        /// 特殊フォルダのパスを得る。
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);
    }
}
