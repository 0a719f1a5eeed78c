using System;
using System.Windows.Forms;
using TorleVio.Dev.Common;

namespace KanjiiFinder {
	/// <summary>
	/// 同じ読み検索の読みを選ぶダイアログ
	/// </summary>
	public class FormYomiSelecter : Form {
		private CheckedListBox checkedListBox1;
		private Button buttonOK;
		private Button buttonCancel;

		/// <summary>
		/// yomiList は「,」区切りの読み
		/// </summary>
		public FormYomiSelecter(string iYomiList) {
			this.checkedListBox1 = new CheckedListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.checkedListBox1.CheckOnClick = true;
			this.checkedListBox1.Location = new System.Drawing.Point(8, 8);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(200, 160);
			this.checkedListBox1.Items.AddRange(iYomiList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			this.buttonOK.Location = new System.Drawing.Point(52, 176);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(133, 176);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.Text = "キャンセル";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(216, 209);
			this.Controls.Add(this.checkedListBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormYomiSelecter";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "読みの選択";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 選んだ読みの yomi テーブルへの条件 (例 yomi='カツ' or yomi='くず')
		/// </summary>
		public string YomiWhere {
			get {
				string where = "";
				foreach (object item in this.checkedListBox1.CheckedItems) {
					if (where != "") {
						where += " or ";
					}
					where += "yomi='" + item.ToString().Replace("'", "''") + "'";
				}
				return where;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e) {
			if (this.checkedListBox1.CheckedItems.Count == 0) {
				MsgBox.Show(this, "読みを選択してください。", "通知", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
