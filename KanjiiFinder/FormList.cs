using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IpaGlyph2DB;
using TorleVio.Dev.Common;
using TorleVio.Dev.Common.DB;

namespace KanjiiFinder {
	/// <summary>
	/// 文字の一覧
	/// </summary>
	public class FormList : Form {
		private ListView listView1;
		private ImageList imageList1;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabelCount;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem CopyToolStripMenuItem;
		private ToolStripMenuItem ImgCopyToolStripMenuItem;

		/// <summary>
		/// "select mj.glyphName from mojiinfo as mj " + iWhere + " order by " + iOrder の一覧
		/// </summary>
		public FormList(string iWhere, string iOrder, FormDetails.MODE iMode) {
			m_where = iWhere;
			m_order = iOrder;
			m_mode = iMode;
			InitializeComponent();
		}

		private void InitializeComponent() {
			this.listView1 = new ListView();
			this.imageList1 = new ImageList();
			this.statusStrip1 = new StatusStrip();
			this.toolStripStatusLabelCount = new ToolStripStatusLabel();
			this.contextMenuStrip1 = new ContextMenuStrip();
			this.CopyToolStripMenuItem = new ToolStripMenuItem();
			this.ImgCopyToolStripMenuItem = new ToolStripMenuItem();
			this.SuspendLayout();
			this.imageList1.ColorDepth = ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new Size(IMAGE_SIZE, IMAGE_SIZE);
			this.CopyToolStripMenuItem.Text = "漢字情報をコピー(&I)";
			this.CopyToolStripMenuItem.Click += new EventHandler(this.CopyToolStripMenuItem_Click);
			this.ImgCopyToolStripMenuItem.Text = "漢字イメージをコピー(&C)";
			this.ImgCopyToolStripMenuItem.Click += new EventHandler(this.ImgCopyToolStripMenuItem_Click);
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.CopyToolStripMenuItem, this.ImgCopyToolStripMenuItem });
			this.listView1.ContextMenuStrip = this.contextMenuStrip1;
			this.listView1.Dock = DockStyle.Fill;
			this.listView1.LargeImageList = this.imageList1;
			this.listView1.Name = "listView1";
			this.listView1.ItemActivate += new EventHandler(this.listView1_ItemActivate);
			this.toolStripStatusLabelCount.Name = "toolStripStatusLabelCount";
			this.toolStripStatusLabelCount.Text = "0 件";
			this.statusStrip1.Items.Add(this.toolStripStatusLabelCount);
			this.ClientSize = new Size(640, 480);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.statusStrip1);
			this.Name = "FormList";
			this.Text = "KanjiFinder [文字一覧]";
			this.Load += new EventHandler(this.FormList_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// 起動
		/// </summary>
		private void FormList_Load(object sender, EventArgs e) {
			this.Icon = MelvavelUtility.GetMelvavelIcon1();
			switch (m_mode) {
				case FormDetails.MODE.RUIJI:
					this.Text = this.Text.Replace("文字一覧", "類似文字表示");
					break;
				case FormDetails.MODE.YOMIONAJI:
					this.Text = this.Text.Replace("文字一覧", "同じ読みの文字表示");
					break;
			}
			// 全グリフの MJBox
			DataTable head = m_dbu.EasySelectToDataTable("glyphhead", "", "");
			if (head != null) {
				PointF bMin = new PointF();
				PointF bMax = new PointF();
				IpaTTFStream.allotGlyphAllHead(head.Rows[0]["params"].ToString(), ref bMin, ref bMax, ref m_mjSize);
				head.Dispose();
			}
			// 一覧
			Cursor.Current = Cursors.WaitCursor;
			this.listView1.BeginUpdate();
			DataTable dt = m_dbu.EasySelectToDataTable("select mj.glyphName from mojiinfo as mj " + m_where + " order by " + m_order);
			if (dt != null) {
				foreach (DataRow dr in dt.Rows) {
					string glyphName = dr["glyphName"].ToString();
					this.imageList1.Images.Add(Program.makeGlyphImg(m_dbu, glyphName, IMAGE_SIZE, m_mjSize, true, null));
					this.listView1.Items.Add(glyphName, glyphName, this.imageList1.Images.Count - 1);
				}
				dt.Dispose();
			}
			this.listView1.EndUpdate();
			this.toolStripStatusLabelCount.Text = this.listView1.Items.Count.ToString() + " 件";
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// 詳細表示 (ダブルクリック / Enter)
		/// </summary>
		private void listView1_ItemActivate(object sender, EventArgs e) {
			if (this.listView1.SelectedItems.Count == 0) {
				return;
			}
			string[] names = new string[this.listView1.SelectedItems.Count];
			for (int i = 0; i < names.Length; i++) {
				names[i] = this.listView1.SelectedItems[i].Text;
			}
			FormDetails dlg = new FormDetails(this, m_mjSize, names, m_mode);
			dlg.Show();
		}

		private void CopyToolStripMenuItem_Click(object sender, EventArgs e) {
			if (this.listView1.SelectedItems.Count > 0) {
				this.copyInfo(this.listView1.SelectedItems[0].Text);
			}
		}

		private void ImgCopyToolStripMenuItem_Click(object sender, EventArgs e) {
			if (this.listView1.SelectedItems.Count > 0) {
				this.copyImage(this.listView1.SelectedItems[0].Text);
			}
		}

		/// <summary>
		/// 漢字情報をクリップボードへ
		/// </summary>
		public void copyInfo(string glyphName) {
			DataTable dt = m_dbu.EasySelectToDataTable("select * from mojiinfo where glyphName = @p0", glyphName);
			if (dt == null) {
				return;
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < MjListBox.Fields.GetLength(0); i++) {
				sb.AppendLine(MjListBox.Fields[i, 1] + "\t" + dt.Rows[0][MjListBox.Fields[i, 0]].ToString());
			}
			dt.Dispose();
			Clipboard.SetText(sb.ToString());
		}

		/// <summary>
		/// 漢字イメージをクリップボードへ
		/// </summary>
		public void copyImage(string glyphName) {
			Clipboard.SetImage(Program.makeGlyphImg(m_dbu, glyphName, COPY_IMAGE_SIZE, m_mjSize, true, null));
		}

		#region データ
		private const int IMAGE_SIZE = 64;
		private const int COPY_IMAGE_SIZE = 256;
		private DBUtility m_dbu = new DBUtility(KanjiiFinder.Properties.Settings.Default.DBConnectString);
		private string m_where;
		private string m_order;
		private FormDetails.MODE m_mode;
		private SizeF m_mjSize;
		#endregion
	}
}
