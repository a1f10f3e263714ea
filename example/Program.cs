/*
 * Console example that stops with exit code 1 when the usage period has ended, loads the saved
 * accounts and menu, and can add or update one account from four arguments and save it. It then
 * connects to each account marked for checking and prints its new-mail count and the Subject lines
 * of its headers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WinAlertForClient.Example
{
	/// <summary>
	/// WinAlertForClient の使用例: 設定を読み込み、チェック対象のメールアカウントの新着メールを表示する。
	/// usage: WinAlertForClient.Example.exe [サーバー名 ポート番号 ユーザーID パスワード]
	/// </summary>
	class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			// UTF-8 without a byte-order mark, so Japanese messages print correctly and redirected
			// output gets no BOM bytes at the start.
			Console.OutputEncoding = new System.Text.UTF8Encoding(false);
			CL_myConfigIO io = new CL_myConfigIO();

			//使用期限のチェック
			if (io.ReadSiyouKigenFile() == -1) {
				Console.WriteLine("使用期限が過ぎています。");
				return 1;
			}

			//設定の読込(Config.cfg)
			CL_MailSettings ms = new CL_MailSettings();
			CL_UserMenuList umnu = new CL_UserMenuList();
			io.ReadSystemConfig(ref ms, ref umnu);

			//指定されたアカウントを追加(同じサーバー・ユーザーなら更新)して保存
			if (args.Length == 4) {
				CL_MailSettingsMember m = ms.lst.Find(x => (x.mailPop3SrvName == args[0] && x.mailUserID == args[2]));
				if (m == null) {
					m = new CL_MailSettingsMember();
					m.SettingName = args[2] + "@" + args[0];
					ms.lst.Add(m);
				}
				m.ChkFlg = true;
				m.mailPop3SrvName = args[0];
				// int.Parse throws on a non-numeric port, which ends the program before anything
				// is saved.
				m.mailPortNum = int.Parse(args[1]);
				m.mailUserID = args[2];
				m.mailPW = args[3];
				m.mailSSL = true;
				if (io.WriteSystemConfig(ref ms, ref umnu) != 0) {
					Console.WriteLine("設定を保存できませんでした。");
					return 1;
				}
			}

			//チェック対象のアカウントごとに新着メールを確認
			Label label = new Label();
			foreach (CL_MailSettingsMember m in ms.lst) {
				if (!m.ChkFlg) {
					continue;
				}
				CL_MyPop3MailSSL pop = new CL_MyPop3MailSSL();
				string mes = "";
				if (pop.Connect(m.mailPop3SrvName, m.mailPortNum, m.mailUserID, m.mailPW, ref mes) == -1) {
					Console.WriteLine(m.SettingName + ": 接続できませんでした。" + mes.Trim());
					continue;
				}

				List<string> prev = new List<string>();
				List<string> now = new List<string>();
				// prev is empty, so every mail on the server counts as new.
				int cnt = pop.CheckNewMail(ref prev, ref now, m.mailPop3SrvName, m.mailPortNum, m.mailUserID, m.mailPW, ref mes);
				Console.WriteLine(m.SettingName + ": 新着メール " + cnt.ToString() + " 件");

				string[] res = null;
				if (pop.ReceiveHeader(m.mailPop3SrvName, m.mailPortNum, m.mailUserID, m.mailPW, ref res, ref mes, ref label) == 0) {
					foreach (string header in res) {
						foreach (string line in header.Split(new string[] { "\r\n" }, StringSplitOptions.None)) {
							if (line.StartsWith("Subject:", StringComparison.OrdinalIgnoreCase)) {
								Console.WriteLine("  " + line);
							}
						}
					}
				}
				pop.DisConnect(m.mailPop3SrvName, m.mailPortNum, m.mailUserID, m.mailPW, ref mes);
			}
			return 0;
		}
	}
}
