/*
 * xUnit tests pinning MelvavelUtility results: Shift-JIS lookup, fonts folder, EUDC registry
 * lookup, icons, numeric checks and path quoting; the EUDC test creates and removes its own
 * registry keys.
 */
using System.Drawing;
using Microsoft.Win32;
using TorleVio.Dev.Common;
using Xunit;

namespace Tests {
	public class LibraryTests {
		[Fact]
		public void Unicode2SjisGivesDoubleByteCodesOnly() {
			Assert.Equal(0x889Fu, MelvavelUtility.Unicode2Sjis('亜'));
			// A single-byte character such as 'A' yields 0 rather than its one-byte code.
			Assert.Equal(0u, MelvavelUtility.Unicode2Sjis('A'));
		}

		[Fact]
		public void FontsFolderComesFromShell32() {
			Assert.Equal("/usr/share/fonts", MelvavelUtility.GetFontsFolderPath());
		}

		[Fact]
		public void NowEudcFileAndItsValueCount() {
			// Passing false lets this cleanup succeed when the key is absent, so each run starts
			// from a known state.
			Registry.CurrentUser.DeleteSubKeyTree(@"EUDC\932", false);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"EUDC\932")) {
				key.SetValue("SystemDefaultEUDCFont", "EUDC.TTE");
				key.SetValue("MS Mincho", "EUDC2.TTE");
			}
			int count = 0;
			Assert.Equal("EUDC.TTE", MelvavelUtility.GetNowEudcFile(ref count));
			// The count covers both values written above, not only the default entry.
			Assert.Equal(2, count);
			Assert.Equal("EUDC.TTE", MelvavelUtility.GetNowEudcFile());
			// With no font linked, the key is absent.
			Registry.CurrentUser.DeleteSubKeyTree(@"EUDC\932");
			// The ref overload returns null here and sets the count back from 2 to 0.
			Assert.Null(MelvavelUtility.GetNowEudcFile(ref count));
			Assert.Equal(0, count);
		}

		[Fact]
		public void IconsLoad() {
			Assert.Equal(new Size(16, 16), MelvavelUtility.GetMelvavelIcon1().Size);
			Assert.Equal(new Size(16, 16), MelvavelUtility.GetMelvavelIcon2().Size);
		}

		[Fact]
		public void NumericAndLiteralPath() {
			Assert.True(MelvavelUtility.IsNumeric("-12.5"));
			Assert.False(MelvavelUtility.IsNumeric("12a"));
			Assert.Equal("\"/usr/share/fonts/a b.ttf\"", MelvavelUtility.MakeLiteralPath("/usr/share/fonts/a b.ttf"));
		}
	}
}
