/*
 * Static string and system helpers with no shared state. GetOneData is a quote-aware tokenizer
 * that the date functions use to split "y/M/d h:m:s" text, zero-pad each field and then compare or
 * reformat it. Other helpers split a path into folder, name and extension, and trim repeated
 * characters. Strings can be round-tripped through three-digit decimal character codes.
 * Password-based AES turns strings to and from Base64, and the Windows product name is read from
 * the registry.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;	//AESに使用

namespace WinAlertForClient {
	/// <summary>
	/// MyTools の概要の説明です。
	/// </summary>
	public static class CL_Tools {
		/// <summary>
		/// Returns the text of tar before the first character listed in cutStr and, with cutFlg,
		/// leaves in tar the text after it. For example, with tar "a, 'b,c', d" and cutStr ",", the
		/// first call returns "a" and leaves "'b,c', d". The next call returns "b,c", because the
		/// quoted comma is skipped and cutQFlg strips the quotes, and leaves "d".
		/// </summary>
		public static string GetOneData(ref string tar, string cutStr, bool cutFlg = true, bool trmFlg = true, bool QchkFlg = true, bool cutQFlg = true) {

			int ix = 0;

			// Quote state: a single quote inside double quotes is literal and vice versa, because
			// each kind toggles only while the other is closed.
			bool dblQFlag = false;
			bool sngQFlag = false;
			bool brkFlag = false;

			string retstr;

			//文字列のトリム
			if (trmFlg) {
				// Only spaces are trimmed, not tabs.
				tar = tar.Trim(' ');
			}

			retstr = tar;

			// Empty input returns "" and leaves tar unchanged.
			if (tar.Length > 0) {
				do {
					// Quote characters are handled before the separator test, so they never cut,
					// even if listed in cutStr.
					switch (tar.Substring(ix, 1)) {
						case "'":
							if ((sngQFlag == false) && (dblQFlag == false)) {
								sngQFlag = true;
							}
							else if (sngQFlag) {
								sngQFlag = false;
							}
							break;
						case "\"":
							if (sngQFlag == false) {
								if (dblQFlag == false) {
									dblQFlag = true;
								}
								else {
									dblQFlag = false;
								}
							}
							break;
						default:
							// With QchkFlg false, separators inside quotes cut like any other.
							if (QchkFlg && (dblQFlag || sngQFlag)) {
							}
							else {
								if (cutStr.IndexOf(tar.Substring(ix, 1)) >= 0) {
									// The separator is excluded from both parts. Without cutFlg
									// tar keeps its text, so repeated calls return the same token.
									retstr = tar.Substring(0, ix);
									if (cutFlg) {
										tar = tar.Substring(ix + 1);
									}
									brkFlag = true;
								}
							}
							break;
					}
					if (brkFlag) break;
					++ix;
				} while (ix < tar.Length);

				// With no separator, the whole text is the token and tar is emptied, even when
				// cutFlg is false.
				if (!brkFlag) {
					tar = "";
				}

				//トリム
				if (trmFlg) {
					retstr = retstr.Trim(' ');
					if (cutFlg) {
						tar = tar.Trim(' ');
					}
				}

				//クオーテーションを外す
				if (cutQFlg) {
					retstr = CutQuotation(retstr);
				}
			}

			return retstr;
		}


		// クオーテーションを取る
		public static string CutQuotation(string tar) {
			string sWk;
			// Whitespace is trimmed, then one outer pair of the same quote kind is removed:
			// "\"x\"" gives "x", while "'x\"" and a lone "'" are unchanged.
			tar = tar.Trim();
			if(tar.Length > 1) {
				sWk = tar.Substring(0, 1);
				if(tar.Substring(tar.Length - 1, 1) == sWk) {
					if(sWk == "\"" || sWk == "'") {
						tar = tar.Substring(1, tar.Length - 2);
					}
				}
			}
			return tar;
		}


		/// アプリケーションパス取得
		public static string GetAppPath() {
			string path = "";
			string fnm = "";
			// The returned folder keeps its trailing backslash.
			string applicationPath = Application.ExecutablePath;
			SplitFullFileName(applicationPath, ref path, ref fnm);
			return path;
		}


		/// フルファイル名分割
		public static void SplitFullFileName(string tar, ref string rpath, ref string rfname) {
			rpath = "";
			rfname = "";
			tar = tar.Trim();
			if(tar.Length == 0) { return; }

			// Without a backslash, ix is -1, so rpath is "" and all of tar is the file name.
			// "C:\d\a.txt" gives "C:\d\" and "a.txt"; a trailing backslash gives an empty name.
			int ix = tar.LastIndexOf(@"\");
			rpath = tar.Substring(0, ix + 1);
			if(tar.Length > ix + 1) {
				rfname = tar.Substring(ix + 1);
			}
		}


		/// フルファイル名分割(拡張子なし)
		public static void SplitFullFileName(string tar, ref string rpath, ref string rfname, ref string rextname) {
			rpath = "";
			rfname = "";
			rextname = "";

			tar = tar.Trim();
			if(tar.Length == 0) { return; }

			//パス部
			int ix = tar.LastIndexOf(@"\");
			rpath = tar.Substring(0, ix + 1);

			//ファイル名
			if(ix + 1 < tar.Length) {
				rfname = tar.Substring(ix + 1);
				// Splits at the last dot: "a.tar.gz" gives "a.tar" and "gz", "a." gives "a" and
				// "", and ".cfg" gives "" and "cfg".
				ix = rfname.LastIndexOf(".");
				if(ix >= 0) {
					if(ix + 1 < rfname.Length) {
						rextname = rfname.Substring(ix + 1);
					}
					rfname = (rfname.Substring(0, ix));
				}
			}
		}


		/// 指定文字列の削除
		public static string CutString(string tar, string cutstr, short mode) {
			string wk = tar;
			if(wk.Length == 0) { return wk; }

			// Mode 0 trims both ends, 1 the start and 2 the end; other modes return the text
			// unchanged. cutstr is compared with one character at a time, so a longer cutstr never
			// matches. For example, ("00120", "0", 0) gives "12".
			if(mode == 0 || mode == 1) {
				while(wk.Length > 0 && wk.Substring(0, 1) == cutstr) {
					wk = wk.Substring(1);
				}
			}

			if(mode == 0 || mode == 2) {
				while(wk.Length > 0 && wk.Substring(wk.Length - 1, 1) == cutstr) {
					wk = wk.Substring(0, wk.Length - 1);
				}
			}
			return wk;
		}


		/// 時刻文字列比較
		public static int CompDateString(string tar1, string tar2) {

			string wrk;

			string ymd1;
			string[] ymd1s = new string[3] { "", "", "" };
			string[] tim1s = new string[3] { "", "", "" };

			string ymd2;
			string[] ymd2s = new string[3] { "", "", "" };
			string[] tim2s = new string[3] { "", "", "" };

			// Empty strings sort before non-empty ones, and two empty strings are equal.
			if(tar1.Length == 0 && tar2.Length == 0) { return 0; }
			if(tar1.Length == 0) { return -1; }
			if(tar2.Length == 0) { return 1; }
			// Text lacking a space or a slash falls back to a plain string CompareTo.
			if(tar1.IndexOf(' ') < 0 || tar1.IndexOf('/') < 0
				|| tar2.IndexOf(' ') < 0 || tar2.IndexOf('/') < 0) {
				return tar1.CompareTo(tar2);
			}

			//分割(1)
			wrk = tar1;
			// The date part is split at "/" and the time part at ":". A missing seconds field
			// stays "" and is padded to "00" below, so "9:03" reads as 09:03:00.
			ymd1 = GetOneData(ref wrk, " ", true, true, true, true);
			ymd1s[0] = GetOneData(ref ymd1, "/", true, true, true, true); //年
			ymd1s[1] = GetOneData(ref ymd1, "/", true, true, true, true); //月
			ymd1s[2] = ymd1;                                              //日
			tim1s[0] = GetOneData(ref wrk, ":", true, true, true, true);//時
			tim1s[1] = GetOneData(ref wrk, ":", true, true, true, true);//分
			tim1s[2] = wrk;                                             //秒
	
			//分割(2)
			wrk = tar2;
			ymd2 = GetOneData(ref wrk, " ", true, true, true, true);
			ymd2s[0] = GetOneData(ref ymd2, "/", true, true, true, true); //年
			ymd2s[1] = GetOneData(ref ymd2, "/", true, true, true, true); //月
			ymd2s[2] = ymd2;                                              //日
			tim2s[0] = GetOneData(ref wrk, ":", true, true, true, true);  //時
			tim2s[1] = GetOneData(ref wrk, ":", true, true, true, true);  //分
			tim2s[2] = wrk;                                               //秒

			//0詰め
			ymd1s[0] = ymd1s[0].PadLeft(4, '0');  //年(4)
			ymd1s[1] = ymd1s[1].PadLeft(2, '0');  //月(2)
			ymd1s[2] = ymd1s[2].PadLeft(2, '0');  //日(2)
			ymd2s[0] = ymd2s[0].PadLeft(4, '0');  //年(4)
			ymd2s[1] = ymd2s[1].PadLeft(2, '0');  //月(2)
			ymd2s[2] = ymd2s[2].PadLeft(2, '0');  //日(2)
			tim1s[0] = tim1s[0].PadLeft(2, '0');  //時(2)
			tim1s[1] = tim1s[1].PadLeft(2, '0');  //分(2)
			tim1s[2] = tim1s[2].PadLeft(2, '0');  //秒(2)
			tim2s[0] = tim2s[0].PadLeft(2, '0');  //時(2)
			tim2s[1] = tim2s[1].PadLeft(2, '0');  //分(2)
			tim2s[2] = tim2s[2].PadLeft(2, '0');  //秒(2)

			//ソート
			string wk1 = ymd1s[0] + '/' + ymd1s[1] + '/' + ymd1s[2] + ' ' + tim1s[0] + ':' + tim1s[1] + ':' + tim1s[2];
			string wk2 = ymd2s[0] + '/' + ymd2s[1] + '/' + ymd2s[2] + ' ' + tim2s[0] + ':' + tim2s[1] + ':' + tim2s[2];
			return wk1.CompareTo(wk2);
		}


		/// 時刻文字列変換
		public static string ConvDateString(string tar, int typ) {
			//typ 0   yyyy/MM/dd HH:mm:ss
			//typ 1   yyyy/MM/dd HH:mm
			//typ 100 yyyy/MM/dd
			//typ 101 yyyy/MM
			//typ 200 (日付は0詰めなし) HH:mm:ss
			//typ 201 HH:mm
			string retstr = "";

			string wrk;

			string ymd1;
			string[] ymd1s = new string[3] { "", "", "" };
			string[] tim1s = new string[3] { "", "", "" };

			// Empty text, or text without a space or slash, is returned as is.
			if (tar.Length == 0) { return tar; }
			if (tar.IndexOf(' ') < 0 || tar.IndexOf('/') < 0) { return tar; }

			//分割(1)
			wrk = tar;
			ymd1 = GetOneData(ref wrk, " ", true, true, true, true);
			ymd1s[0] = GetOneData(ref ymd1, "/", true, true, true, true); //年
			ymd1s[1] = GetOneData(ref ymd1, "/", true, true, true, true); //月
			ymd1s[2] = ymd1;                                              //日
			tim1s[0] = GetOneData(ref wrk, ":", true, true, true, true);//時
			tim1s[1] = GetOneData(ref wrk, ":", true, true, true, true);//分
			tim1s[2] = wrk;                                             //秒

			//0詰め
			switch (typ) {
				case 0:
					ymd1s[0] = ymd1s[0].PadLeft(4, '0');  //年(4)
					ymd1s[1] = ymd1s[1].PadLeft(2, '0');  //月(2)
					ymd1s[2] = ymd1s[2].PadLeft(2, '0');  //日(2)
					tim1s[0] = tim1s[0].PadLeft(2, '0');  //時(2)
					tim1s[1] = tim1s[1].PadLeft(2, '0');  //分(2)
					tim1s[2] = tim1s[2].PadLeft(2, '0');  //秒(2)
					//連結
					retstr = ymd1s[0] + '/' + ymd1s[1] + '/' + ymd1s[2] + ' '
						+ tim1s[0] + ':' + tim1s[1] + ':' + tim1s[2];
					break;
				case 1:
					ymd1s[0] = ymd1s[0].PadLeft(4, '0');  //年(4)
					ymd1s[1] = ymd1s[1].PadLeft(2, '0');  //月(2)
					ymd1s[2] = ymd1s[2].PadLeft(2, '0');  //日(2)
					tim1s[0] = tim1s[0].PadLeft(2, '0');  //時(2)
					tim1s[1] = tim1s[1].PadLeft(2, '0');  //分(2)
					//連結
					retstr = ymd1s[0] + '/' + ymd1s[1] + '/' + ymd1s[2] + ' '
						+ tim1s[0] + ':' + tim1s[1];
					break;
				case 100:
					ymd1s[0] = ymd1s[0].PadLeft(4, '0');  //年(4)
					ymd1s[1] = ymd1s[1].PadLeft(2, '0');  //月(2)
					ymd1s[2] = ymd1s[2].PadLeft(2, '0');  //日(2)
					//連結
					retstr = ymd1s[0] + '/' + ymd1s[1] + '/' + ymd1s[2];
					break;
				case 101:
					ymd1s[0] = ymd1s[0].PadLeft(4, '0');  //年(4)
					ymd1s[1] = ymd1s[1].PadLeft(2, '0');  //月(2)
					//連結
					retstr = ymd1s[0] + '/' + ymd1s[1];
					break;
				case 200:
					tim1s[0] = tim1s[0].PadLeft(2, '0');  //時(2)
					tim1s[1] = tim1s[1].PadLeft(2, '0');  //分(2)
					tim1s[2] = tim1s[2].PadLeft(2, '0');  //秒(2)
														  //連結
					retstr = ymd1s[0] + '/' + ymd1s[1] + '/' + ymd1s[2] + ' '
						+ tim1s[0] + ':' + tim1s[1] + ':' + tim1s[2];
					break;
				case 201:
					tim1s[0] = tim1s[0].PadLeft(2, '0');  //時(2)
					tim1s[1] = tim1s[1].PadLeft(2, '0');  //分(2)
					//連結
					retstr = tim1s[0] + ':' + tim1s[1];
					break;
			}

			return retstr;
		}


		/// 文字列の10進数0詰3桁文字列への変換
		public static string ConvStringTo10ShinString(string tar) {
			string rtdata = "";
			foreach (char c in tar.ToCharArray()) {
				// Each character becomes its decimal code padded to three digits, e.g. "Ab" gives
				// "065098". Codes above 999 take four or five digits.
				string wk = Convert.ToString((int)c, 10).PadLeft(3, '0');
				rtdata = rtdata + wk;
			}
			return rtdata;
		}


		/// 10進数0詰3桁文字列の文字列への変換
		public static string Conv10ShinStringToString(string tar) {
			string rtdata = "";
			// A leading '*' with length over 2 drops the first and last characters, so "*065098*"
			// becomes "065098" and decodes to "Ab". A length not divisible by 3 gives "".
			if ((tar[0]).Equals('*') && (tar.Length > 2)) {
				tar = tar.Substring(1, tar.Length - 2);
			}
			if (tar.Length % 3 == 0) {
				for (int i = 0; i < tar.Length; i += 3) {
					Char c = Convert.ToChar(Convert.ToInt16(tar.Substring(i, 3)));
					rtdata = rtdata + c;
				}
			}
			return rtdata;
		}


		/// AES暗号化 : 文字列を秘密鍵を使って暗号化し、Base64形式の文字列を返す。
		/// sencitiveな文字列データのファイルへの書き出し用に使用する
		public static string EncryptString(string sourceString, string password) {
			// The key and IV sizes come from the algorithm defaults, 256-bit key and 128-bit
			// block, giving 32 and 16 bytes. Both are derived from the password alone, so the same
			// password and text always give the same output, and DecryptString needs the same
			// password.
			RijndaelManaged rijndael = new RijndaelManaged();

			//暗号化に使用する鍵とIVを、passwordから生成する
			byte[] key, iv;
			GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);

			rijndael.Key = key;
			rijndael.IV = iv;

			//文字列をbyte型配列に変換する
			byte[] strBytes = Encoding.UTF8.GetBytes(sourceString);

			//対称暗号化オブジェクトの作成
			ICryptoTransform encryptor = rijndael.CreateEncryptor();

			// One call encrypts and pads the whole input.
			byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

			encryptor.Dispose();

			//byte型配列を、Base64形式の文字列に変更
			return Convert.ToBase64String(encBytes);
		}

		/// AES復号化 : 暗号化されたBase64形式の文字列を秘密鍵を使って復号化する。
		public static string DecryptString(string sourceString, string password) {
			// Any exception returns "", such as invalid Base64 or a padding error from a wrong
			// password.
			string retString = "";
			try {
				RijndaelManaged rijndael = new RijndaelManaged();

				//暗号化に使用する鍵とIVを、passwordから生成する
				byte[] key, iv;
				GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);

				rijndael.Key = key;
				rijndael.IV = iv;

				//文字列をbyte型配列に戻す
				byte[] strBytes = Convert.FromBase64String(sourceString);

				//対称暗号オブジェクトの作成
				ICryptoTransform decryptor = rijndael.CreateDecryptor();

				byte[] decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

				decryptor.Dispose();

				//byte型配列を文字列に戻す
				retString = Encoding.UTF8.GetString(decBytes);
			} catch {
				retString = "";
			}
			return retString;
		}

		//パスワードから共有鍵と初期化ベクタを生成する
		private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv) {
			//パスワードから共通鍵を作成する
			byte[] salt = System.Text.Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
			// PBKDF2 with a fixed salt and 1000 iterations gives the same bytes for the same
			// password on every call, which decryption relies on. The key is read first and the IV
			// next from the same byte stream, so swapping the two reads would change both.
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
			//反復回数を指定する デフォルトで1000回
			deriveBytes.IterationCount = 1000;

			//共有鍵を作成する
			key = deriveBytes.GetBytes(keySize / 8);
			//初期化ベクタを作成する
			iv = deriveBytes.GetBytes(blockSize / 8);
		}

		
		/// PC情報取得
		public static void GetPCInfo( ) {
		}

		/**************************************************************/
		/**PC他系************************************/
		/**************************************************************/
		public static string GetOSName999() {
			return "";
		}


		/// OS名取得
		public static string GetOSName() {
			string osName = "不明";

			// Tries the NT CurrentVersion key first, then the older one. If neither opens, "不明" is
			// returned; if the key opens but lacks ProductName, the cast yields null.
			Microsoft.Win32.RegistryKey regKey =
				Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
					"SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", false);

			if (regKey == null) {
				regKey =
				Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
					"SOFTWARE\\Microsoft\\Windows\\CurrentVersion", false);
				if (regKey == null) {
					return osName;
				}
			}

			osName = (string)regKey.GetValue("ProductName");
			regKey.Close();
			return osName;
		}

	}
	// Tools
}
