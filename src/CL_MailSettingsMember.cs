using System;

namespace WinAlertForClient
{
	/// <summary>
	/// メールアカウント設定(1件分)
	/// </summary>
	public class CL_MailSettingsMember
	{
		public string SettingName = "";		//設定名
		/// <summary>
		/// Entries with ChkFlg false are skipped when mail is checked.
		/// </summary>
		public bool   ChkFlg;				//チェック対象フラグ
		public string mailUserID = "";		//ユーザーID
		public string mailPW = "";			//パスワード
		public string mailPop3SrvName = "";	//POP3サーバー名
		public int    mailPortNum;			//ポート番号
		public bool   mailSSL;				//SSL使用フラグ

	}//CL_MailSettingsMember

}
