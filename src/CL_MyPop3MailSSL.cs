/*
 * Speaks POP3 over a TLS-wrapped TCP connection. Connect opens the socket, checks the server
 * certificate through the static callback and sends USER and PASS. The client and stream it stores
 * are reused by every later call, so Connect must succeed before ReceiveUID, GetNowMailUIdList,
 * CheckNewMail, ReceiveHeader or Receive. Each command goes through ReceiveData, which writes the
 * request and reads the reply, and keeps reading multi-line replies until the terminating dot
 * line. Most methods return 0 for success and -1 for failure, while CheckNewMail returns a count
 * of unseen UIDs. DisConnect and Receive send QUIT and close both the stream and the client.
 */
using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using CL = WinAlertForClient.CL_Tools;

namespace WinAlertForClient
{
	/// <summary>
	/// MyPop3Mail の概要の説明です。
	/// </summary>
	public class CL_MyPop3MailSSL
	{
		/// <summary>
		/// Created by Connect and cleared by Init. The stream is the TLS layer over the client's
		/// network stream, and every protocol exchange reads and writes through it.
		/// </summary>
		TcpClient client;
		SslStream stream;

		//接続フラグ
		public bool connFlg;

		//文字セット
		string cset = "ISO-2022-JP";

		//タイムアウト(ms)
		private int timeOut = 10000;	//10秒

		//ユーザーが続行を選択したサーバー証明書のハッシュ
		private static string acceptedCertHash = null;



		/// コンストラクタ
		public CL_MyPop3MailSSL()
		{
			Init();
		}


		/// 初期化
		public void Init()
		{
			connFlg = false;
			stream = null;
			client = null;
		}


		// サーバー証明書を検証するコールバックメソッド
		private static bool RemoteCertificateValidationCallback(
			System.Object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			// An error-free certificate is accepted immediately, without any dialog.
			if (sslPolicyErrors == SslPolicyErrors.None) {
				return true;											// 検証成功
			}

			// Chain errors show a message and fail, also when the host name does not match either.
			// The user is offered a way to continue only for a host name mismatch alone.
			if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors) {
				MessageBox.Show("空でない配列を返しました！\nサーバー証明書の検証に失敗しました！", "Win Alert for Client", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// A name mismatch reaches here only without chain errors, which returned above. If the
			// configuration flag is set and the certificate hash equals the one the user already
			// accepted, it passes silently; otherwise the certificate dialog decides. Because the
			// hash field is static, an acceptance carries over to later instances and connections
			// in the same process.
			if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch) {
				// A null certificate gives a null hash, which never matches, so the dialog is
				// always shown for it.
				string certHash = (certificate != null) ? certificate.GetCertHashString() : null;
				if(CL_myConfig.mailIgnoreMess && certHash != null && certHash == acceptedCertHash) {
					return true;
				}
				DispCertificateFrm f = new DispCertificateFrm();
				f.SetValue(certificate);
				if(f.ShowDialog() == DialogResult.OK) {
					CL_myConfig.mailIgnoreMess = true;
					acceptedCertHash = certHash;
					return true;									// 検証成功
				}
			}

			// Reached after a cancelled name-mismatch dialog or for other policy errors; only a
			// missing certificate gets its own message before the failure below.
			if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == SslPolicyErrors.RemoteCertificateNotAvailable) {
				MessageBox.Show("証明書が利用できません！\nサーバー証明書の検証に失敗しました！", "Win Alert for Client", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// サーバー証明書が無効であり、かつ、問題を無視して続行しないことをユーザーが選択した場合や、
			// その他の理由により問題を無視できない場合は、検証失敗。
			return false;
		}


		/// サーバーに接続し認証する。
		public int Connect(
			string   popSvrName,		// サーバー名
			int      portNum,			// ポート番号
			string   userId,			// ID
			string   passWord,			// パスワード
			ref string mes)				// 受信メッセージ
		{
			// Each step runs only while ret is still 0, so the first reply not starting with "+"
			// stops the sequence and leaves that reply in mes for the caller.
			int ret = 0;
			connFlg = false;
			client = new TcpClient();
			client.ReceiveTimeout = timeOut;
			client.SendTimeout = timeOut;
			try {

				/// サーバーに接続する
				client.Connect(popSvrName, portNum);

				/// サーバー証明書を検証する
				stream = new SslStream(client.GetStream(), false,
					new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback));
				// Runs the validation callback; a false result makes this throw, and the catch
				// below turns that into -1.
				stream.AuthenticateAsClient(popSvrName);


				/// メール受信待ち
				mes = ReceiveData(stream, "", cset);
				// The greeting is read with an empty request, so ReceiveData sends nothing and
				// only reads; positive POP3 replies begin with "+OK".
				if (!mes.StartsWith("+")) {
					ret = -1;
				}
				/// ユーザー名通知
				if (ret == 0) {
					mes = ReceiveData(stream, "USER " + userId + "\r\n", cset);
					if (!mes.StartsWith("+")) {
						ret = -1;
					}
				}
				/// パスワード通知
				if (ret == 0) {
					mes = ReceiveData(stream, "PASS " + passWord + "\r\n", cset);
					if (!mes.StartsWith("+")) {
						ret = -1;
					}
				}
			}
			catch {
				// Any exception becomes -1 and leaves connFlg false: a refused connection, a TLS
				// failure, a timeout past the 10 s limits set above, or a zero-byte read.
				ret = -1;
			}

			//認証OK
			if (ret == 0) {
				connFlg = true;
			}

			return ret;
		}


		/// サーバーを切断する
		public int DisConnect(
			string   popSvrName,		// サーバー名
			int      portNum,			// ポート番号
			string   userId,			// ID
			string   passWord,			// パスワード
			ref string mes)				// 受信メッセージ
		{
			int ret = 0;
			// When not connected, nothing is sent and 0 is returned.
			if (connFlg == true) {
				try {
					mes = ReceiveData(stream, "QUIT\r\n", cset);
					if (!mes.StartsWith("+")) {
						ret = -1;
					}
				}
				catch {
					ret = -1;
				}
				finally {
					// Both objects are closed whatever the QUIT reply was.
					if (stream != null)
						stream.Close();
					client.Close();
				}
			}

			//切断OK
			if (ret == 0) {
				// connFlg is cleared only when QUIT got a positive reply.
				connFlg = false;
			}

			return ret;
		}


		/// サーバー上のメールUidリストを取得し、lstに要素を追加する
		public int GetNowMailUIdList(
			ref List<string> lst,
			string popSvrName,			// サーバー名
			int    portNum,				// ポート番号
			string userId,				// ID
			string passWord,			// パスワード
			ref string mes)				// 受信メッセージ
		{
			int ret = 0;
			// Cleared first, so a failed UIDL leaves the list empty.
			lst.Clear();
			string[] strary = null;
			ret = ReceiveUID(popSvrName, portNum, userId, passWord, ref strary, ref mes);
			// strary stays null when UIDL fails or throws; ret then carries -1.
			if (strary == null) {
				return ret;
			}
			// Index 0 is the "+OK" status line, and each later line is "number uid". For example,
			// "1 abc" adds "abc". The loop stops at the "." terminator, and lines without a space
			// are skipped.
			for (int i = 1; i < strary.Length; i++) {
				if (strary[i] == ".") {
					break;
				}
				string[] strs = strary[i].Split(' ');
				if (strs.Length > 1) {
					lst.Add(strs[1]);
				}
			}
			return ret;
		}


		/// 新規メールの存在チェック
		public int CheckNewMail(
			ref List<string> lst,       // 前回までのメールUidリスト
			ref List<string> tmp,       // テンポラリ(サーバー上のUidリスト)
			string   popSvrName,		// サーバー名
			int      portNum,			// ポート番号
			string   userId,			// ID
			string   passWord,			// パスワード
			ref string mes)				// 受信メッセージ
		{
			int ret = 0;

			//lst   前回のメールUID(Key XX)リスト
			//tmp   サーバー上のメールUIDリスト

			//サーバー上のメールUIDを全て取得し、前回リストに無い場合はアラート対象とする
			ret = GetNowMailUIdList(ref tmp, popSvrName, portNum, userId, passWord, ref mes);

			//リストを全てチェック
			if (ret == 0) {
				for (int i = 0; i < tmp.Count; i++) {
					string wrk = tmp[i];
					//Keyが見つかったら処理スルー
					int ix = lst.FindIndex(x => (x == wrk));
					//リストに存在しないので新規メール対象
					if (ix == -1) {
						// The result becomes the number of server UIDs absent from lst, or -1 on
						// failure. For example, 3 UIDs on the server with 2 already in lst give 1.
						ret++;
					}
				}
			}
			return ret;
		}


		/// UIDを取得。"-1"は失敗
		public int ReceiveUID(
			string popSvrName,			// サーバー名
			int    portNum,				// ポート番号
			string userId,				// ID
			string passWord,			// パスワード
			ref string[] res,			// 受信したメールのメッセージ
			ref string mes)				// 受信メッセージ
		{
			int ret = 0;
			try {

				/// メールの受信を要求する
				mes = ReceiveData(stream, "UIDL\r\n", cset);
				// res is assigned only on a positive reply and otherwise keeps the caller's value.
				if (mes.StartsWith("+")) {
					res = mes.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				}
				else {
					ret = -1;
				}
			}
			catch {
				ret = -1;
			}
			return ret;
		}


		/// ヘッダーを取得。"-1"は失敗
		public int ReceiveHeader(
			string   popSvrName,		// サーバー名
			int      portNum,			// ポート番号
			string   userId,			// ID
			string   passWord,			// パスワード
			ref string[] res,			// 受信したメールのメッセージ
			ref string mes,				// 受信メッセージ
			ref Label  label)			// 表示場所
		{
			int ret = 0;
			try {
				/// メールがいくつあるか問い合わせる
				mes = ReceiveData(stream, "STAT\r\n", cset);
				if (!mes.StartsWith("+")) {
					ret = -1;
				}
				// A reply such as "+OK 5 1200" yields a count of 5. A reply without a second word
				// throws, and the catch returns -1.
				int count = int.Parse(mes.Split(' ')[1]);

				//メールを受信する
				res = new string[count];
				// POP3 numbers messages from 1, so message i is stored at res[i - 1].
				for (int i = 1; i <= count; i++) {
					label.Text = DateTime.Now.ToString() + "\nメール受信中… (" + i.ToString() + " / " + count.ToString() + ")";
					// Lets the form repaint the progress label during this blocking loop.
					Application.DoEvents();
					// 受信
					mes = ReceiveData(stream, "TOP " + i.ToString() + " 0\r\n", cset);
					// "TOP i 0" asks for the headers with zero body lines. A failed message leaves
					// its slot null and sets -1, but the loop goes on.
					if (!mes.StartsWith("+")) {
						ret = -1;
					}
					else {
						// 行頭のOKを捨てる
						res[i - 1] = mes.Substring(mes.IndexOf("\r\n") + 2);
					}
				}
			}
			catch {
				ret = -1;
			}
			return ret;
		}


		/// メールを受信します。
		public string[] Receive(
			string   popSvrName,		// サーバー名
			int      portNum,			// ポート番号
			string   userId,			// ID
			string   passWord,			// パスワード
			bool     deleteMails,		// メール削除仕様フラグ
			ref Label label)			// 表示場所
		{
			// Unlike the other methods, failures here propagate as exceptions. The finally block
			// closes the connection whether it succeeds or fails, so Connect is needed again
			// before further use.
			string[] res;
			string mes = "";
			try {
				/// メールがいくつあるか問い合わせる
				mes= ReceiveData(stream, "STAT\r\n", cset);
				int count = int.Parse(mes.Split(' ')[1]);

				//メールを受信する
				res = new string[count];
				for (int i = 1; i <= count; i++) {
					label.Text = DateTime.Now.ToString() + "\nメール受信中… (" + i.ToString() + " / " + count.ToString() + ")";
					Application.DoEvents();
					// 受信
					mes = ReceiveData(stream, "RETR " + i.ToString() + "\r\n", cset);

					// 行頭のOKを捨てる
					res[i - 1] = mes.Substring(mes.IndexOf("\r\n") + 2);

					// メールの削除
					if(deleteMails) {
						// DELE only marks the message; the server removes marked messages at QUIT,
						// so the numbers i stay valid through the loop.
						mes = ReceiveData(stream, "DELE " + i.ToString() + "\r\n", cset);
					}
				}

				/// 切断
				mes = ReceiveData(stream, "QUIT\r\n", cset);
			}
			catch {
				throw;
			}
			finally {
				if (stream != null)
					stream.Close();
				client.Close();
			}

			return res;
		}


		/// データを受信する。
		private string ReceiveData(
			System.Net.Security.SslStream stm,
			string req,		// リクエスト
			string cst)		// 文字コード
		{
			Int32 datasize;

			// リクエスト送信
			if (req != "") {
				// The request is encoded with the class charset, ISO-2022-JP.
				byte[] sdata = Encoding.GetEncoding(cst).GetBytes(req);
				stm.Write(sdata, 0, sdata.Length);
				stm.Flush();
			}

			// 受信
			string resStr = "";
			Byte[] recv = new Byte[0];

			// One Read returns whatever bytes have arrived, up to 1 MiB. A single-line reply is
			// taken from this one read.
			Array.Resize<Byte>(ref recv, 1048576);
			datasize = stm.Read(recv, 0, recv.Length);
			if(datasize > 0) {
				// Shrinking to datasize makes the decode cover only the received bytes.
				Array.Resize<Byte>(ref recv, datasize);
				resStr = Encoding.GetEncoding(cst).GetString(recv);
			} else {
				// A zero-byte read means the connection closed; the exception reaches the callers'
				// catch blocks.
				throw new Exception("Read Error.");
			}

			//全てのメールの場合
			if (resStr.StartsWith("+")) {
				// RETR, UIDL and TOP are multi-line replies, read until the terminating line "." ("\r\n.\r\n").
				if (req.ToUpper().StartsWith("RETR") || req.ToUpper().StartsWith("UIDL") || req.ToUpper().StartsWith("TOP")) {
					//最終行が「.\r\n」ならOK
					if (!resStr.EndsWith("\r\n.\r\n")) {
						//最終行が「.\r\n」であることを確認
						do {
							// Each further chunk is decoded and appended until the text ends with
							// "\r\n.\r\n". A stalled server makes Read fail after the receive
							// timeout.
							Array.Resize<Byte>(ref recv, 1048576);
							datasize = stm.Read(recv, 0, recv.Length);
							if(datasize > 0) {
								Array.Resize<Byte>(ref recv, datasize);
								resStr += Encoding.GetEncoding(cst).GetString(recv);
							} else {
								throw new Exception("Read Error.");
							}
						} while (!resStr.EndsWith("\r\n.\r\n"));
					}
				}
			}

			return resStr;
		}



		/// ユーザー名のBase64エンコード(UserIDは基本的に半角英数字なので
		/// EnCording問わないと思う)
		private static string Enc_Base64_1(
			string str, string cst) {
			// Empty input gives empty output. Otherwise the bytes in the given charset are
			// Base64-encoded, e.g. "ab" gives "YWI=".
			if (str == "") { return ""; }
			Encoding enc = Encoding.GetEncoding(cst);
			return System.Convert.ToBase64String(enc.GetBytes(str));
		}


		///ｲﾝﾃﾘｼﾞｪﾝﾄﾏｲﾙ用Base64エンコード
		private static string Enc_Base64_2(
			string str, string cst) {
			// Wraps the Base64 text as a MIME encoded word, e.g. "ab" with ISO-2022-JP gives
			// "=?ISO-2022-JP?B?YWI=?=".
			if(str == "") {  return ""; }
			Encoding enc = Encoding.GetEncoding(cst);
			return "=?" + cst + "?B?"
				+ System.Convert.ToBase64String(enc.GetBytes(str)) + "?=";
		}

	}//CL_MyPop3MailSSL

}
