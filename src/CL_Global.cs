/*
 * Holds process-wide static state that other classes read and write: a debug switch, fixed key
 * strings, the first-run time that the usage-period file code uses, and a fixed end date. It also
 * has a helper that appends log lines to a file under the application path.
 */
using System;
using System.IO;

namespace WinAlertForClient
{
	/// <summary>
	/// アプリケーション全体で共有する値
	/// </summary>
	public static class CL_Global
	{
		//デバッグモード(trueでデバッグ用ログを出力する)
		public static bool debugMode = false;

		//CriptoPW, CriptoPW2 を復号するパスフレーズ
		public static readonly string ksv = "WinAlertForClient.ksv.r7Qm2";

		//設定ファイル・使用期限ファイルの暗号化キー(ksvで暗号化済み)
		public static readonly string CriptoPW = "dpq+5u5AAOEh9zlcYjzbhyJHYAnUcu4iPv5inuZavedgfJZ3GZ8efJvjT0gwrhSG";

		//使用期限ファイルの識別子(ksvで暗号化済み)
		public static readonly string CriptoPW2 = "u05sjtWtiaZMY5cKLPauym669fCrPcLw1RxPzqALoY8=";

		//初回起動日時
		public static string FirstExecDT = "";

		//使用期限(終了日時)
		public static readonly string SyumatuDT = "2027/12/31 23:59:59";


		/// ログ出力(アプリケーションパスのファイルに1行追記する)
		public static void WriteLog(string fileName, string text) {
			// AppendAllText creates the file when it is missing, and each call adds the text plus
			// the platform newline.
			File.AppendAllText(CL_Tools.GetAppPath() + fileName, text + Environment.NewLine);
		}

	}//CL_Global

}
