/*
 * Ordered account list; the config tests show that reading back keeps the saved order.
 */
using System;
using System.Collections.Generic;

namespace WinAlertForClient
{
	/// <summary>
	/// メールアカウント設定のリスト
	/// </summary>
	public class CL_MailSettings
	{
		public List<CL_MailSettingsMember> lst = new List<CL_MailSettingsMember>();

		/// 初期化
		public void Init() {
			lst.Clear();
		}

	}//CL_MailSettings

}
