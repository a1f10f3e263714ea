/*
 * Menu entries that the config reader and writer keep beside the accounts.
 */
using System;
using System.Collections.Generic;

namespace WinAlertForClient
{
	/// <summary>
	/// ユーザーメニュー(起動時処理)のリスト
	/// </summary>
	public class CL_UserMenuList
	{
		public List<CL_UserMenuListMember> lst = new List<CL_UserMenuListMember>();

	}//CL_UserMenuList

}
