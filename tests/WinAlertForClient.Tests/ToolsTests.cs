/*
 * Unit tests for the CL_Tools helpers: splitting on a separator, comparing and formatting date
 * strings, trimming characters and quotes, splitting paths, three-digit character codes, string
 * encryption, and reading the OS name from the registry. Each expected value shows the exact edge
 * behavior that callers rely on.
 */
using System;
using Microsoft.Win32;
using Xunit;
using WinAlertForClient;

namespace WinAlertForClient.Tests
{
	public class ToolsTests
	{
		[Fact]
		public void GetOneData_SkipsSeparatorInQuotesAndUsesUpTextWithoutSeparator() {
			// The separator inside the quotes is skipped and the quotes are removed. The remainder
			// is trimmed and written back to tar.
			string tar = " \"a=b\" = c = d ";
			Assert.Equal("a=b", CL_Tools.GetOneData(ref tar, "="));
			Assert.Equal("c = d", tar);

			// With no separator, the whole trimmed text is returned and tar becomes empty.
			tar = " abc ";
			Assert.Equal("abc", CL_Tools.GetOneData(ref tar, ","));
			Assert.Equal("", tar);
		}

		[Fact]
		public void CompDateString_ComparesUnpaddedDatesAsDates() {
			Assert.Equal(0, CL_Tools.CompDateString("2026/1/5 9:3:0", "2026/01/05 09:03:00"));
			Assert.True(CL_Tools.CompDateString("2026/1/5 9:3:0", "2026/1/10 0:0:0") < 0);
			// Compared as strings, "12" would sort before "2"; compared as dates, December is
			// later.
			Assert.True(CL_Tools.CompDateString("2026/12/1 10:0:0", "2026/2/1 9:0:0") > 0);
		}

		/// <summary>
		/// Each typ code picks a format; an unknown code such as 999 gives "".
		/// </summary>
		[Theory]
		[InlineData(0, "2026/01/05 09:03:07")]
		[InlineData(1, "2026/01/05 09:03")]
		[InlineData(100, "2026/01/05")]
		[InlineData(101, "2026/01")]
		[InlineData(200, "2026/1/5 09:03:07")]
		[InlineData(201, "09:03")]
		[InlineData(999, "")]
		public void ConvDateString_EachTyp(int typ, string expected) {
			Assert.Equal(expected, CL_Tools.ConvDateString("2026/1/5 9:3:7", typ));
		}

		[Fact]
		public void CutString_ThreeModesAndCutQuotation() {
			// Mode 0 trims repeated characters from both ends, 1 only from the left, and 2 only
			// from the right.
			Assert.Equal("abc", CL_Tools.CutString("xxabcxx", "x", 0));
			Assert.Equal("abcxx", CL_Tools.CutString("xxabcxx", "x", 1));
			Assert.Equal("xxabc", CL_Tools.CutString("xxabcxx", "x", 2));

			Assert.Equal("abc", CL_Tools.CutQuotation(" 'abc' "));
			// Mismatched quote characters are left in place.
			Assert.Equal("\"abc'", CL_Tools.CutQuotation("\"abc'"));
		}

		[Fact]
		public void SplitFullFileName_BothForms() {
			string path = "", fname = "", ext = "";
			// The path keeps its trailing backslash. The three-argument form splits the extension
			// at the last dot, so "a.tar.gz" becomes "a.tar" and "gz".
			CL_Tools.SplitFullFileName(@"C:\dir\sub\a.tar.gz", ref path, ref fname);
			Assert.Equal(@"C:\dir\sub\", path);
			Assert.Equal("a.tar.gz", fname);

			CL_Tools.SplitFullFileName(@"C:\dir\sub\a.tar.gz", ref path, ref fname, ref ext);
			Assert.Equal(@"C:\dir\sub\", path);
			Assert.Equal("a.tar", fname);
			Assert.Equal("gz", ext);

			// Without a directory part, path is "".
			CL_Tools.SplitFullFileName("noPath.txt", ref path, ref fname);
			Assert.Equal("", path);
			Assert.Equal("noPath.txt", fname);
		}

		[Fact]
		public void DecimalCode_RoundTripAndWrappedForm() {
			// Each character becomes its three-digit decimal code: A=65, b=98, 1=49.
			string code = CL_Tools.ConvStringTo10ShinString("Ab1");
			Assert.Equal("065098049", code);
			Assert.Equal("Ab1", CL_Tools.Conv10ShinStringToString(code));
			Assert.Equal("Ab1", CL_Tools.Conv10ShinStringToString("*" + code + "x"));
			// A five-digit input does not decode and gives "".
			Assert.Equal("", CL_Tools.Conv10ShinStringToString("06509"));
		}

		[Fact]
		public void EncryptString_RoundTripAndWrongPasswordGivesEmpty() {
			string enc = CL_Tools.EncryptString("パスワード pw", "key-1");
			Assert.NotEqual("パスワード pw", enc);
			Assert.Equal("パスワード pw", CL_Tools.DecryptString(enc, "key-1"));
			// A wrong key gives "" instead of throwing.
			Assert.Equal("", CL_Tools.DecryptString(enc, "key-2"));
		}

		[Fact]
		public void GetOSName_GivesProductNameFromRegistry() {
			// Writing under HKEY_LOCAL_MACHINE needs administrator rights. The finally block
			// restores or removes the value even if the assert fails.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion")) {
				object old = key.GetValue("ProductName");
				key.SetValue("ProductName", "Windows テスト Pro");
				try {
					Assert.Equal("Windows テスト Pro", CL_Tools.GetOSName());
				}
				finally {
					if (old == null) {
						key.DeleteValue("ProductName");
					}
					else {
						key.SetValue("ProductName", old);
					}
				}
			}
		}

	}
}
