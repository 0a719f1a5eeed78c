using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KanjiiFinder {
	/// <summary>
	/// 漢字情報を「項目 値」の行で表示するリスト (OwnerDrawVariable)
	/// </summary>
	public class MjListBox : ListBox {
		/// <summary>
		/// mojiinfo の列と項目名 (FormList.copyInfo も同じ項目名を使う)
		/// </summary>
		public static readonly string[,] Fields = {
			{ "glyphName", "文字図形名" },
			{ "glyphIndex", "漢字番号" },
			{ "ucs", "Unicode" },
			{ "jisx0213", "JIS X 0213" },
			{ "kougiJiten", "康熙辞典" },
			{ "shindaiJiten", "新大字典" },
			{ "daikanwa", "大漢和辞典" },
			{ "daikanwaHo", "大漢和補" },
			{ "busyuNo", "部首番号" },
			{ "yomiList", "読み" },
		};

		/// <summary>
		/// 1行分
		/// </summary>
		private class Line {
			public string Label;
			public string Value;
			public Image Image;

			public override string ToString() {
				return Label + " " + Value;
			}
		}

		private List<Line> m_busyuLines = new List<Line>();

		/// <summary>
		/// mojiinfo の1行を表示する。
		/// </summary>
		public void SetDatas(DataRow iRow) {
			this.BeginUpdate();
			this.Items.Clear();
			for (int i = 0; i < Fields.GetLength(0); i++) {
				this.Items.Add(new Line { Label = Fields[i, 1], Value = iRow[Fields[i, 0]].ToString() });
			}
			this.EndUpdate();
		}

		/// <summary>
		/// 部首の行を追加する。
		/// </summary>
		public void SetBusyuData(byte[] iImage, string iName) {
			Line line = new Line { Label = "部首", Value = iName };
			using (MemoryStream ms = new MemoryStream(iImage))
			using (Image image = Image.FromStream(ms)) {
				line.Image = new Bitmap(image);
			}
			m_busyuLines.Add(line);
			this.Items.Add(line);
		}

		/// <summary>
		/// 部首の行を削除し、そのイメージを破棄する。
		/// </summary>
		public void ResetBusyuData() {
			foreach (Line line in m_busyuLines) {
				this.Items.Remove(line);
				line.Image.Dispose();
			}
			m_busyuLines.Clear();
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e) {
			base.OnMeasureItem(e);
			if (e.Index < 0 || e.Index >= this.Items.Count) {
				return;
			}
			Line line = (Line)this.Items[e.Index];
			e.ItemHeight = Math.Max(this.Font.Height, (line.Image == null) ? 0 : line.Image.Height) + 4;
		}

		protected override void OnDrawItem(DrawItemEventArgs e) {
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < this.Items.Count) {
				Line line = (Line)this.Items[e.Index];
				int x = e.Bounds.X + 2;
				int y = e.Bounds.Y + 2;
				TextRenderer.DrawText(e.Graphics, line.Label, e.Font, new Point(x, y), SystemColors.GrayText);
				x += 100;
				if (line.Image != null) {
					e.Graphics.DrawImage(line.Image, x, y, line.Image.Width, line.Image.Height);
					x += line.Image.Width + 4;
				}
				TextRenderer.DrawText(e.Graphics, line.Value, e.Font, new Point(x, y), e.ForeColor);
			}
			e.DrawFocusRectangle();
		}
	}
}
