/*
 * Shows a list of glyphs one page at a time. For the current page, it looks up the glyph's
 * mojiinfo row through DBUtility, fills MjListBox with that row and its radical entries, and draws
 * the glyph image sized to fit the panel. m_page is a 1-based index into m_glist, and the back,
 * next, first and last controls only move that index and then call showDetail again. The
 * related-glyph searches start from the current page's glyph. showYomiOnaji relies on the reading
 * list that showDetail saved, so showDetail must run first. The image is rebuilt after a drag
 * resize and after maximize or restore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TorleVio.Dev.Common;
using TorleVio.Dev.Common.DB;

namespace KanjiiFinder {
	public class FormDetails : Form {
		/// <summary>
		/// Inside this form, the mode only changes the window title. It is also passed to the forms
		/// that a re-search opens.
		/// </summary>
		public enum MODE {
			LIST,
			RUIJI,
			YOMIONAJI,
		}

		#region デザイナ

		private IContainer components;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabelPage;
		private Panel panel1;
		private PictureBox pictureBox1;
		private Button buttonNext;
		private Button buttonBack;
		private Label label1;
		private Label labelGlyphName;
		private MjListBox listBox1;
		private ToolTip toolTip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStripSplitButton toolStripSplitButton1;
		private ToolStripMenuItem toTopToolStripMenuItem;
		private ToolStripMenuItem toLastToolStripMenuItem;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem CopyToolStripMenuItem;
		private ContextMenuStrip contextMenuStrip2;
		private ToolStripMenuItem ImgCopyToolStripMenuItem;
		private ToolStripMenuItem ruijiToolStripMenuItem;
		private ToolStripMenuItem yomiOnajiToolStripMenuItem;

		/// <summary>
		/// 使用中のリソースを破棄
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDetails));
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabelPage = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
			this.toTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toLastToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.yomiOnajiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ruijiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ImgCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.CopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonBack = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.labelGlyphName = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.listBox1 = new MjListBox();
			this.statusStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.contextMenuStrip2.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabelPage,
				this.toolStripSplitButton1,
				this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 371);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(695, 24);
			this.statusStrip1.TabIndex = 0;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabelPage
			// 
			this.toolStripStatusLabelPage.AutoSize = false;
			this.toolStripStatusLabelPage.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabelPage.Margin = new System.Windows.Forms.Padding(2, 3, 0, 2);
			this.toolStripStatusLabelPage.Name = "toolStripStatusLabelPage";
			this.toolStripStatusLabelPage.Size = new System.Drawing.Size(80, 19);
			this.toolStripStatusLabelPage.Text = "0/0 件";
			this.toolStripStatusLabelPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// toolStripSplitButton1
			// 
			this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripSplitButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toTopToolStripMenuItem,
				this.toLastToolStripMenuItem,
				this.yomiOnajiToolStripMenuItem,
				this.ruijiToolStripMenuItem});
			this.toolStripSplitButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton1.Image")));
			this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitButton1.Margin = new System.Windows.Forms.Padding(2, 2, 0, 0);
			this.toolStripSplitButton1.Name = "toolStripSplitButton1";
			this.toolStripSplitButton1.Size = new System.Drawing.Size(72, 22);
			this.toolStripSplitButton1.Text = "類似文字";
			this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
			// 
			// toTopToolStripMenuItem
			// 
			this.toTopToolStripMenuItem.Name = "toTopToolStripMenuItem";
			this.toTopToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.toTopToolStripMenuItem.Text = "先頭へ移動";
			this.toTopToolStripMenuItem.Click += new System.EventHandler(this.toTopToolStripMenuItem_Click);
			// 
			// toLastToolStripMenuItem
			// 
			this.toLastToolStripMenuItem.Name = "toLastToolStripMenuItem";
			this.toLastToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.toLastToolStripMenuItem.Text = "最終へ移動";
			this.toLastToolStripMenuItem.Click += new System.EventHandler(this.toLastToolStripMenuItem_Click);
			// 
			// yomiOnajiToolStripMenuItem
			// 
			this.yomiOnajiToolStripMenuItem.Name = "yomiOnajiToolStripMenuItem";
			this.yomiOnajiToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.yomiOnajiToolStripMenuItem.Text = "同じ読みの文字を検索...";
			this.yomiOnajiToolStripMenuItem.Click += new System.EventHandler(this.yomiOnajiToolStripMenuItem_Click);
			// 
			// ruijiToolStripMenuItem
			// 
			this.ruijiToolStripMenuItem.Name = "ruijiToolStripMenuItem";
			this.ruijiToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.ruijiToolStripMenuItem.Text = "類似文字を検索...";
			this.ruijiToolStripMenuItem.Click += new System.EventHandler(this.ruijiToolStripMenuItem_Click);
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.ForeColor = System.Drawing.Color.Salmon;
			this.toolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(20, 3, 0, 2);
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(404, 19);
			this.toolStripStatusLabel1.Text = "漢字イメージ右クリック「イメージをコピー」でクリップボードにコピー";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Location = new System.Drawing.Point(328, 7);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(360, 360);
			this.panel1.TabIndex = 5;
			// 
			// pictureBox1
			// 
			this.pictureBox1.ContextMenuStrip = this.contextMenuStrip2;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(223, 186);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// contextMenuStrip2
			// 
			this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ImgCopyToolStripMenuItem});
			this.contextMenuStrip2.Name = "contextMenuStrip1";
			this.contextMenuStrip2.Size = new System.Drawing.Size(215, 48);
			// 
			// ImgCopyToolStripMenuItem
			// 
			this.ImgCopyToolStripMenuItem.Name = "ImgCopyToolStripMenuItem";
			this.ImgCopyToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.ImgCopyToolStripMenuItem.Text = "漢字イメージをコピー(&C)";
			this.ImgCopyToolStripMenuItem.Click += new System.EventHandler(this.ImgCopyToolStripMenuItem_Click);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.CopyToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(188, 26);
			// 
			// CopyToolStripMenuItem
			// 
			this.CopyToolStripMenuItem.Name = "CopyToolStripMenuItem";
			this.CopyToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
			this.CopyToolStripMenuItem.Text = "漢字情報をコピー(&I)";
			this.CopyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItem_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point(233, 7);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(89, 31);
			this.buttonNext.TabIndex = 3;
			this.buttonNext.Text = "次頁へ(&N) ≫";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonBack
			// 
			this.buttonBack.Location = new System.Drawing.Point(138, 7);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Size = new System.Drawing.Size(89, 31);
			this.buttonBack.TabIndex = 2;
			this.buttonBack.Text = "≪ 前頁へ(&B)";
			this.buttonBack.UseVisualStyleBackColor = true;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(4, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "漢字番号:";
			// 
			// labelGlyphName
			// 
			this.labelGlyphName.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelGlyphName.Location = new System.Drawing.Point(65, 16);
			this.labelGlyphName.Name = "labelGlyphName";
			this.labelGlyphName.Size = new System.Drawing.Size(67, 12);
			this.labelGlyphName.TabIndex = 1;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 3000;
			this.toolTip1.InitialDelay = 200;
			this.toolTip1.ReshowDelay = 100;
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox1.ContextMenuStrip = this.contextMenuStrip1;
			this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.listBox1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(6, 45);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(314, 323);
			this.listBox1.TabIndex = 4;
			// 
			// FormDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(695, 395);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.labelGlyphName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.buttonBack);
			this.MinimumSize = new System.Drawing.Size(500, 220);
			this.Name = "FormDetails";
			this.Text = "KanjiFinder [詳細情報]";
			this.Load += new System.EventHandler(this.FormDetails_Load);
			this.ResizeBegin += new System.EventHandler(this.FormDetails_ResizeBegin);
			this.ResizeEnd += new System.EventHandler(this.FormDetails_ResizeEnd);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.contextMenuStrip2.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region コンストラクタ関連

		/// <summary>
		/// The names are copied one by one into a new array, so later changes to the caller's array
		/// do not affect paging. Fields are set before InitializeComponent so that Load can rely on
		/// them.
		/// </summary>
		public FormDetails(FormList iParent, SizeF iMjSize, string[] iGlyphNames, MODE iMode) {
			m_parent = iParent;
			m_mjSize = iMjSize;
			m_glist = new string[iGlyphNames.Length];
			for (int i = 0; i < iGlyphNames.Length; i++) {
				m_glist[i] = iGlyphNames[i];
			}
			m_mode = iMode;
			InitializeComponent();
		}

		/// <summary>
		/// Each form creates its own DBUtility from the configured connection string, and every
		/// query in this form goes through it.
		/// </summary>
		private DBUtility m_dbu = new DBUtility(KanjiiFinder.Properties.Settings.Default.DBConnectString);

		#endregion

		#region フォームイベント

		/// <summary>
		/// 起動
		/// </summary>
		private void FormDetails_Load(object sender, EventArgs e) {
			// アイコン設定
			this.Icon = MelvavelUtility.GetMelvavelIcon1();
			// コントロール設定
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.panel1.AutoScroll = true;
			// In LIST mode the designer title stays as it is. The other two modes replace only the
			// bracketed word.
			switch (m_mode) {
			    case FormDetails.MODE.RUIJI:
					this.Text = this.Text.Replace("詳細情報", "類似文字表示");
				    break;
				case FormDetails.MODE.YOMIONAJI:
					this.Text = this.Text.Replace("詳細情報", "同じ読みの文字表示");
				    break;
			} 
			// 詳細表示
			m_page = 1;
			this.showDetail();
		}

		/// <summary>
		/// 前頁ボタンClick
		/// </summary>
		private void buttonBack_Click(object sender, EventArgs e) {
			// Together with showDetail's visibility flags, this keeps m_page within
			// 1..m_glist.Length.
			if (buttonBack.Visible && m_page > 1) {
				m_page--;
				this.showDetail();
			}
		}

		/// <summary>
		/// 次頁ボタンClick
		/// </summary>
		private void buttonNext_Click(object sender, EventArgs e) {
			if (buttonNext.Visible && m_page < m_glist.Length) {
				m_page++;
				this.showDetail();
			}
		}

		/// <summary>
		/// リサイズ開始
		/// </summary>
		private void FormDetails_ResizeBegin(object sender, EventArgs e) {
			// The panel is hidden during a drag so the image is not left showing at intermediate
			// sizes. Redraw makes it visible again.
			this.panel1.Visible = false;
		}

		/// <summary>
		/// リサイズ終了
		/// </summary>
		private void FormDetails_ResizeEnd(object sender, EventArgs e) {
			this.Redraw();
		}

		/// <summary>
		/// Maximize and restore do not raise ResizeBegin or ResizeEnd, so system commands (0x112)
		/// are caught here. The low four bits of wParam are masked off before comparing.
		/// base.WndProc runs first so the panel already has its new size when Redraw measures it.
		/// </summary>
		protected override void WndProc(ref Message m) {
		    const int SC_MAXIMIZE = 0xF030;
			const int SC_RESTORE = 0xF120;

			if (m.Msg == 0x112) {
				int cmd = m.WParam.ToInt32() & 0xFFF0;
				switch (cmd) {
				    case SC_RESTORE:
						base.WndProc(ref m);
						this.Redraw();
				        return;
					case SC_MAXIMIZE:
						base.WndProc(ref m);
						this.Redraw();
				        return;
				}
			}
			
			base.WndProc(ref m);
		}

		/// <summary>
		/// 再描画
		/// </summary>
		protected void Redraw() {
			// The previous bitmap is disposed before it is replaced, which releases its resources.
			if (this.pictureBox1.Image != null) {
				this.pictureBox1.Image.Dispose();
			}
			// Only the image is rebuilt; the list is not queried again. The side length is the
			// panel's smaller dimension, so a 360x300 panel gives 300.
			this.pictureBox1.Image = Program.makeGlyphImg(this.m_dbu, m_glist[m_page - 1], Math.Min(this.panel1.Width, this.panel1.Height), m_mjSize, true, null);
			this.pictureBox1.Refresh();
			this.panel1.Visible = true;
		}

		/// <summary>
		/// 類似検索 (メニュー)
		/// </summary>
		private void ruijiToolStripMenuItem_Click(object sender, EventArgs e) {
			this.showRuiji();
		}

		/// <summary>
		/// 類似検索 (ボタン)
		/// </summary>
		private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e) {
			this.showRuiji();
		}

		/// <summary>
		/// 同じ読み検索
		/// </summary>
		private void yomiOnajiToolStripMenuItem_Click(object sender, EventArgs e) {
			this.showYomiOnaji();
		}

		/// <summary>
		/// 先頭へ
		/// </summary>
		private void toTopToolStripMenuItem_Click(object sender, EventArgs e) {
			m_page = 1;
			this.showDetail();
		}

		/// <summary>
		/// 最終へ
		/// </summary>
		private void toLastToolStripMenuItem_Click(object sender, EventArgs e) {
			m_page = m_glist.Length;
			this.showDetail();
		}

		/// <summary>
		/// コピー
		/// </summary>
		private void CopyToolStripMenuItem_Click(object sender, EventArgs e) {
			// With no parent form, nothing is copied.
			if (m_parent == null) {
				return;
			}
			m_parent.copyInfo(m_glist[m_page - 1]);
		}

		/// <summary>
		/// イメージコピー
		/// </summary>
		private void ImgCopyToolStripMenuItem_Click(object sender, EventArgs e) {
			if (m_parent == null) {
				return;
			}
			m_parent.copyImage(m_glist[m_page - 1]);
		}

		#endregion

		#region 表示編集

		/// <summary>
		/// 詳細表示
		/// </summary>
		protected void showDetail() {
			// Pages are 1-based, so page 3 shows m_glist[2].
			string glyphName = m_glist[m_page - 1];

			// mojiinfo 取得
			DataTable dt = m_dbu.EasySelectToDataTable("mojiinfo", "glyphName = '" + escapeSql(glyphName) + "'", "");
			// A null result leaves the labels, buttons and list showing the previous page.
			// Otherwise at least one row is read as Rows[0].
			if (dt == null) {
				return;
			}

			this.labelGlyphName.Text = dt.Rows[0]["glyphIndex"].ToString();
			this.toolStripStatusLabelPage.Text = m_page.ToString() + "/" + m_glist.Length.ToString() + " 頁";

			// The flags are recomputed on every page. For page 1 of 5, back is hidden, first is
			// disabled, and next and last are available.
			this.buttonBack.Visible = (m_page > 1);
			this.buttonNext.Visible = (m_page < m_glist.Length);
			this.toTopToolStripMenuItem.Enabled = (m_page > 1);
			this.toLastToolStripMenuItem.Enabled = (m_page < m_glist.Length);

			// This value is kept for showYomiOnaji, which offers these readings in its dialog.
			this.m_saveYomiList = dt.Rows[0]["yomiList"].ToString();

			this.listBox1.SetDatas(dt.Rows[0]);

			// 部首
			this.listBox1.ResetBusyuData();
			DataTable busyu = m_dbu.EasySelectToDataTable("busyu", "code=" + dt.Rows[0]["busyuNo"].ToString(), "seq");
			if (busyu != null) {
				for (int i = 0; i < busyu.Rows.Count; i++) {
					this.listBox1.SetBusyuData(
						Convert.FromBase64String(busyu.Rows[i]["image"].ToString()), busyu.Rows[i]["name"].ToString());
				}
				busyu.Dispose();
			}

			// 画像の再描画
			if (this.pictureBox1.Image != null) {
				this.pictureBox1.Image.Dispose();
			}
			// This repeats Redraw's steps, using the name already read for this page.
			this.pictureBox1.Image = Program.makeGlyphImg(this.m_dbu, glyphName, Math.Min(this.panel1.Width, this.panel1.Height), m_mjSize, true, null);
			this.pictureBox1.Refresh();
		}

		public ToolTip GetToolTip() {
			return this.toolTip1;
		}

		#endregion


		#region 再検索関連

		/// <summary>
		/// 類似文字を検索
		/// </summary>
		protected void showRuiji() {
			// m_glyphList is a field reused across searches, so it is emptied before collecting.
			this.m_glyphList.Clear();
			string glyphName = m_glist[m_page - 1];
			// mojiinfo 取得
			DataTable dt = m_dbu.EasySelectToDataTable("mojiinfo", "glyphName = '" + escapeSql(glyphName) + "'", "");
			DataTable pdt = null;
			if (dt != null) {
				Cursor.Current = Cursors.WaitCursor;
				// Unicode
				if (dt.Rows[0]["ucs"].ToString() != "" ) {
					// Unicodeが一致するもの
					pdt = m_dbu.EasySelectToDataTable("mojiinfo", "ucs = '" + escapeSql(dt.Rows[0]["ucs"].ToString()) + "'", "");
					if (pdt != null) {
						for (int i = 0; i < pdt.Rows.Count; i++) {
							this.AddGlyphList(pdt.Rows[i]["glyphName"].ToString());
						}
						pdt.Dispose();
					}
				}
				// JISX0213
				if (dt.Rows[0]["jisx0213"].ToString() != "") {
					// JISX0213が一致するもの
					pdt = m_dbu.EasySelectToDataTable("mojiinfo", "jisx0213 = '" + escapeSql(dt.Rows[0]["jisx0213"].ToString()) + "'", "");
					if (pdt != null) {
						for (int i = 0; i < pdt.Rows.Count; i++) {
							this.AddGlyphList(pdt.Rows[i]["glyphName"].ToString());
						}
						pdt.Dispose();
					}
				}
				// 康熙辞典
				if (dt.Rows[0]["kougiJiten"].ToString() != "") {
					// 康熙辞典が一致するもの
					pdt = m_dbu.EasySelectToDataTable("mojiinfo", "kougiJiten = '" + escapeSql(dt.Rows[0]["kougiJiten"].ToString()) + "'", "");
					if (pdt != null) {
						for (int i = 0; i < pdt.Rows.Count; i++) {
							this.AddGlyphList(pdt.Rows[i]["glyphName"].ToString());
						}
						pdt.Dispose();
					}
				}
				// 新大字典
				if (dt.Rows[0]["shindaiJiten"].ToString() != "") {
					// 新大字典が一致するもの
					pdt = m_dbu.EasySelectToDataTable("mojiinfo", "shindaiJiten = " + dt.Rows[0]["shindaiJiten"].ToString(), "");
					if (pdt != null) {
						for (int i = 0; i < pdt.Rows.Count; i++) {
							this.AddGlyphList(pdt.Rows[i]["glyphName"].ToString());
						}
						pdt.Dispose();
					}
				}
				// 大漢和辞典
				if (dt.Rows[0]["daikanwa"].ToString() != "") {
					// 大漢和辞典が一致するもの
					if (dt.Rows[0]["daikanwaHo"].ToString() == "") {
						pdt = m_dbu.EasySelectToDataTable("mojiinfo", "daikanwa = " + dt.Rows[0]["daikanwa"].ToString() + " and daikanwaHo is null", "");
					} else {
						pdt = m_dbu.EasySelectToDataTable("mojiinfo", "daikanwa = " + dt.Rows[0]["daikanwa"].ToString() + " and daikanwaHo is not null", "");
					}
					if (pdt != null) {
						for (int i = 0; i < pdt.Rows.Count; i++) {
							this.AddGlyphList(pdt.Rows[i]["glyphName"].ToString());
						}
						pdt.Dispose();
					}
				}
				Cursor.Current = Cursors.Default;

				dt.Dispose();
				// A list of one entry means no glyph beyond a single match was found, and the code
				// treats that as nothing found.
				if (this.m_glyphList.Count > 1) {
					string[] glCollection = new string[this.m_glyphList.Count];
					// This builds glyphName='a' or glyphName='b' and so on, prefixed with "where "
					// for FormList.
					string where = "";
					for (int i = 0; i < this.m_glyphList.Count; i++) {
						glCollection[i] = this.m_glyphList[i];
						if (where != "") {
							where += " or ";
						}
						where += "glyphName='" + escapeSql(this.m_glyphList[i]) + "'";
					}
					this.showRefind("where " + where, glCollection, MODE.RUIJI, KanjiiFinder.Properties.Settings.Default.isRuijiRefindDetail);
				} else {
					MsgBox.Show(this, "類似の文字は見つかりません。", "通知", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// 漢字の読みが同じ文字を検索
		/// </summary>
		protected void showYomiOnaji() {
			// An empty saved reading list skips the dialog, leaves rowCnt at 0 and ends in the
			// not-found message.
			this.m_glyphList.Clear();
			int rowCnt = 0;
			string selectTables = "";

			// 漢字の読みを含む文字を取得
			if (this.m_saveYomiList.Length > 0) {
				FormYomiSelecter dlg = new FormYomiSelecter(m_saveYomiList);
				if (dlg.ShowDialog() == DialogResult.OK) {
					Cursor.Current = Cursors.WaitCursor;
					// The dialog's condition is inserted as is. The resulting join string is also
					// what FormList receives as its filter.
					selectTables = "inner join (select DISTINCT glyphName from yomi where " + dlg.YomiWhere;
					selectTables += ") as ym on mj.glyphName = ym.glyphName ";
					dlg.Dispose();
					string selectString = "select count(*) as cnt from mojiinfo as mj " + selectTables;
					// Rows are counted first. Glyph names are fetched only when the detail setting
					// is on, because FormList runs its own query from selectTables.
					rowCnt = m_dbu.GetRowCount(selectString);
					if (rowCnt > 0 && KanjiiFinder.Properties.Settings.Default.isYomiRefindDetail) {
						selectString = "select mj.glyphName from mojiinfo as mj " + selectTables;
						DataTable dt = m_dbu.EasySelectToDataTable(selectString);
						if (dt != null) {
							foreach(DataRow dr in dt.Rows) {
								this.m_glyphList.Add(dr["glyphName"].ToString());
							}
							dt.Dispose();
						}
					} 
					Cursor.Current = Cursors.Default;
				} else {
					dlg.Dispose();
					return;
				}
			}

			// The test uses the row count, not m_glyphList. With the detail setting off, the name
			// array is empty and only the join string matters.
			if (rowCnt > 1) {
				string[] glCollection = new string[this.m_glyphList.Count];
				for (int i = 0; i < this.m_glyphList.Count; i++) {
					glCollection[i] = this.m_glyphList[i];
				}
				this.showRefind(selectTables, glCollection, MODE.YOMIONAJI, KanjiiFinder.Properties.Settings.Default.isYomiRefindDetail);
			} else {
				MsgBox.Show(this, "同じ読みの文字は見つかりません。", "通知", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// 再検索した結果を表示
		/// </summary>
		/// <param name="iWhere">glyphName の select where文</param>
		/// <param name="iGlyphNames">対象のglyphName一覧</param>
		/// <param name="iMode">動作モード</param>
		/// <param name="iIsDetail">詳細表示か</param>
		private void showRefind(string iWhere, string[] iGlyphNames, MODE iMode, bool iIsDetail) {
			// Both windows open modeless. A new details form shares this form's parent and glyph
			// size.
			if (iIsDetail) {
				FormDetails dlg = new FormDetails(m_parent, m_mjSize, iGlyphNames, iMode);
				dlg.Show();
			} else {
				FormList dlg = new FormList(iWhere, "mj.glyphName", iMode);
				dlg.Show();
			}
		}

		/// <summary>
		///類似文字リストに **追加** 
		/// </summary>
		/// <param name="iGlyph"></param>
		protected void AddGlyphList(string iGlyph) {
			// This is a linear scan using the culture-sensitive String.CompareTo, applied once per
			// candidate.
			bool found = false;
			foreach (string s in this.m_glyphList) {
				if (s.CompareTo(iGlyph) == 0) {
					found = true;
					break;
				}
			}
			if (! found) {
				this.m_glyphList.Add(iGlyph);
			}
		}

		/// <summary>
		/// SQL文字列リテラル用のエスケープ
		/// </summary>
		private static string escapeSql(string iValue) {
			// It doubles single quotes; null is returned unchanged.
			return (iValue == null) ? iValue : iValue.Replace("'", "''");
		}
		#endregion

		#region オーバーライド

		/// <summary>
		/// 閉じられる
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosing(CancelEventArgs e) {
			// The radical data and the collected glyph names are cleared before the form closes.
			this.listBox1.ResetBusyuData();

			this.m_glyphList.Clear();
			base.OnClosing(e);
		}

		#endregion

		#region データ
		private int m_page = 1;
		private List<string> m_glyphList = new List<string>();
		/// <summary>
		/// This holds the current page's readings and stays empty until showDetail has run.
		/// </summary>
		private string m_saveYomiList = "";

		private FormList m_parent;
		/// <summary>
		/// The glyph size is passed unchanged to makeGlyphImg and to any details form opened by a
		/// re-search.
		/// </summary>
		protected SizeF m_mjSize;
		private string[] m_glist;
		private MODE m_mode;
		#endregion
	}
}
