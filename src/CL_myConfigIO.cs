/*
 * Loads and saves the program's settings, and keeps a hidden record used to check a usage period.
 * Settings live in static fields of CL_myConfig and in two lists passed by reference: the mail
 * settings ms and the user menu umnu. WriteSystemConfig writes them as "Key = value" lines to
 * Config.cfg in the folder CL_Tools.GetAppPath returns. ReadSystemConfig first resets everything
 * with SetDefault and then overwrites each field whose key it finds. Passwords are encrypted on
 * write and decrypted on read with one key derived from CL_Global.CriptoPW and CL_Global.ksv, and
 * WriteSiyouKigenFile and ReadSiyouKigenFile store and check a triple-encrypted record in the
 * common application data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;      //XMLファイルのためのusingステートメント
using System.Xml.Serialization;
using System.Windows.Forms;

using System.Web;
using System.Threading;                  //スレッドを使うのに必要
using System.IO;                         //System.IO.FileStreamを使って保存するのに必要

using System.Security.Cryptography.X509Certificates;


namespace WinAlertForClient
{
	/// <summary>
	/// Has no fields of its own; every method reads or writes the static CL_myConfig and CL_Global
	/// state, so an instance only serves as a way to call them.
	/// </summary>
	public class CL_myConfigIO
    {

        /// <summary>
        /// Puts every CL_myConfig setting that the config file can carry back to a fixed starting
        /// value. ReadSystemConfig calls it before parsing, so any key missing from Config.cfg
        /// keeps the value set here.
        /// </summary>
        public void SetDefault()
        {
            CL_myConfig.frmStyle = 0;
            
            // Empty until a LoginID or LoginPW line is read; a LoginPW that fails to decrypt also
            // ends up empty.
            CL_myConfig.logID = "";
            CL_myConfig.logPW = "";
            // Holds only the scheme prefix until the user or the file supplies a full address.
            CL_myConfig.GSBaseURL = "https://";
            CL_myConfig.lastChkDT = "";
            CL_myConfig.intval = 300;
            CL_myConfig.blintval = 500;
            CL_myConfig.AlTime = 0;
            CL_myConfig.KansiEna = true;
            CL_myConfig.ZyotyuFlg = true;
            CL_myConfig.ScrbarFlg = true;
            CL_myConfig.BatuRyosyoFlg = true;
            CL_myConfig.tar_Mail = true;
            CL_myConfig.tar_Kairan = true;
            CL_myConfig.tar_ShortMail = true;
            CL_myConfig.tar_Schedule = true;
            CL_myConfig.tar_ScheduleToday = true;
            // The first color set starts as 255, 255, 200; the second set below starts as 255,
            // 255, 255.
            CL_myConfig.Color_R = 255;
            CL_myConfig.Color_G = 255;
            CL_myConfig.Color_B = 200;
            CL_myConfig.Color_R2 = 255;
            CL_myConfig.Color_G2 = 255;
            CL_myConfig.Color_B2 = 255;
            CL_myConfig.TopMostFlg = true;
            CL_myConfig.ToukaRitu = 1.0d;
            CL_myConfig.ScheAlHun = 5;
            // Packs three bytes into one int: 200 << 16 is 13107200, 255 << 8 is 65280, and adding
            // 255 gives 13172735, so 200 sits in bits 16 to 23 and 255 fills the two lower bytes.
            CL_myConfig.UserColors[0] = ((200 << 16) + (255 << 8) + 255);
            // The remaining slots each hold 16711680 + 65280 + 255 = 16777215. All 16 indexes 0 to
            // 15 are set, which matches the UserColor_01 to UserColor_16 keys that the writer and
            // reader use.
            CL_myConfig.UserColors[1] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[2] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[3] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[4] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[5] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[6] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[7] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[8] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[9] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[10] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[11] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[12] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[13] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[14] = ((255 << 16) + (255 << 8) + 255);
            CL_myConfig.UserColors[15] = ((255 << 16) + (255 << 8) + 255);

            // Four text color sets follow; they start as 0,0,0, then 0,0,255, then 128,0,128, and
            // then 255,0,0.
            CL_myConfig.Mozi_Col_R = 0;
            CL_myConfig.Mozi_Col_G = 0;
            CL_myConfig.Mozi_Col_B = 0;
            CL_myConfig.Mozi_Col_R2 = 0;
            CL_myConfig.Mozi_Col_G2 = 0;
            CL_myConfig.Mozi_Col_B2 = 255;
            CL_myConfig.Mozi_Col_R3= 128;
            CL_myConfig.Mozi_Col_G3 = 0;
            CL_myConfig.Mozi_Col_B3 = 128;
            CL_myConfig.Mozi_Col_R4 = 255;
            CL_myConfig.Mozi_Col_G4 = 0;
            CL_myConfig.Mozi_Col_B4 = 0;

            CL_myConfig.mailIgnoreMess = false;
            CL_myConfig.mailerDefaultFlg = true;
            CL_myConfig.mailerFullPath = "";

            // Both window positions start at -1000 on each axis and the display window size at 250
            // by 70, until values are read from Config.cfg.
            CL_myConfig.DispFrmLoc_X = -1000;
            CL_myConfig.DispFrmLoc_Y = -1000;
            CL_myConfig.DispFrmCliLoc_W = 250;
            CL_myConfig.DispFrmCliLoc_H = 70;
            CL_myConfig.SettingFrmLoc_X = -1000;
            CL_myConfig.SettingFrmLoc_Y = -1000;
        }


		/// <summary>
		/// Writes every CL_myConfig setting, each entry of ms.lst and each entry of umnu.lst to a
		/// temporary file, then copies that file over Config.cfg and deletes it. The ref parameters
		/// are only read. It returns 0 on success and -1 if any step throws.
		/// </summary>
		public int WriteSystemConfig(ref CL_MailSettings ms, ref CL_UserMenuList umnu)
		{
			int result = 0;

			try
			{
                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "ファイルオープン");
                }

                // The temporary file sits beside Config.cfg; a later successful save truncates it
                // because StreamWriter opens it for overwrite.
                string tmpPath = CL_Tools.GetAppPath() + "Config.cfg.tmp";

                // The using block must end before CopyTo, because disposing the writer flushes the
                // text and releases the file; a copy made while the writer is open could copy
                // partial content.
                using ( StreamWriter writer = new StreamWriter(tmpPath))
                {
                    if (CL_Global.debugMode)
                    {
                        CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "保存開始");
                    }
                    // Derived the same way as in ReadSystemConfig; if the two derivations
                    // differed, saved passwords would not decrypt and the reader would fall back
                    // to empty strings.
                    string key = CL_Tools.DecryptString(CL_Global.CriptoPW, CL_Global.ksv);

                    // Header lines begin with '#', and the reader skips any trimmed line that
                    // starts with '#', as well as blank lines.
                    writer.WriteLine("#####################################################");
                    writer.WriteLine("#                                                   #");
                    writer.WriteLine("#    System Config File                             #");
                    writer.WriteLine("#                                                   #");
                    writer.WriteLine("#####################################################");
                    writer.WriteLine("");

                    // Each line is the key, " = ", and the value. The reader splits on '=' and
                    // matches the key exactly, so keys written here must match the case labels in
                    // ReadSystemConfig.
                    writer.WriteLine("LoginID = {0}", CL_myConfig.logID);
                    // Only the encrypted form of the login password reaches the file;
                    // ReadSystemConfig decrypts it with the same key.
                    writer.WriteLine("LoginPW = {0}", CL_Tools.EncryptString(CL_myConfig.logPW, key));
                    writer.WriteLine("GSBaseURL = {0}", CL_myConfig.GSBaseURL);
                    writer.WriteLine("CheckInterval = {0}", CL_myConfig.intval.ToString());
                    writer.WriteLine("BlinkInterval = {0}", CL_myConfig.blintval.ToString());
                    writer.WriteLine("AlertTime = {0}", CL_myConfig.AlTime.ToString());
                    writer.WriteLine("KansiEnabled = {0}", CL_myConfig.KansiEna.ToString());
                    writer.WriteLine("ZyoutyuFlg = {0}", CL_myConfig.ZyotyuFlg.ToString());
                    writer.WriteLine("ScrbarFlg = {0}", CL_myConfig.ScrbarFlg.ToString());
                    writer.WriteLine("BatuRyosyoFlg = {0}", CL_myConfig.BatuRyosyoFlg.ToString());
                    writer.WriteLine("tar_Mail = {0}", CL_myConfig.tar_Mail.ToString());
                    writer.WriteLine("tar_Kairan = {0}", CL_myConfig.tar_Kairan.ToString());
                    writer.WriteLine("tar_ShortMail = {0}", CL_myConfig.tar_ShortMail.ToString());
                    writer.WriteLine("tar_Schedule = {0}", CL_myConfig.tar_Schedule.ToString());
                    writer.WriteLine("tar_ScheduleToday = {0}", CL_myConfig.tar_ScheduleToday.ToString());
                    writer.WriteLine("Color_R = {0}", CL_myConfig.Color_R.ToString());
                    writer.WriteLine("Color_G = {0}", CL_myConfig.Color_G.ToString());
                    writer.WriteLine("Color_B = {0}", CL_myConfig.Color_B.ToString());
                    writer.WriteLine("Color_R2 = {0}", CL_myConfig.Color_R2.ToString());
                    writer.WriteLine("Color_G2 = {0}", CL_myConfig.Color_G2.ToString());
                    writer.WriteLine("Color_B2 = {0}", CL_myConfig.Color_B2.ToString());
                    writer.WriteLine("TopMostFlg = {0}", CL_myConfig.TopMostFlg.ToString());
                    writer.WriteLine("ToukaRitu = {0}", CL_myConfig.ToukaRitu.ToString());
                    writer.WriteLine("ScheAlHun = {0}", CL_myConfig.ScheAlHun.ToString());

                    // Builds two-digit names: i = 1 becomes "01" and writes UserColors[0], and i =
                    // 16 becomes "16" and writes UserColors[15], giving the keys UserColor_01 to
                    // UserColor_16.
                    for (int i = 1; i <= 16; i++)
                    {
                        writer.WriteLine("UserColor_{0} = {1}", i.ToString().PadLeft(2, '0'), CL_myConfig.UserColors[i - 1].ToString());
                    }

                    writer.WriteLine("Mozi_Col_R = {0}", CL_myConfig.Mozi_Col_R.ToString());
                    writer.WriteLine("Mozi_Col_G = {0}", CL_myConfig.Mozi_Col_G.ToString());
                    writer.WriteLine("Mozi_Col_B = {0}", CL_myConfig.Mozi_Col_B.ToString());
                    writer.WriteLine("Mozi_Col_R2 = {0}", CL_myConfig.Mozi_Col_R2.ToString());
                    writer.WriteLine("Mozi_Col_G2 = {0}", CL_myConfig.Mozi_Col_G2.ToString());
                    writer.WriteLine("Mozi_Col_B2 = {0}", CL_myConfig.Mozi_Col_B2.ToString());
                    writer.WriteLine("Mozi_Col_R3 = {0}", CL_myConfig.Mozi_Col_R3.ToString());
                    writer.WriteLine("Mozi_Col_G3 = {0}", CL_myConfig.Mozi_Col_G3.ToString());
                    writer.WriteLine("Mozi_Col_B3 = {0}", CL_myConfig.Mozi_Col_B3.ToString());
                    writer.WriteLine("Mozi_Col_R4 = {0}", CL_myConfig.Mozi_Col_R4.ToString());
                    writer.WriteLine("Mozi_Col_G4 = {0}", CL_myConfig.Mozi_Col_G4.ToString());
                    writer.WriteLine("Mozi_Col_B4 = {0}", CL_myConfig.Mozi_Col_B4.ToString());

                    // Each mail entry is written as a block that opens with mailSetting. The
                    // reader creates a new entry on mailSetting and applies the following mail
                    // keys to it, so mailSetting must stay first in the block.
                    foreach (var m in ms.lst)
                    {
                        writer.WriteLine("mailSetting = {0}", m.SettingName);
                        writer.WriteLine("mailCheckFlag = {0}", m.ChkFlg);
                        writer.WriteLine("mailUserID = {0}", m.mailUserID);
                        // The mail password is encrypted with the same key as the login password.
                        writer.WriteLine("mailPW = {0}", CL_Tools.EncryptString(m.mailPW, key));
                        writer.WriteLine("mailPop3SrvName = {0}", m.mailPop3SrvName);
                        writer.WriteLine("mailPortNum = {0}", m.mailPortNum.ToString());
                        writer.WriteLine("mailSSL = {0}", m.mailSSL.ToString());
                        // The blank separator line has no effect on reading, because empty lines
                        // are skipped.
                        writer.WriteLine("");
                    }

                    writer.WriteLine("mailIgnoreMess = {0}", CL_myConfig.mailIgnoreMess.ToString());
                    writer.WriteLine("mailerDefaultFlg = {0}", CL_myConfig.mailerDefaultFlg.ToString());
                    writer.WriteLine("mailerFullPath = {0}", CL_myConfig.mailerFullPath.ToString());

                    writer.WriteLine("DispFrmLoc_X = {0}", CL_myConfig.DispFrmLoc_X.ToString());
                    writer.WriteLine("DispFrmLoc_Y = {0}", CL_myConfig.DispFrmLoc_Y.ToString());
                    writer.WriteLine("DispFrmCliLoc_W = {0}", CL_myConfig.DispFrmCliLoc_W.ToString());
                    writer.WriteLine("DispFrmCliLoc_H = {0}", CL_myConfig.DispFrmCliLoc_H.ToString());
                    writer.WriteLine("SettingFrmLoc_X = {0}", CL_myConfig.SettingFrmLoc_X.ToString());
                    writer.WriteLine("SettingFrmLoc_Y = {0}", CL_myConfig.SettingFrmLoc_Y.ToString());

                    // Each user menu entry opens with userMenuType, which the reader uses to start
                    // a new entry. Unlike the mail blocks, no blank line separates these entries.
                    foreach (var um in umnu.lst)
                    {
                        writer.WriteLine("userMenuType = {0}", um.mTyp.ToString());
                        writer.WriteLine("userMenuText = {0}", um.MenuText);
                        writer.WriteLine("userMenuStartRunFlg = {0}", um.stRunFlg.ToString());
                        writer.WriteLine("userMenuFolder = {0}", um.runFileName);
                        writer.WriteLine("userMenuCmdParam = {0}", um.CmdParam);
                    }

                }

                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "保存終了");
                }

                //書き込みが終了したら、エラーが出る確率を減らすために、一時ファイルを書き出してから差し替える
                FileInfo objFile = new FileInfo(tmpPath);

                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "本番ファイルへの上書き開始");
                }

                // Config.cfg is replaced only after the temporary file is complete; overwrite is
                // true, so an existing Config.cfg is replaced and not treated as an error.
                objFile.CopyTo(CL_Tools.GetAppPath() + "Config.cfg" , true);

              
                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "本番ファイルへの上書き完了");
                }


                // If CopyTo throws, this Delete is skipped, the temporary file stays, and the
                // method returns -1.
                objFile.Delete();
                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "一時ファイル削除完了");
                }
			}
			catch (Exception e)
			{
				// An exception before CopyTo leaves any earlier Config.cfg as it was; the message
				// also goes to the debug log when debugMode is on.
				Console.WriteLine("Exception: " + e.Message);

                if (CL_Global.debugMode)
                {
                    CL_Global.WriteLog("デバッグ用ログ_WriteSystemConfig.txt", System.DateTime.Now.ToString() + "Exception: " + e.Message );
                }

                return -1;
            }

            
            return result;
        }

        /// <summary>
        /// Rebuilds settings from Config.cfg: it resets CL_myConfig with SetDefault, calls ms.Init,
        /// and then applies each recognised line. When the file is missing it calls
        /// CL_myConfig.LoadAppPropaties instead. umnu is not reset here, so menu entries are
        /// appended to whatever the caller passes in. Returns 0 on success and -1 if anything
        /// throws.
        /// </summary>
        public int ReadSystemConfig( ref CL_MailSettings ms, ref CL_UserMenuList umnu)
        {
            int result = 0;
            // Index of the mail entry that mail keys apply to. It stays -1 until the first
            // mailSetting line, so mail keys before any mailSetting are ignored.
            int nowID = -1;
            // Same role as nowID for user menu entries, set by userMenuType lines.
            int uNowID = -1;

            try
            {
                // Before the file is opened, SetDefault and ms.Init run, so every setting has a
                // value even if the file lacks a key.
                string path = CL_Tools.GetAppPath() + "Config.cfg";

                //まずは初期値を無理やり与えておく
                SetDefault();

                //最初に、メール設定を初期化しておきます。
                ms.Init();

                if (File.Exists(path))
                {
                    using (StreamReader sr = new StreamReader(path))
                    {
                        // Must be derived exactly as in WriteSystemConfig for the stored passwords
                        // to decrypt.
                        string key = CL_Tools.DecryptString(CL_Global.CriptoPW, CL_Global.ksv);

                        while (true)
                        {
                            string line = sr.ReadLine();

                            // ReadLine returns null only at end of stream, which ends the loop.
                            if (line == null) break;

                            line = line.Trim();

                            if (line.Length == 0) continue;
                            // Substring(0,1) cannot fail here because empty lines were skipped on
                            // the line above.
                            if (line.Substring(0,1) == "#") continue;

                            //##
                            //以下は本番処理。
                            //##
                            string str = CL_Tools.GetOneData(ref line, "=");

                            // The switch is on the text before '='. It works only if that key
                            // comes back without the spaces the writer puts around '=', and line
                            // then holds just the value. Unknown keys match no case and are
                            // ignored, and a key that appears twice keeps its last value.
                            switch (str)
                            {
                                case "LoginID":
                                    CL_myConfig.logID = line;
                                    break;
                                // A value that fails to decrypt leaves the login password empty,
                                // and reading continues; the inner catch keeps this error from
                                // aborting the whole read.
                                case "LoginPW":
                                    try
                                    {
                                        CL_myConfig.logPW = CL_Tools.DecryptString(line, key);
                                    }
                                    catch
                                    {
                                        CL_myConfig.logPW = "";
                                    }
                                    break;
                                case "GSBaseURL":
                                    CL_myConfig.GSBaseURL = line;
                                    break;
                                // int.Parse throws on a malformed number. That exception reaches
                                // the outer catch, ends the read with -1 and leaves later keys at
                                // their defaults.
                                case "CheckInterval":
                                    CL_myConfig.intval = int.Parse(line);
                                    break;
                                case "BlinkInterval":
                                    CL_myConfig.blintval = int.Parse(line);
                                    break;
                                case "AlertTime":
                                    CL_myConfig.AlTime = int.Parse(line);
                                    break;
                                case "KansiEnabled":
                                    // bool.Parse accepts "True" and "False" in any case, which is
                                    // what bool.ToString writes.
                                    CL_myConfig.KansiEna = bool.Parse(line);
                                    break;
                                case "ZyoutyuFlg":
                                    CL_myConfig.ZyotyuFlg = bool.Parse(line);
                                    break;
                                case "ScrbarFlg":
                                    CL_myConfig.ScrbarFlg = bool.Parse(line);
                                    break;
                                case "BatuRyosyoFlg":
                                    CL_myConfig.BatuRyosyoFlg = bool.Parse(line);
                                    break;
                                case "tar_Mail":
                                    CL_myConfig.tar_Mail = bool.Parse(line);
                                    break;
                                case "tar_Kairan":
                                    CL_myConfig.tar_Kairan = bool.Parse(line);
                                    break;
                                case "tar_ShortMail":
                                    CL_myConfig.tar_ShortMail = bool.Parse(line);
                                    break;
                                case "tar_Schedule":
                                    CL_myConfig.tar_Schedule = bool.Parse(line);
                                    break;
                                case "tar_ScheduleToday":
                                    CL_myConfig.tar_ScheduleToday = bool.Parse(line);
                                    break;
                                case "Color_R":
                                    CL_myConfig.Color_R = int.Parse(line);
                                    break;
                                case "Color_G":
                                    CL_myConfig.Color_G = int.Parse(line);
                                    break;
                                case "Color_B":
                                    CL_myConfig.Color_B = int.Parse(line);
                                    break;
                                case "Color_R2":
                                    CL_myConfig.Color_R2 = int.Parse(line);
                                    break;
                                case "Color_G2":
                                    CL_myConfig.Color_G2 = int.Parse(line);
                                    break;
                                case "Color_B2":
                                    CL_myConfig.Color_B2 = int.Parse(line);
                                    break;
                                case "TopMostFlg":
                                    CL_myConfig.TopMostFlg = bool.Parse(line);
                                    break;
                                case "ToukaRitu":
                                    // Read with double.Parse, while the writer produced the text
                                    // with double.ToString.
                                    CL_myConfig.ToukaRitu = double.Parse(line);
                                    break;
                                case "ScheAlHun":
                                    CL_myConfig.ScheAlHun = int.Parse(line);
                                    break;
                                // UserColor_01 to UserColor_16 map to indexes 0 to 15, the inverse
                                // of the writer's loop.
                                case "UserColor_01":
                                    CL_myConfig.UserColors[0] = int.Parse(line);
                                    break;
                                case "UserColor_02":
                                    CL_myConfig.UserColors[1] = int.Parse(line);
                                    break;
                                case "UserColor_03":
                                    CL_myConfig.UserColors[2] = int.Parse(line);
                                    break;
                                case "UserColor_04":
                                    CL_myConfig.UserColors[3] = int.Parse(line);
                                    break;
                                case "UserColor_05":
                                    CL_myConfig.UserColors[4] = int.Parse(line);
                                    break;
                                case "UserColor_06":
                                    CL_myConfig.UserColors[5] = int.Parse(line);
                                    break;
                                case "UserColor_07":
                                    CL_myConfig.UserColors[6] = int.Parse(line);
                                    break;
                                case "UserColor_08":
                                    CL_myConfig.UserColors[7] = int.Parse(line);
                                    break;
                                case "UserColor_09":
                                    CL_myConfig.UserColors[8] = int.Parse(line);
                                    break;
                                case "UserColor_10":
                                    CL_myConfig.UserColors[9] = int.Parse(line);
                                    break;
                                case "UserColor_11":
                                    CL_myConfig.UserColors[10] = int.Parse(line);
                                    break;
                                case "UserColor_12":
                                    CL_myConfig.UserColors[11] = int.Parse(line);
                                    break;
                                case "UserColor_13":
                                    CL_myConfig.UserColors[12] = int.Parse(line);
                                    break;
                                case "UserColor_14":
                                    CL_myConfig.UserColors[13] = int.Parse(line);
                                    break;
                                case "UserColor_15":
                                    CL_myConfig.UserColors[14] = int.Parse(line);
                                    break;
                                case "UserColor_16":
                                    CL_myConfig.UserColors[15] = int.Parse(line);
                                    break;
                                case "Mozi_Col_R":
                                    CL_myConfig.Mozi_Col_R = int.Parse(line);
                                    break;
                                case "Mozi_Col_G":
                                    CL_myConfig.Mozi_Col_G = int.Parse(line);
                                    break;
                                case "Mozi_Col_B":
                                    CL_myConfig.Mozi_Col_B = int.Parse(line);
                                    break;
                                case "Mozi_Col_R2":
                                    CL_myConfig.Mozi_Col_R2 = int.Parse(line);
                                    break;
                                case "Mozi_Col_G2":
                                    CL_myConfig.Mozi_Col_G2 = int.Parse(line);
                                    break;
                                case "Mozi_Col_B2":
                                    CL_myConfig.Mozi_Col_B2 = int.Parse(line);
                                    break;
                                case "Mozi_Col_R3":
                                    CL_myConfig.Mozi_Col_R3 = int.Parse(line);
                                    break;
                                case "Mozi_Col_G3":
                                    CL_myConfig.Mozi_Col_G3 = int.Parse(line);
                                    break;
                                case "Mozi_Col_B3":
                                    CL_myConfig.Mozi_Col_B3 = int.Parse(line);
                                    break;
                                case "Mozi_Col_R4":
                                    CL_myConfig.Mozi_Col_R4 = int.Parse(line);
                                    break;
                                case "Mozi_Col_G4":
                                    CL_myConfig.Mozi_Col_G4 = int.Parse(line);
                                    break;
                                case "Mozi_Col_B4":
                                    CL_myConfig.Mozi_Col_B4 = int.Parse(line);
                                    break;
                                // Starts a new mail entry. nowID becomes the index of the entry
                                // just added: after adding the third entry, Count is 3 and nowID
                                // is 2.
                                case "mailSetting":
                                    CL_MailSettingsMember m = new CL_MailSettingsMember();
                                    m.SettingName = line;
                                    ms.lst.Add(m);
                                    nowID = ms.lst.Count - 1;
                                    break;
                                case "mailCheckFlag":
                                    // The range check skips mail keys when no mailSetting line has
                                    // been seen yet.
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        ms.lst[nowID].ChkFlg = bool.Parse(line);
                                    }
                                    break;
                                case "mailUserID":
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        ms.lst[nowID].mailUserID = line;
                                    }
                                    break;
                                // Like LoginPW, a mail password that cannot be decrypted becomes
                                // empty instead of aborting the read.
                                case "mailPW":
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        try {
                                            ms.lst[nowID].mailPW = CL_Tools.DecryptString(line, key);
                                        }
                                        catch
                                        {
                                            ms.lst[nowID].mailPW = "";
                                        }
                                    }
                                    break;
                                case "mailPop3SrvName":
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        ms.lst[nowID].mailPop3SrvName = line;
                                    }
                                    break;
                                case "mailPortNum":
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        ms.lst[nowID].mailPortNum = int.Parse(line);
                                    }
                                    break;
                                case "mailSSL":
                                    if (nowID > -1 && nowID < ms.lst.Count)
                                    {
                                        ms.lst[nowID].mailSSL = bool.Parse(line);
                                    }
                                    break;
                                // Starts a new user menu entry, and uNowID points at it. A
                                // non-numeric type throws before the Add, so no entry is created
                                // for that line.
                                case "userMenuType":
                                    CL_UserMenuListMember um = new CL_UserMenuListMember();
                                    um.mTyp = int.Parse(line);
                                    umnu.lst.Add(um);
                                    uNowID = umnu.lst.Count - 1;
                                    break;
                                // User menu keys are ignored until a userMenuType line has set
                                // uNowID.
                                case "userMenuText":
                                    if (uNowID > -1 && uNowID < umnu.lst.Count)
                                    {
                                        umnu.lst[uNowID].MenuText = line;
                                    }
                                    break;
                                case "userMenuStartRunFlg":
                                    if (uNowID > -1 && uNowID < umnu.lst.Count)
                                    {
                                        umnu.lst[uNowID].stRunFlg = bool.Parse(line);
                                    }
                                    break;
                                case "userMenuFolder":
                                    if (uNowID > -1 && uNowID < umnu.lst.Count)
                                    {
                                        umnu.lst[uNowID].runFileName = line;
                                    }
                                    break;
                                case "userMenuCmdParam":
                                    if (uNowID > -1 && uNowID < umnu.lst.Count)
                                    {
                                        umnu.lst[uNowID].CmdParam = line;
                                    }
                                    break;
                                // These global keys do not close an open block; a mail or user
                                // menu key that appears later in the file still applies to the
                                // last entry.
                                case "mailIgnoreMess":
                                    CL_myConfig.mailIgnoreMess = bool.Parse(line);
                                    break;
                                case "mailerDefaultFlg":
                                    CL_myConfig.mailerDefaultFlg = bool.Parse(line);
                                    break;
                                case "mailerFullPath":
                                    CL_myConfig.mailerFullPath = line;
                                    break;
                                case "DispFrmLoc_X":
                                    CL_myConfig.DispFrmLoc_X = int.Parse(line);
                                    break;
                                case "DispFrmLoc_Y":
                                    CL_myConfig.DispFrmLoc_Y = int.Parse(line);
                                    break;
                                case "DispFrmCliLoc_W":
                                    CL_myConfig.DispFrmCliLoc_W = int.Parse(line);
                                    break;
                                case "DispFrmCliLoc_H":
                                    CL_myConfig.DispFrmCliLoc_H = int.Parse(line);
                                    break;
                                case "SettingFrmLoc_X":
                                    CL_myConfig.SettingFrmLoc_X = int.Parse(line);
                                    break;
                                case "SettingFrmLoc_Y":
                                    CL_myConfig.SettingFrmLoc_Y = int.Parse(line);
                                    break;

                            }
                        }

                    }
                }
                else
                {
                    // Runs only when Config.cfg does not exist, after SetDefault and ms.Init have
                    // already run.
                    CL_myConfig.LoadAppPropaties();
                }

                //起動時処理情報リストが0の場合には、フォルダを表示するようなプロパティを付与しておく。
                
                if (umnu.lst.Count() == 0)
                {
                    // This default entry is added whenever no user menu entry was loaded, whether
                    // or not Config.cfg existed. It is skipped if an exception returned -1 first.
                    CL_UserMenuListMember um = new CL_UserMenuListMember();

                    um.mTyp = 5;
                    um.MenuText = "デスクトップの表示";
                    um.stRunFlg = false;
                    um.runFileName = "デスクトップの表示";
                    um.CmdParam = "";
                    umnu.lst.Add(um);
                }
                
            }
            catch (Exception e)
            {
                // Any fields set before the failure keep their values, and the rest stay as
                // SetDefault left them.
                Console.WriteLine("Exception: " + e.Message);
                return -1;
            }

            return result;
        }


        /// <summary>
        /// Writes the encrypted usage-period record to index.dat in a fixed folder under the common
        /// application data folder, creating that folder if needed, and marks the file hidden. With
        /// adminflg true, the first-run field is written as "0000/00/00 00:00:00" instead of
        /// CL_Global.FirstExecDT. Returns 0, or -1 on any exception.
        /// </summary>
        public int WriteSiyouKigenFile(bool adminflg)
        {
            int result = 0;
            string key;
            string key2;
            string cont;

            string TempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
 
            try
            {
                // Each folder level is created only when it does not exist, so repeated calls
                // leave existing folders alone.
                TempPath += "\\Temp\\";
                if (!Directory.Exists(TempPath))
                {
                    Directory.CreateDirectory(TempPath);
                    Application.DoEvents();
                }

                // The braced folder name must match the path that ReadSiyouKigenFile builds,
                // character for character.
                TempPath += "{be470926-cbf1-4ab4-8c24-581a5d4f9663}\\";
                if (!Directory.Exists(TempPath))
                {
                    Directory.CreateDirectory(TempPath);
                    Application.DoEvents();
                }


                string path = TempPath + "index.dat";

                using ( StreamWriter sw = new StreamWriter(path))
                {
                    // key encrypts the record; key2 is written as its first field, and
                    // ReadSiyouKigenFile compares that field with key2.
                    key = CL_Tools.DecryptString(CL_Global.CriptoPW, CL_Global.ksv);
                    key2 = CL_Tools.DecryptString(CL_Global.CriptoPW2, CL_Global.ksv);

                    // The record is key2, the first-run field and CL_Global.SyumatuDT, separated
                    // by " , ". The all-zero first-run text is the value ReadSiyouKigenFile looks
                    // for to restart the first-run date.
                    if (adminflg == true){
                        cont = key2 + " , 0000/00/00 00:00:00 , " + CL_Global.SyumatuDT;
                    }
                    else{
                        cont = key2 + " , " + CL_Global.FirstExecDT + " , " + CL_Global.SyumatuDT;
                    }

                    // The result is encrypted three times in a row with the same key;
                    // ReadSiyouKigenFile decrypts exactly three times, so both counts must stay
                    // equal.
                    cont = CL_Tools.EncryptString(cont, key);
                    cont = CL_Tools.EncryptString(cont, key);
                    cont = CL_Tools.EncryptString(cont, key);
                    sw.WriteLine(cont);

                }

                // Adds the Hidden flag to the attributes the file already has, without clearing
                // the others.
                FileAttributes fa = File.GetAttributes(path);
                // ファイル属性(隠しファイル)の付与
                fa |= FileAttributes.Hidden;
                // ファイル属性の設定
                File.SetAttributes(path, fa);



            }
            catch (Exception e)
            {
                // A failure here also makes ReadSiyouKigenFile return -1 when it called this
                // method.
                Console.WriteLine("Exception: " + e.Message);
                return -1;
            }

            return result;
        }

        // 0 : ファイルは、問題なし
        //-1 : 使用期限切れ、または期限ファイルが怪しい


        public int ReadSiyouKigenFile()
        {
            // ReadSiyouKigenFile returns 0 when the record is valid and current, and -1 otherwise.
            // If index.dat is missing, it first writes one with the current time as the first run.
            // It then decrypts the record and checks that the first field equals key2, that now is
            // before CL_Global.SyumatuDT, and that the first run is no more than one month back. A
            // decryption or parse failure reaches the catch and also gives -1.
            int result = 0;
            string key;
            string key2;
            string cont;
            string cont2 = "";
            string cont3;
            string cont4;
            string TempPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            try
            {
                // Must name the same file that WriteSiyouKigenFile writes.
                string path = TempPath + "\\Temp\\{be470926-cbf1-4ab4-8c24-581a5d4f9663}\\index.dat";

                //まだファイルが無い場合には、
                if (!File.Exists(path))
                {
                    // On first run, the current time becomes FirstExecDT and the record is
                    // written, so it can be read back below.
                    CL_Global.FirstExecDT = DateTime.Now.ToString();

                    result = WriteSiyouKigenFile(false);
                   
                }

                // Reading goes ahead only when the file already existed or was just written
                // without error.
                if (result == 0)
                {
                    cont2 = "";

                    using (StreamReader sr = new StreamReader(path))
                    {
                            key = CL_Tools.DecryptString(CL_Global.CriptoPW, CL_Global.ksv);
                            key2 = CL_Tools.DecryptString(CL_Global.CriptoPW2, CL_Global.ksv);
                            cont2 = sr.ReadToEnd();
                           
                    }

                    // Three decryptions undo the three encryptions from WriteSiyouKigenFile.
                    cont2 = CL_Tools.DecryptString(cont2, key);
                    cont2 = CL_Tools.DecryptString(cont2, key);
                    cont2 = CL_Tools.DecryptString(cont2, key);

                    // Takes the first two comma-separated fields, key2 and the first-run date. The
                    // comparisons below rely on GetOneData dropping the spaces that the writer
                    // puts around each comma.
                    cont = CL_Tools.GetOneData(ref cont2, ",");
                    cont3 = CL_Tools.GetOneData(ref cont2, ",");

                    // A first field that does not equal key2 gives -1 without any date check.
                    if (cont == key2)
                    {
                        // The all-zero first-run text, written when adminflg was true, is replaced
                        // by the current time, and the record is rewritten with adminflg false, so
                        // this happens only once.
                        if (cont3 == "0000/00/00 00:00:00")
                        {
                            CL_Global.FirstExecDT = DateTime.Now.ToString();
                            cont3 = CL_Global.FirstExecDT;
                            result = WriteSiyouKigenFile(false);


                        }

                        if (result == 0 )
                        {
                            // Both checks use the current local time as text from
                            // DateTime.ToString, so they depend on CL_Tools.CompDateString
                            // handling that format.
                            cont4 = DateTime.Now.ToString();
                            // kaisisen is the current time minus one calendar month, the earliest
                            // first-run date that still passes.
                            string kaisisen = System.DateTime.Now.AddMonths(-1).ToString();     //これは仕様では取ってない判定

                            // The code treats a result of 0 or more as now being at or past
                            // CL_Global.SyumatuDT, which gives -1.
                            if (CL_Tools.CompDateString(cont4, CL_Global.SyumatuDT) >= 0)
                            {
                                result = -1;
                            }else if (CL_Tools.CompDateString(cont3, kaisisen) < 0 ){
                                result = -1;
                            }
                        }
                    
                    }else{
                        result = -1;
                    }


                }else{
                    // Reached when writing the missing file failed, so there is no record to
                    // check.
                    result = -1;
                }

            }
            catch (Exception e)
            {
                // An exception from reading, decrypting or comparing also counts as a failed
                // check.
                Console.WriteLine("Exception: " + e.Message);
                return -1;
            }

            return result;
        }


    }
}
