using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using KanjiiFinder;
using TorleVio.Dev.Common.DB;
using Xunit;
using static Tests.TestDb;

namespace Tests {
	public class FinderTests : IDisposable {
		// Sorted by glyphName: 々 喝 渇 葛 葛 褐 辺
		static readonly string[] All = { "mj000001", "mj008468", "mj015525", "mj022335", "mj022336", "mj024062", "mj025758" };

		public FinderTests() {
			Assert.NotNull(Imported);
		}

		public void Dispose() {
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) {
				form.Dispose();
			}
		}

		static ListView Lv(Form list) {
			return (ListView)Ctl(list, "listView1");
		}

		static string[] Names(Form list) {
			return Lv(list).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		static FormList ShowList() {
			FormList list = new FormList("", "mj.glyphName", FormDetails.MODE.LIST);
			list.Show();
			return list;
		}

		/// <summary>Selects the items and opens them, as a double-click or Enter does.</summary>
		static FormDetails Open(FormList list, params int[] indexes) {
			foreach (int i in indexes) {
				Lv(list).Items[i].Selected = true;
			}
			MethodInfo activate = typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance);
			return (FormDetails)NewForms(() => activate.Invoke(Lv(list), new object[] { EventArgs.Empty })).Single();
		}

		static string Page(Form details) {
			return Item(details, "toolStripStatusLabelPage").Text;
		}

		static void Ok(Form dialog) {
			((Button)Ctl(dialog, "buttonOK")).PerformClick();
		}

		[Fact]
		public void StartListsAllCharacters() {
			string[] names = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) => {
				FormList list = Application.OpenForms.OfType<FormList>().FirstOrDefault();
				if (list != null) {
					timer.Stop();
					names = Names(list);
					Assert.Equal("7 件", list.Controls.OfType<StatusStrip>().Single().Items[0].Text);
					list.Close();
				}
			};
			timer.Start();
			KanjiiFinder.Program.Main();
			timer.Dispose();
			Assert.Equal(All, names);
		}

		[Fact]
		public void PagesThroughTheDetails() {
			FormDetails details = Open(ShowList(), 3, 4, 6);
			Control back = Ctl(details, "buttonBack"), next = Ctl(details, "buttonNext");
			Assert.Equal("1/3 頁", Page(details));
			Assert.Equal("23477", Ctl(details, "labelGlyphName").Text);
			Assert.Equal(new[] { false, true }, new[] { back.Visible, next.Visible });
			Assert.False(Item(details, "toTopToolStripMenuItem").Enabled);
			// Its information, with its radical as the last line.
			ListBox info = (ListBox)Ctl(details, "listBox1");
			Assert.Equal("文字図形名 mj022335", info.Items[0].ToString());
			Assert.Equal("部首 くさかんむり", info.Items[info.Items.Count - 1].ToString());

			((Button)next).PerformClick();
			Assert.Equal("2/3 頁", Page(details));
			Assert.Equal("23478", Ctl(details, "labelGlyphName").Text);
			Assert.Equal(new[] { true, true }, new[] { back.Visible, next.Visible });

			Item(details, "toLastToolStripMenuItem").PerformClick();
			Assert.Equal("3/3 頁", Page(details));
			Assert.Equal(new[] { true, false }, new[] { back.Visible, next.Visible });
			Assert.Equal("部首 しんにょう", info.Items[info.Items.Count - 1].ToString());
			Assert.Single(info.Items.Cast<object>(), i => i.ToString().StartsWith("部首 "));

			((Button)back).PerformClick();
			Assert.Equal("2/3 頁", Page(details));
			Item(details, "toTopToolStripMenuItem").PerformClick();
			Assert.Equal("1/3 頁", Page(details));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FindsSimilarCharacters(bool detail) {
			KanjiiFinder.Properties.Settings.Default["isRuijiRefindDetail"] = detail;
			FormDetails details = Open(ShowList(), 3);
			Form found = NewForms(() => ((ToolStripSplitButton)Item(details, "toolStripSplitButton1")).PerformButtonClick()).Single();
			if (detail) {
				Assert.IsType<FormDetails>(found);
				Assert.Equal("1/2 頁", Page(found));
			} else {
				Assert.Equal(new[] { "mj022335", "mj022336" }, Names(found));
			}
			Assert.Contains("類似文字表示", found.Text);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FindsCharactersWithTheSameReading(bool detail) {
			KanjiiFinder.Properties.Settings.Default["isYomiRefindDetail"] = detail;
			FormDetails details = Open(ShowList(), 2);
			Form[] opened = null;
			string[] dialogs = Dialogs(() => opened = NewForms(() => Item(details, "yomiOnajiToolStripMenuItem").PerformClick()),
				Ok, Close,
				dialog => { ((CheckedListBox)Ctl(dialog, "checkedListBox1")).SetItemChecked(0, true); Ok(dialog); });
			// OK with nothing ticked is refused with a message; then カツ is ticked.
			Assert.Equal(new[] { "読みの選択", "通知", "読みの選択" }, dialogs);
			Form found = opened.Single(f => !(f is FormYomiSelecter));
			if (detail) {
				Assert.IsType<FormDetails>(found);
				Assert.Equal("1/5 頁", Page(found));
			} else {
				Assert.Equal(new[] { "mj008468", "mj015525", "mj022335", "mj022336", "mj024062" }, Names(found));
			}
			Assert.Contains("同じ読みの文字表示", found.Text);
		}

		[Fact]
		public void ReportsWhenNothingSimilarOrSameReadingIsFound() {
			FormDetails details = Open(ShowList(), 0);
			foreach (string menu in new[] { "ruijiToolStripMenuItem", "yomiOnajiToolStripMenuItem" }) {
				Form[] opened = null;
				Assert.Equal(new[] { "通知" }, Dialogs(() => opened = NewForms(() => Item(details, menu).PerformClick()), Close));
				Assert.DoesNotContain(opened, f => f is FormDetails || f is FormList);
			}
		}

		[Fact]
		public void YomiWhereHoldsTheTickedReadings() {
			using (FormYomiSelecter dialog = new FormYomiSelecter("カツ,く'ず,かずら")) {
				CheckedListBox readings = (CheckedListBox)Ctl(dialog, "checkedListBox1");
				Assert.Equal(3, readings.Items.Count);
				readings.SetItemChecked(0, true);
				readings.SetItemChecked(1, true);
				Assert.Equal("yomi='カツ' or yomi='く''ず'", dialog.YomiWhere);
			}
		}

		[Fact]
		public void CopiesInformationAndImage() {
			FormList list = ShowList();
			FormDetails details = Open(list, 0);
			Ctl(details, "listBox1").ContextMenuStrip.Items["CopyToolStripMenuItem"].PerformClick();
			string text = Clipboard.GetText();
			Assert.Contains("文字図形名\tmj000001", text);
			Assert.Contains("漢字番号\t2006", text);
			Assert.Contains("JIS X 0213\t1-1-25", text);

			// Mono's clipboard does not hand images back, so only their presence is seen.
			Clipboard.Clear();
			Lv(list).ContextMenuStrip.Items[1].PerformClick();
			Assert.True(Clipboard.ContainsImage());
		}

		[Fact]
		public void RedrawsTheGlyphToTheNewSize() {
			FormDetails details = Open(ShowList(), 0);
			PictureBox picture = (PictureBox)Ctl(details, "pictureBox1");
			Control panel = Ctl(details, "panel1");
			MethodInfo wndProc = typeof(FormDetails).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (int command in new[] { 0xF030, 0xF120 }) {    // SC_MAXIMIZE, SC_RESTORE
				details.ClientSize = new Size(details.ClientSize.Width + 100, details.ClientSize.Height + 100);
				Assert.NotEqual(Math.Min(panel.Width, panel.Height), picture.Image.Width);
				wndProc.Invoke(details, new object[] { Message.Create(details.Handle, 0x112, (IntPtr)command, IntPtr.Zero) });
				Assert.Equal(Math.Min(panel.Width, panel.Height), picture.Image.Width);
			}
		}

		static int LeftmostInk(Bitmap image, Color ink) {
			for (int x = 0; x < image.Width; x++) {
				for (int y = 0; y < image.Height; y++) {
					if (image.GetPixel(x, y).ToArgb() == ink.ToArgb()) {
						return x;
					}
				}
			}
			return -1;
		}

		[Fact]
		public void GlyphImageIsDrawnFromTheStoredRows() {
			SizeF mjSize = new SizeF(1980, 1966);
			using (DBUtility dbu = new DBUtility(Imported)) {
				// With the offset 々 sits in the mjbox (317 of 1980 from the left); without it, from its own min.
				using (Bitmap image = KanjiiFinder.Program.makeGlyphImg(dbu, "mj000001", 198, mjSize, true, null)) {
					Assert.Equal(new Size(198, 198), image.Size);
					Assert.InRange(LeftmostInk(image, Color.Black), 30, 33);
				}
				using (Bitmap image = KanjiiFinder.Program.makeGlyphImg(dbu, "mj000001", 198, mjSize, false, Brushes.Red)) {
					Assert.InRange(LeftmostInk(image, Color.Red), 0, 3);
				}
				using (Bitmap image = KanjiiFinder.Program.makeGlyphImg(dbu, "mj999999", 198, mjSize, true, null)) {
					Assert.Equal(-1, LeftmostInk(image, Color.Black));
				}
			}
		}
	}
}
