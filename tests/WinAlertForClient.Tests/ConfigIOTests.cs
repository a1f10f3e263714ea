/*
 * Round-trip tests for CL_myConfigIO's Config.cfg writing and reading. xUnit creates a new
 * instance per test and disposes it afterwards, so each test gets its own temp folder as the
 * current directory. The assembly attribute turns off parallel runs for every test class in the
 * assembly, not just this one.
 */
using System;
using System.IO;
using Xunit;
using WinAlertForClient;

// CL_myConfig などの static な値を共有するので、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinAlertForClient.Tests
{
	/// 設定ファイル(Config.cfg)の保存と読込。Config.cfg はカレントフォルダに置かれる。
	public class ConfigIOTests : IDisposable
	{
		string oldDir = Environment.CurrentDirectory;
		/// <summary>
		/// The "N" format gives 32 hex digits with no hyphens, so each instance gets a separate
		/// folder.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), "winalert-cfg-" + Guid.NewGuid().ToString("N"));
		CL_myConfigIO io = new CL_myConfigIO();

		public ConfigIOTests() {
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
		}

		/// <summary>
		/// The old directory is restored first because Windows won't delete a folder that is the
		/// current directory.
		/// </summary>
		public void Dispose() {
			Environment.CurrentDirectory = oldDir;
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The server name is derived from the setting name, for example "pop.home.test", so a
		/// reloaded account can be matched to its source.
		/// </summary>
		static CL_MailSettingsMember Account(string name, string user, string pw, bool chk) {
			CL_MailSettingsMember m = new CL_MailSettingsMember();
			m.SettingName = name;
			m.ChkFlg = chk;
			m.mailUserID = user;
			m.mailPW = pw;
			m.mailPop3SrvName = "pop." + name + ".test";
			m.mailPortNum = 995;
			m.mailSSL = true;
			return m;
		}

		[Fact]
		public void SaveThenLoad_BringsBackEveryGroup() {
			// Resets every field first, so the fields this test doesn't set are written with known
			// defaults.
			io.SetDefault();
			CL_myConfig.logID = "taro";
			CL_myConfig.logPW = "ログインPW-1";
			CL_myConfig.GSBaseURL = "https://gs.test/";
			CL_myConfig.intval = 120;
			CL_myConfig.KansiEna = false;
			CL_myConfig.Color_B2 = 12;
			CL_myConfig.ToukaRitu = 0.75d;
			CL_myConfig.UserColors[15] = 4242;
			CL_myConfig.Mozi_Col_R4 = 7;
			CL_myConfig.mailIgnoreMess = true;
			CL_myConfig.mailerFullPath = @"C:\mail\mailer.exe";
			CL_myConfig.SettingFrmLoc_Y = 33;

			CL_MailSettings ms = new CL_MailSettings();
			ms.lst.Add(Account("home", "hanako", "pw-home-9", true));
			ms.lst.Add(Account("work", "jiro", "pw-work-8", false));
			CL_UserMenuList umnu = new CL_UserMenuList();
			CL_UserMenuListMember um = new CL_UserMenuListMember();
			um.mTyp = 2;
			um.MenuText = "メモ帳";
			um.stRunFlg = true;
			um.runFileName = "notepad.exe";
			um.CmdParam = "a.txt";
			umnu.lst.Add(um);

			Assert.Equal(0, io.WriteSystemConfig(ref ms, ref umnu));
			string text = File.ReadAllText("Config.cfg");
			// Checks only that the login password and both account passwords don't appear as plain
			// text; how they are stored isn't checked.
			Assert.DoesNotContain("ログインPW-1", text);
			Assert.DoesNotContain("pw-home-9", text);
			Assert.DoesNotContain("pw-work-8", text);

			CL_MailSettings ms2 = new CL_MailSettings();
			CL_UserMenuList umnu2 = new CL_UserMenuList();
			// Reading resets defaults before applying the file (see the no-file test), so the
			// matching values below must come from the file.
			Assert.Equal(0, io.ReadSystemConfig(ref ms2, ref umnu2));

			Assert.Equal("taro", CL_myConfig.logID);
			Assert.Equal("ログインPW-1", CL_myConfig.logPW);
			Assert.Equal("https://gs.test/", CL_myConfig.GSBaseURL);
			Assert.Equal(120, CL_myConfig.intval);
			Assert.False(CL_myConfig.KansiEna);
			Assert.Equal(12, CL_myConfig.Color_B2);
			Assert.Equal(0.75d, CL_myConfig.ToukaRitu);
			Assert.Equal(4242, CL_myConfig.UserColors[15]);
			Assert.Equal(7, CL_myConfig.Mozi_Col_R4);
			Assert.True(CL_myConfig.mailIgnoreMess);
			Assert.Equal(@"C:\mail\mailer.exe", CL_myConfig.mailerFullPath);
			Assert.Equal(33, CL_myConfig.SettingFrmLoc_Y);

			// Both accounts come back in saved order, including the unchecked one.
			Assert.Equal(2, ms2.lst.Count);
			Assert.Equal("home", ms2.lst[0].SettingName);
			Assert.True(ms2.lst[0].ChkFlg);
			Assert.Equal("hanako", ms2.lst[0].mailUserID);
			Assert.Equal("pw-home-9", ms2.lst[0].mailPW);
			Assert.Equal("pop.home.test", ms2.lst[0].mailPop3SrvName);
			Assert.Equal(995, ms2.lst[0].mailPortNum);
			Assert.True(ms2.lst[0].mailSSL);
			Assert.False(ms2.lst[1].ChkFlg);
			Assert.Equal("pw-work-8", ms2.lst[1].mailPW);

			Assert.Single(umnu2.lst);
			Assert.Equal(2, umnu2.lst[0].mTyp);
			Assert.Equal("メモ帳", umnu2.lst[0].MenuText);
			Assert.True(umnu2.lst[0].stRunFlg);
			Assert.Equal("notepad.exe", umnu2.lst[0].runFileName);
			Assert.Equal("a.txt", umnu2.lst[0].CmdParam);
		}

		[Fact]
		public void MalformedNumber_ReturnsMinus1AndKeepsLinesReadBefore() {
			// "3O0" contains the letter O, not zero. The lines before it are valid and the line
			// after it is also valid.
			File.WriteAllText("Config.cfg", "# test\r\nLoginID = abc\r\nCheckInterval = 3O0\r\nBlinkInterval = 900\r\n");
			CL_MailSettings ms = new CL_MailSettings();
			CL_UserMenuList umnu = new CL_UserMenuList();

			Assert.Equal(-1, io.ReadSystemConfig(ref ms, ref umnu));
			Assert.Equal("abc", CL_myConfig.logID);
			// The bad value is not applied, so intval stays at the default 300.
			Assert.Equal(300, CL_myConfig.intval);
			// 500 is the default, not the file's 900, which shows that reading stopped at the bad
			// line.
			Assert.Equal(500, CL_myConfig.blintval);
		}

		[Fact]
		public void NoConfigFile_GivesDefaultsAppSettingsAndDefaultMenu() {
			// Set to a non-default value so that reading 300 afterwards proves the defaults were
			// applied.
			CL_myConfig.intval = 1;
			CL_MailSettings ms = new CL_MailSettings();
			// A pre-filled account shows that reading clears the list.
			ms.lst.Add(new CL_MailSettingsMember());
			CL_UserMenuList umnu = new CL_UserMenuList();

			// A missing file is not an error.
			Assert.Equal(0, io.ReadSystemConfig(ref ms, ref umnu));
			Assert.Equal(300, CL_myConfig.intval);
			Assert.Equal("", CL_myConfig.logPW);
			// These two values come from the test project's appSettings; logPW has no such key and
			// stays "".
			Assert.Equal("https://gs.example.test/cgi-bin/", CL_myConfig.GSBaseURL);
			Assert.Equal("first-run-user", CL_myConfig.logID);
			Assert.Empty(ms.lst);
			// Without a file, one default menu entry of type 5 is created.
			Assert.Single(umnu.lst);
			Assert.Equal(5, umnu.lst[0].mTyp);
		}

	}
}
