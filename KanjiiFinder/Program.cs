using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IpaGlyph2DB;
using TorleVio.Dev.Common.DB;

namespace KanjiiFinder {
	public static class Program {
		/// <summary>
		/// アプリケーションのメイン エントリ ポイント
		/// </summary>
		[STAThread]
		public static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormList("", "mj.glyphName", FormDetails.MODE.LIST));
		}

		/// <summary>
		/// グリフのイメージ (size × size) を作る。
		/// </summary>
		/// <param name="iDbu">DB</param>
		/// <param name="iGlyphName">glyphName</param>
		/// <param name="iSize">イメージの大きさ</param>
		/// <param name="iMjSize">全グリフの MJBox の大きさ</param>
		/// <param name="iIsOffset">true: グリフのオフセットをゲタにして MJBox 内に置く / false: グリフの最小値から描く</param>
		/// <param name="iBrush">塗り (null は黒)</param>
		public static Bitmap makeGlyphImg(DBUtility iDbu, string iGlyphName, int iSize, SizeF iMjSize, bool iIsOffset, Brush iBrush) {
			Bitmap bmp = new Bitmap(iSize, iSize);
			using (Graphics g = Graphics.FromImage(bmp)) {
				g.Clear(Color.White);
				DataTable dt = iDbu.EasySelectToDataTable("select seq1, seq2, params from glyph where glyphName = @p0 order by seq1, seq2", iGlyphName);
				if (dt == null) {
					return bmp;
				}
				PointF bMin = new PointF();
				PointF bMax = new PointF();
				SizeF offset = new SizeF();
				using (GraphicsPath path = IpaTTFStream.MakeGlyphPath(ref dt, ref bMin, ref bMax, ref offset)) {
					dt.Dispose();
					if (path == null) {
						return bmp;
					}
					if (!iIsOffset) {
						offset = SizeF.Empty;
					}
					// MJBox を iSize に縮小し、フォントの y 上向きを反転する。
					float scale = iSize / Math.Max(iMjSize.Width, iMjSize.Height);
					path.FillMode = FillMode.Winding;
					path.Transform(new Matrix(scale, 0, 0, -scale, (offset.Width - bMin.X) * scale, iSize + (bMin.Y - offset.Height) * scale));
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.FillPath(iBrush ?? Brushes.Black, path);
				}
			}
			return bmp;
		}
	}
}
