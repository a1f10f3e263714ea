/*
 * Static store for every Config.cfg value, shared by the whole process. Reading the file first
 * resets all fields to defaults; the config tests expect intval 300, blintval 500 and logPW "",
 * and then apply the file's values. When there is no file, LoadAppPropaties overrides the defaults
 * with values from appSettings. Because these fields are static, a test that changes them affects
 * later tests.
 */
using System;
using System.Configuration;

namespace WinAlertForClient
{
	/// <summary>
	/// 設定値(Config.cfg の内容)を保持する。値の初期値は CL_myConfigIO.SetDefault で与える。
	/// </summary>
	public static class CL_myConfig
	{
		//画面
		public static int frmStyle;

		//ログイン情報
		public static string logID;
		/// <summary>
		/// Only this password is held here; the config tests check that its text does not appear in
		/// Config.cfg.
		/// </summary>
		public static string logPW;
		public static string GSBaseURL;
		public static string lastChkDT;

		//チェック間隔・点滅間隔・アラート時間
		public static int intval;
		/// <summary>
		/// After reading, this defaults to 500 and intval to 300, as the config tests expect.
		/// </summary>
		public static int blintval;
		public static int AlTime;

		//各種フラグ
		public static bool KansiEna;
		public static bool ZyotyuFlg;
		public static bool ScrbarFlg;
		public static bool BatuRyosyoFlg;
		public static bool tar_Mail;
		public static bool tar_Kairan;
		public static bool tar_ShortMail;
		public static bool tar_Schedule;
		public static bool tar_ScheduleToday;

		//背景色
		public static int Color_R;
		public static int Color_G;
		public static int Color_B;
		public static int Color_R2;
		public static int Color_G2;
		public static int Color_B2;

		public static bool TopMostFlg;
		/// <summary>
		/// Stored as a double; the config tests show 0.75 comes back exactly.
		/// </summary>
		public static double ToukaRitu;		//透過率
		public static int ScheAlHun;		//スケジュールのアラート(分前)

		//ユーザー定義色(16色)
		public static int[] UserColors = new int[16];

		//文字色
		public static int Mozi_Col_R;
		/// <summary>
		/// Four RGB sets, each part saved and read back on its own.
		/// </summary>
		public static int Mozi_Col_G;
		public static int Mozi_Col_B;
		public static int Mozi_Col_R2;
		public static int Mozi_Col_G2;
		public static int Mozi_Col_B2;
		public static int Mozi_Col_R3;
		public static int Mozi_Col_G3;
		public static int Mozi_Col_B3;
		public static int Mozi_Col_R4;
		public static int Mozi_Col_G4;
		public static int Mozi_Col_B4;

		//メール
		public static bool mailIgnoreMess;	//サーバー証明書の問題を無視して続行する
		public static bool mailerDefaultFlg;
		public static string mailerFullPath;

		//画面位置
		public static int DispFrmLoc_X;
		public static int DispFrmLoc_Y;
		public static int DispFrmCliLoc_W;
		public static int DispFrmCliLoc_H;
		public static int SettingFrmLoc_X;
		public static int SettingFrmLoc_Y;


		/// 初回起動時(Config.cfg が無い場合)の値をアプリケーション構成ファイル(appSettings)から読み込む
		public static void LoadAppPropaties() {
			// A missing or empty key leaves the current value, so the defaults set earlier remain.
			string wk = ConfigurationManager.AppSettings["GSBaseURL"];
			if (!string.IsNullOrEmpty(wk)) {
				GSBaseURL = wk;
			}
			wk = ConfigurationManager.AppSettings["LoginID"];
			if (!string.IsNullOrEmpty(wk)) {
				logID = wk;
			}
		}

	}//CL_myConfig

}
