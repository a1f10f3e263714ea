using System;

namespace WinAlertForClient
{
	/// <summary>
	/// ユーザーメニュー(1件分)
	/// </summary>
	public class CL_UserMenuListMember
	{
		/// <summary>
		/// With no Config.cfg, the default menu holds a single entry with mTyp 5.
		/// </summary>
		public int    mTyp;				//メニュー種別
		public string MenuText;			//表示テキスト
		public bool   stRunFlg;			//起動時実行フラグ
		public string runFileName;		//実行ファイル(フォルダ)名
		public string CmdParam;			//コマンドパラメータ

	}//CL_UserMenuListMember

}
