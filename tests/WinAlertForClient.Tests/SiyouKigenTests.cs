/*
 * Tests for writing and reading the usage-period file. The file sits at one fixed machine-wide
 * path, so each instance keeps any existing copy in memory, removes it, and puts it back when
 * disposed. A return of -1 from ReadSiyouKigenFile means the period is over or the file is not
 * accepted.
 */
using System;
using System.IO;
using Xunit;
using WinAlertForClient;

namespace WinAlertForClient.Tests
{
	/// 使用期限ファイル。テストの前にあったファイルは最後に元に戻し、テストが作ったファイルは消す。
	public class SiyouKigenTests : IDisposable
	{
		static readonly string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
			+ "\\Temp\\{be470926-cbf1-4ab4-8c24-581a5d4f9663}\\index.dat";
		byte[] saved;
		CL_myConfigIO io = new CL_myConfigIO();

		public SiyouKigenTests() {
			if (File.Exists(path)) {
				saved = File.ReadAllBytes(path);
				File.Delete(path);
			}
		}

		public void Dispose() {
			// File.Delete does nothing when the file is missing, so this also works when a test
			// created no file.
			File.Delete(path);
			if (saved != null) {
				File.WriteAllBytes(path, saved);
			}
		}

		[Fact]
		public void NoFile_FirstCallWritesItAndReturns0() {
			Assert.Equal(0, io.ReadSiyouKigenFile());
			Assert.True(File.Exists(path));
			Assert.Equal(0, io.ReadSiyouKigenFile());
		}

		[Fact]
		public void FirstUseOlderThanOneMonth_ReturnsMinus1() {
			// One month and one day ago is just past a one-month limit.
			CL_Global.FirstExecDT = DateTime.Now.AddMonths(-1).AddDays(-1).ToString();
			Assert.Equal(0, io.WriteSiyouKigenFile(false));
			Assert.Equal(-1, io.ReadSiyouKigenFile());
		}

		[Fact]
		public void FileNotWrittenWithTheseKeys_ReturnsMinus1() {
			io.WriteSiyouKigenFile(false);
			// The file has the same shape, "marker , start , end" encrypted three times, but with
			// a different marker and key.
			string other = "other-marker , " + DateTime.Now.ToString() + " , " + CL_Global.SyumatuDT;
			for (int i = 0; i < 3; i++) {
				other = CL_Tools.EncryptString(other, "other-key");
			}
			File.WriteAllText(path, other);
			Assert.Equal(-1, io.ReadSiyouKigenFile());
		}

		[Fact]
		public void AdminFile_StartsThePeriodAgainFromNow() {
			CL_Global.FirstExecDT = DateTime.Now.AddMonths(-3).ToString();
			io.WriteSiyouKigenFile(false);
			Assert.Equal(-1, io.ReadSiyouKigenFile());

			// Passing true writes a fresh start time, so a file that had expired becomes valid
			// again.
			Assert.Equal(0, io.WriteSiyouKigenFile(true));
			Assert.Equal(0, io.ReadSiyouKigenFile());
		}

	}
}
