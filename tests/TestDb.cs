using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorleVio.Dev.Common.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	/// <summary>
	/// Databases made from the shipped schema and sample, and helpers to drive the forms.
	/// </summary>
	static class TestDb {
		public const string Font = "/usr/share/fonts/truetype/ipamj/ipamjm.ttf";
		static string imported;

		/// <summary>A new database with the schema and the sample characters, no glyphs yet.</summary>
		public static string Create() {
			string conn = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			using (DBUtility dbu = new DBUtility(conn)) {
				foreach (string file in new[] { "schema.sql", "sample.sql" }) {
					dbu.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", file)));
				}
			}
			return conn;
		}

		/// <summary>One database with the glyphs imported by IpaGlyph2DB, which KanjiiFinder's settings point at.</summary>
		public static string Imported {
			get {
				if (imported == null) {
					imported = Create();
					Assert.Equal(0, IpaGlyph2DB.Program.Main(new[] { Font, imported }));
					KanjiiFinder.Properties.Settings.Default["DBConnectString"] = imported;
				}
				return imported;
			}
		}

		public static Control Ctl(Control parent, string name) {
			return parent.Controls.Find(name, true).Single();
		}

		public static ToolStripItem Item(Form form, string name) {
			ToolStripItemCollection items = ((StatusStrip)Ctl(form, "statusStrip1")).Items;
			return items[name] ?? ((ToolStripSplitButton)items["toolStripSplitButton1"]).DropDownItems[name];
		}

		/// <summary>The forms that the action opens.</summary>
		public static Form[] NewForms(Action act) {
			Form[] before = Application.OpenForms.Cast<Form>().ToArray();
			act();
			return Application.OpenForms.Cast<Form>().Except(before).ToArray();
		}

		/// <summary>
		/// Runs the action; each modal dialog that it shows gets the next step. Returns the dialogs' titles.
		/// </summary>
		public static string[] Dialogs(Action act, params Action<Form>[] steps) {
			var seen = new System.Collections.Generic.List<string>();
			Form last = null;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (top == null || top == last) {
					return;
				}
				last = top;
				// A dialog beyond the steps is closed, so that the test fails instead of waiting.
				Action<Form> step = (seen.Count < steps.Length) ? steps[seen.Count] : Close;
				seen.Add(top.Text);
				top.BeginInvoke((Action)(() => step(top)));
			};
			timer.Start();
			try {
				act();
			} finally {
				timer.Dispose();
			}
			return seen.ToArray();
		}

		public static void Close(Form dialog) {
			dialog.Close();
		}
	}
}
