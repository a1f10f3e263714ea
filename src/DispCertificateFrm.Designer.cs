namespace WinAlertForClient
{
	partial class DispCertificateFrm
	{
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナーで生成されたコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSubject = new System.Windows.Forms.Label();
			this.txtSubject = new System.Windows.Forms.TextBox();
			this.lblIssuer = new System.Windows.Forms.Label();
			this.txtIssuer = new System.Windows.Forms.TextBox();
			this.lblEffective = new System.Windows.Forms.Label();
			this.txtEffective = new System.Windows.Forms.TextBox();
			this.lblExpiration = new System.Windows.Forms.Label();
			this.txtExpiration = new System.Windows.Forms.TextBox();
			this.lblHash = new System.Windows.Forms.Label();
			this.txtHash = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSubject
			// 
			this.lblSubject.AutoSize = true;
			this.lblSubject.Location = new System.Drawing.Point(12, 18);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Text = "サブジェクト";
			// 
			// txtSubject
			// 
			this.txtSubject.Location = new System.Drawing.Point(110, 15);
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.ReadOnly = true;
			this.txtSubject.Size = new System.Drawing.Size(360, 19);
			this.txtSubject.TabStop = false;
			// 
			// lblIssuer
			// 
			this.lblIssuer.AutoSize = true;
			this.lblIssuer.Location = new System.Drawing.Point(12, 48);
			this.lblIssuer.Name = "lblIssuer";
			this.lblIssuer.Text = "発行者";
			// 
			// txtIssuer
			// 
			this.txtIssuer.Location = new System.Drawing.Point(110, 45);
			this.txtIssuer.Name = "txtIssuer";
			this.txtIssuer.ReadOnly = true;
			this.txtIssuer.Size = new System.Drawing.Size(360, 19);
			this.txtIssuer.TabStop = false;
			// 
			// lblEffective
			// 
			this.lblEffective.AutoSize = true;
			this.lblEffective.Location = new System.Drawing.Point(12, 78);
			this.lblEffective.Name = "lblEffective";
			this.lblEffective.Text = "有効期間(開始)";
			// 
			// txtEffective
			// 
			this.txtEffective.Location = new System.Drawing.Point(110, 75);
			this.txtEffective.Name = "txtEffective";
			this.txtEffective.ReadOnly = true;
			this.txtEffective.Size = new System.Drawing.Size(360, 19);
			this.txtEffective.TabStop = false;
			// 
			// lblExpiration
			// 
			this.lblExpiration.AutoSize = true;
			this.lblExpiration.Location = new System.Drawing.Point(12, 108);
			this.lblExpiration.Name = "lblExpiration";
			this.lblExpiration.Text = "有効期間(終了)";
			// 
			// txtExpiration
			// 
			this.txtExpiration.Location = new System.Drawing.Point(110, 105);
			this.txtExpiration.Name = "txtExpiration";
			this.txtExpiration.ReadOnly = true;
			this.txtExpiration.Size = new System.Drawing.Size(360, 19);
			this.txtExpiration.TabStop = false;
			// 
			// lblHash
			// 
			this.lblHash.AutoSize = true;
			this.lblHash.Location = new System.Drawing.Point(12, 138);
			this.lblHash.Name = "lblHash";
			this.lblHash.Text = "ハッシュ";
			// 
			// txtHash
			// 
			this.txtHash.Location = new System.Drawing.Point(110, 135);
			this.txtHash.Name = "txtHash";
			this.txtHash.ReadOnly = true;
			this.txtHash.Size = new System.Drawing.Size(360, 19);
			this.txtHash.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(290, 170);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(85, 25);
			this.btnOK.Text = "続行";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(385, 170);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(85, 25);
			this.btnCancel.Text = "キャンセル";
			// 
			// DispCertificateFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(484, 207);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblSubject);
			this.Controls.Add(this.txtSubject);
			this.Controls.Add(this.lblIssuer);
			this.Controls.Add(this.txtIssuer);
			this.Controls.Add(this.lblEffective);
			this.Controls.Add(this.txtEffective);
			this.Controls.Add(this.lblExpiration);
			this.Controls.Add(this.txtExpiration);
			this.Controls.Add(this.lblHash);
			this.Controls.Add(this.txtHash);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DispCertificateFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "サーバー証明書の確認";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.TextBox txtSubject;
		private System.Windows.Forms.Label lblIssuer;
		private System.Windows.Forms.TextBox txtIssuer;
		private System.Windows.Forms.Label lblEffective;
		private System.Windows.Forms.TextBox txtEffective;
		private System.Windows.Forms.Label lblExpiration;
		private System.Windows.Forms.TextBox txtExpiration;
		private System.Windows.Forms.Label lblHash;
		private System.Windows.Forms.TextBox txtHash;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
