/*
 * Integration tests against a local POP3-over-TLS server whose mailbox is a Maildir on disk. The
 * tests write message files directly into its new folder and then call CL_MyPop3MailSSL's Connect,
 * CheckNewMail, ReceiveHeader, Receive and DisConnect. Every call after Connect repeats the same
 * server, port and credentials. The certificate test has a background task answer
 * DispCertificateFrm in place of a user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using WinAlertForClient;

namespace WinAlertForClient.Tests
{
	/// tests/pop3server.sh で起動した dovecot (127.0.0.1:10995, alice / secret) に対するテスト
	public class Pop3MailSSLTests
	{
		const int port = 10995;
		/// <summary>
		/// The environment variable moves the server root; the path ends with a slash, so "new" and
		/// "cur" are appended directly.
		/// </summary>
		static readonly string maildir = (Environment.GetEnvironmentVariable("WINALERT_POP3_DIR") ?? "/tmp/winalert-pop3")
			+ "/mail/alice/Maildir/";
		/// <summary>
		/// The counter keeps file names distinct even when two drops get the same tick value.
		/// </summary>
		static int mailNo = 0;

		CL_MyPop3MailSSL pop = new CL_MyPop3MailSSL();
		List<string> prev = new List<string>();
		List<string> now = new List<string>();
		string mes = "";

		/// <summary>
		/// Emptying both folders makes counts start at zero; GetFiles throws if a folder is
		/// missing.
		/// </summary>
		public Pop3MailSSLTests() {
			// 毎回空のメールボックスから始める
			foreach (string sub in new string[] { "new", "cur" }) {
				foreach (string f in Directory.GetFiles(maildir + sub)) {
					File.Delete(f);
				}
			}
		}

		/// <summary>
		/// extraHeader is placed before From, so long headers come before Subject. The "body of
		/// &lt;subject&gt;" line marks where the body is.
		/// </summary>
		static void DropMail(string subject, string extraHeader = "", string body = "") {
			string text = extraHeader + "From: sender@example.test\r\nTo: alice@localhost\r\n"
				+ "Subject: " + subject + "\r\n\r\n" + body + "body of " + subject + "\r\n";
			File.WriteAllText(maildir + "new/" + DateTime.Now.Ticks + "." + (++mailNo) + ".test", text, Encoding.ASCII);
		}

		int Connect(string server = "localhost", string pw = "secret") {
			return pop.Connect(server, port, "alice", pw, ref mes);
		}

		[Fact]
		public void NewMail_CountsOnlyMailsNotInThePreviousList() {
			DropMail("one");
			DropMail("two");
			Assert.Equal(0, Connect());
			Assert.True(pop.connFlg);
			// Against an empty prev, both mails are new, and now receives the current listing.
			Assert.Equal(2, pop.CheckNewMail(ref prev, ref now, "localhost", port, "alice", "secret", ref mes));
			prev = now;
			// prev now holds the first listing; a fresh now keeps the next call from adding to it.
			now = new List<string>();
			Assert.Equal(0, pop.CheckNewMail(ref prev, ref now, "localhost", port, "alice", "secret", ref mes));
			Assert.Equal(0, pop.DisConnect("localhost", port, "alice", "secret", ref mes));
			Assert.False(pop.connFlg);

			DropMail("three");
			Assert.Equal(0, Connect());
			// prev still holds the two-mail listing, so only "three" counts.
			Assert.Equal(1, pop.CheckNewMail(ref prev, ref now, "localhost", port, "alice", "secret", ref mes));
			Assert.Equal(0, pop.DisConnect("localhost", port, "alice", "secret", ref mes));
		}

		[Fact]
		public void WrongPassword_ConnectFails() {
			Assert.Equal(-1, Connect("localhost", "wrong"));
			Assert.False(pop.connFlg);
			// mes carries the server's error reply.
			Assert.StartsWith("-ERR", mes);
		}

		[Fact]
		public void ReceiveHeader_ReturnsEveryHeaderAlsoOneLongerThanOneRead() {
			StringBuilder received = new StringBuilder();
			// Each Received line is about 90 characters, so the loop adds more than a thousand
			// lines before reaching 102,400 characters.
			for (int i = 0; received.Length < 100 * 1024; i++) {
				received.Append("Received: from relay" + i + ".example.test by mx.example.test; Sun, 13 Dec 2026 10:00:00 +0900\r\n");
			}
			DropMail("long header", received.ToString());
			DropMail("short header");
			Label label = new Label();
			string[] res = null;

			Assert.Equal(0, Connect());
			Assert.Equal(0, pop.ReceiveHeader("localhost", port, "alice", "secret", ref res, ref mes, ref label));
			// Headers come back in the order the mails were dropped.
			Assert.Equal(2, res.Length);
			Assert.Contains("Subject: long header\r\n", res[0]);
			Assert.Contains("Subject: short header\r\n", res[1]);
			Assert.DoesNotContain("body of", res[0] + res[1]);
			// The label shows progress as done / total.
			Assert.EndsWith("(2 / 2)", label.Text);
			Assert.Equal(0, pop.DisConnect("localhost", port, "alice", "secret", ref mes));
		}

		[Fact]
		public void Receive_ReturnsEveryMailAndDeletesThem() {
			// 本文は「.」で終わる 17 バイトの行: 一度に読める長さ(4096 や 16384)と素なので、どこかで読み切りが行末に重なる
			StringBuilder lines = new StringBuilder();
			for (int i = 0; i < 20000; i++) {
				// "D9" pads the index to nine digits, which keeps every line at exactly 17 bytes;
				// 20,000 lines make 340,000 bytes.
				lines.Append("body " + i.ToString("D9") + ".\r\n");
			}
			DropMail("first", "", lines.ToString());
			DropMail("second");
			Label label = new Label();

			Assert.Equal(0, Connect());
			// After this call, the CheckNewMail below finds the mailbox empty, which shows that
			// passing true deletes the mails.
			string[] res = pop.Receive("localhost", port, "alice", "secret", true, ref label);
			Assert.Equal(2, res.Length);
			Assert.Contains("body of first", res[0]);
			Assert.Contains("body of second", res[1]);

			Assert.Equal(0, Connect());
			Assert.Equal(0, pop.CheckNewMail(ref prev, ref now, "localhost", port, "alice", "secret", ref mes));
			Assert.Empty(now);
			pop.DisConnect("localhost", port, "alice", "secret", ref mes);
		}

		/// ユーザーの代わりにサーバー証明書の画面に答え、画面に出ていた文字を返す(画面が出なければ null)
		static Task<string> AnswerCertificateDialog(DialogResult answer, CancellationToken stop) {
			// Polls the open forms every 100 ms until it finds a visible certificate dialog or the
			// token is cancelled.
			return Task.Run(() => {
				while (!stop.IsCancellationRequested) {
					foreach (Form f in Application.OpenForms) {
						if (f is DispCertificateFrm && f.Visible) {
							// Invoke runs this on the dialog's UI thread. Setting DialogResult on
							// a modal form closes it, and ShowDialog then returns this value.
							string shown = (string)f.Invoke(new Func<string>(() => {
								StringBuilder sb = new StringBuilder();
								foreach (Control c in f.Controls) {
									sb.AppendLine(c.Text);
								}
								f.DialogResult = answer;
								return sb.ToString();
							}));
							return shown;
						}
					}
					Thread.Sleep(100);
				}
				// A null result means no dialog appeared before cancellation.
				return null;
			});
		}

		[Fact]
		public async Task Certificate_HostNameMismatchAsksTheUser() {
			// Starts with the flag off, so a certificate problem must prompt the user.
			CL_myConfig.mailIgnoreMess = false;
			// The 30-second timeout stops polling if no dialog ever shows, so the awaits cannot
			// hang.
			using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(30))) {
				// キャンセル
				Task<string> dialog = AnswerCertificateDialog(DialogResult.Cancel, cts.Token);
				// The certificate is for CN=localhost, so connecting by IP address gives a
				// host-name mismatch.
				Assert.Equal(-1, Connect("127.0.0.1"));
				Assert.False(pop.connFlg);
				Assert.NotNull(await dialog);
				Assert.False(CL_myConfig.mailIgnoreMess);

				// 続行: 画面には証明書の内容が出ている
				dialog = AnswerCertificateDialog(DialogResult.OK, cts.Token);
				Assert.Equal(0, Connect("127.0.0.1"));
				string shown = await dialog;
				Assert.Contains("CN=localhost", shown);
				Assert.Contains("CN=WinAlert Test CA", shown);
				Assert.Contains("続行", shown);
				// Choosing to continue turns the flag on.
				Assert.True(CL_myConfig.mailIgnoreMess);
				Assert.Equal(0, pop.DisConnect("127.0.0.1", port, "alice", "secret", ref mes));
			}

			// 2回目は同じ証明書なので聞かない
			using (CancellationTokenSource cts = new CancellationTokenSource()) {
				Task<string> dialog = AnswerCertificateDialog(DialogResult.Cancel, cts.Token);
				Assert.Equal(0, Connect("127.0.0.1"));
				// Cancelling after Connect has returned makes the task give null if no dialog was
				// seen.
				cts.Cancel();
				Assert.Null(await dialog);
				Assert.Equal(0, pop.DisConnect("127.0.0.1", port, "alice", "secret", ref mes));
			}
		}

	}
}
