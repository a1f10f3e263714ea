/*
 * Shows a server certificate's subject, issuer, validity dates and hash in read-only boxes. The OK
 * button gives DialogResult.OK to continue, and Cancel or Esc gives Cancel.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace WinAlertForClient
{
	/// <summary>
	/// サーバー証明書の内容を表示し、続行するかどうかをユーザーに選ばせる画面
	/// </summary>
	public partial class DispCertificateFrm : Form
	{
		public DispCertificateFrm()
		{
			InitializeComponent();
		}


		/// 表示する証明書を設定する
		public void SetValue(X509Certificate cert) {
			// With a null certificate the boxes stay empty, but the dialog can still be shown.
			if (cert == null) {
				return;
			}
			txtSubject.Text = cert.Subject;
			txtIssuer.Text = cert.Issuer;
			txtEffective.Text = cert.GetEffectiveDateString();
			txtExpiration.Text = cert.GetExpirationDateString();
			txtHash.Text = cert.GetCertHashString();
		}

	}//DispCertificateFrm

}
