/*
 * Sends one Telegram bot message per run, building its settings from a local ini file, an
 * encrypted block inside that file and the command line, and allowing the send only if a license
 * hash matches. Main reads the ini file and has LicenseClass decrypt its k1= entry, with a key
 * made from the command-line chat_id and an IV made from the de= date. ParserCommand then fills
 * the static fields from the decrypted lines first and from the arguments second, so arguments
 * win. LicensOK must run after Decrytpe, because it compares against the chat_id that Decrytpe
 * stored. A passing run builds the sendMessage URL, wraps the text in a JSON payload and posts it
 * with RestSharp.
 */
using System;
using Newtonsoft.Json;
using System.Diagnostics;
using RestSharp;
using Newtonsoft.Json.Linq;
using System.IO;
using Win = Microsoft.Win32;

using System.Windows.Forms;


namespace TelegramBot
{
    public class LicenseClass
    {
        /// <summary>
        /// Set only by Decrytpe from a chat_id= argument. If no such argument is given it stays
        /// empty, and LicensOK then fails for any non-empty chat_id.
        /// </summary>
        string chat_id = "";
        public LicenseClass()
        {

        }
        /// <summary>
        /// Rebuilds the expected key as the lowercase hex SHA-256 of a UTF-8 challenge string.
        /// Returns true only when that hash equals licensekey, the stored chat_id equals s_chat_id
        /// and the current time is not past dateexpired.
        /// </summary>
        public Boolean LicensOK(string token, string s_chat_id, string MyLicensekey, DateTime dateexpired, string licensekey, string  UIEmailText)
        {
            // MyLicensekey enters the challenge twice. The date uses the current culture's short
            // format, so a key computed under one date format fails under another. The last part
            // keeps everything after the first '=' up to any next '=' with its spaces: "mail =
            // abc" gives " abc".
            String challenge =  MyLicensekey + token + s_chat_id + MyLicensekey + dateexpired.ToShortDateString() + UIEmailText.Trim().Split('=')[1] ;
            var encoder = new System.Text.UTF8Encoding();                   
            byte[] bytes =encoder.GetBytes(challenge);
            byte[] hash;
            using (System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed())
            {
                hash = sha256.ComputeHash(bytes);
            }

            // BitConverter yields "AB-CD-..."; dropping dashes and lowercasing gives 64 hex
            // characters. The comparison below is case-sensitive.
            var result = BitConverter.ToString(hash).Replace("-", "").ToLower();
            // A date-only dateexpired such as 01.06.2031 parses to midnight, so a run at any later
            // hour of that same day already fails.
            if (result == licensekey && this.chat_id == s_chat_id && DateTime.Now <= dateexpired)
            {

                return true;

            }
            else return false;

           
        }
        /// <summary>
        /// Takes chat_id= and de= from the arguments and k1= from the ini lines, with the last
        /// match winning. It decrypts k1 and splits the plain text on '%' into key=value lines in
        /// the same format ParserCommand reads. When decryption fails, the result is a single empty
        /// line.
        /// </summary>
        public void Decrytpe(String[] lines, String[] argstring, out String[] DecryptLines)    /* ключ шифрования согласно id чата, IV согласно дате de= */
        {
            DecryptLines = new String[6]; 

            /* DateTime.ToShortDateString() даты de= служит IV зашифрованных данных */
            DateTime dt = DateTime.Now;
            for (int i = 0; i < argstring.Length; i++)
            {
                string a = argstring[i].Trim();
                // Keys match only at the start of the trimmed piece, with optional spaces before
                // '='. The value is everything after the first '='.
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^chat_id\s*="))
                {
                    this.chat_id = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^de\s*="))
                {
                    // If TryParse fails, dt becomes DateTime.MinValue rather than staying at Now,
                    // so a malformed de= still produces an IV, just from a different date. Without
                    // any de=, the IV comes from today's date.
                    DateTime.TryParse(a.Substring(a.IndexOf('=') + 1).Trim(), out dt); continue;
                }
            }

            string k1 = "";
            for (int i = 0; i < lines.Length; i++)
            {
                string a = lines[i].Trim();
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^k1\s*="))
                {
                    k1 = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                
            }

            // Decryption depends on both the chat_id and the de= date. Changing either one gives
            // different plain text or an empty result.
            string entryData = DecryptDES(k1, this.id_toKey(this.chat_id), datetoIV(dt));

            // For example, plain text "token=...%chat_id=...%logfile=yes" becomes three lines.
            DecryptLines =  entryData.Split('%');

        }

        /// <summary>
        /// Builds an 8-byte DES key from the first 8 UTF-8 bytes of the id. For example,
        /// "-1001234567" becomes the bytes of "-1001234", and "12345" becomes its 5 bytes plus 3
        /// zero bytes.
        /// </summary>
        public byte[] id_toKey(string id)
        {

            byte[] val = System.Text.Encoding.UTF8.GetBytes(id);  /* идентификатор клиента приводим к длине кодового слова */
            byte[] key = new byte[8];
            if (val.Length>=8)
            {
                key = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(val, 8));   
            }
            else
            {
                // new byte[8] already holds zeros, so copying a shorter id leaves the tail
                // zero-padded.
                val.CopyTo(key, 0);
                for (int i=key.Length; i<8; i++)
                {
                    key[i] = 0;
                }
            }
            return key;
         }
        /// <summary>
        /// The IV is the culture-dependent short date text, such as "01.06.2031", encoded as UTF-8.
        /// Encrypting and decrypting must use the same date format.
        /// </summary>
        public byte[] datetoIV(DateTime dt)
        {
            return System.Text.Encoding.UTF8.GetBytes(dt.ToShortDateString());
        }
        /// <summary>
        /// Decodes the base64 text, decrypts it with DES using the provider's default mode and
        /// padding, and reads the result as UTF-8. Any exception, for example from a wrong key, IV
        /// or malformed base64, yields "" instead of being thrown.
        /// </summary>
        public string DecryptDES(string source, byte[] key, byte[] iv)
        {
            System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
         
            try
            {
                System.Security.Cryptography.ICryptoTransform ictDecrypt = cryptoProvider.CreateDecryptor(key, iv);
                byte[] buffer = Convert.FromBase64String(source);
                byte[] decryptedInfo = ictDecrypt.TransformFinalBlock(buffer, 0, buffer.Length);
                return System.Text.Encoding.UTF8.GetString(decryptedInfo);
             
            }
            catch (FormatException)
            {
                return "";
            }
            catch (Exception)
            {
                return "";
            }
           
        }
    }

    class Program
    {
        /// <summary>
        /// Shared across Main so that the chat_id stored during decryption is still there when the
        /// license is checked.
        /// </summary>
        public static LicenseClass  licenseClass;
        static String UserMessageCaption = "Программа Quik Telegram Messenger";
        static String UserMessageShort = "Данная программа Quik Telegram Messenger предназначена для отправки\nсообщений из терминала QUIK на смартфон, iphone, на компьютер,\n и отдельно от Quik, не работает.\n"+
            "\nФункции Quik Telegram Messenger:\n"+
            "- сообщает о потере и восстановлении связи с сервером QUIK;\n"+
            "- сообщает об изменении позиций;\n"+
            "- сообщает об инструментах в Вашем портфеле:\n"+
            "       * o акциях, облигациях фондового рынка;\n"+
            "       * o   фьючерсах срочного рынка;\n"+
            "       * o опционах;\n"+
            "- сообщает о деньгах и дневной прибыли по счетам;\n" +
            "- гибкая настройка режима работы, режим ночного сна;\n"+
            "- конфиденциальность, сообщения высылаются только одному получателю: Вам;\n"+
            "- трейдер принимает сообщения в Telegram на смартфоне и на компьютере в любой точке мира;\n"+
            "- Telegram Messenger сам не выполняет каких-либо действий с финансовыми инструментами в торговом терминале;\n"+
           "\nЕсли Вас заинтересовал функционал, свяжитесь со мной в телеграме  @SupportDesk"+
                "\nи я помогу Вам с установкой и запуском в работу." +
                "\n\nДобавь в свою торговлю Telegram-контроль!";
            
        /// <summary>
        /// Folder of the executable. Both the ini path and the log path are built from it, so they
        /// do not depend on the working directory.
        /// </summary>
        static String ExePath;
        static String setupfile = "TelegramBotSetup.ini";
        static String mywebhook = "";
        static String webhook;
        static String url1 = "https://api.telegram.org/bot";
        static String url2 = "/sendMessage?chat_id=";
        static String token =""; 
        static String chat_id = "";
        static String message = "";
        static String htmlmessage = "";
        static String type;
        /// <summary>
        /// Icon text set by icon= and placed in the italic last line of a caption-style message.
        /// </summary>
        static String mytype = "";
        static String caption = "";
        static String licensekey = "";
        /// <summary>
        /// Logging stays off until a logfile= value equal to "yes" in any case is parsed.
        /// </summary>
        static String logfile = "no";
        static String MyLicensekey = "@SampleVendor";

        /// <summary>
        /// Default expiry, parsed with the current culture. A dateexpired= line in the decrypted
        /// text or the arguments replaces it.
        /// </summary>
        static DateTime dateexpired = DateTime.Parse("01.06.2031");
        static Process process;
        /// <summary>
        /// Counts one-second waits for the installer. It is static and never reset.
        /// </summary>
        static int  checkEnvironmentVersion = 0;
        static  void Main(string[] args)
        {
            licenseClass = new LicenseClass();
            
            ExePath = Application.StartupPath;

            if (!CheckEnvironmentVersion()) /* проверяем версию ОС */
            {
                LogToFile("CheckEnvironmentVersion,Для TelegramBot операционная система  не ниже Windows 8, .NET Framework не ниже V4.6.");
                return;

            }

            // Makes the ini path absolute under the executable's folder.
            setupfile = ExePath + "\\" + setupfile;

            // With no arguments and no ini file, the run only shows the description box.
            if (args.Length ==0 && ! File.Exists (setupfile)  )
            {
                System.Windows.Forms.MessageBox.Show(UserMessageShort, UserMessageCaption);
                return;
            }

            // A single empty line lets Decrytpe and the later indexing run even when there is no
            // ini file.
            String[] lines = { "" };
            if (File.Exists (setupfile))   /* Читаем TelegramBotSetup.ini, если его нет - это заставка */
            {
                lines = File.ReadAllLines(setupfile);
                
                foreach (string line in lines)
                {
                    LogToFile("Main,TelegramBotSetup.ini=" + line);
                }
            }
            


            // Arguments are rejoined with spaces and cut at '/'. For example, ["token=abc",
            // "/chat_id=123", "/message=hi", "there"] becomes "token=abc ", "chat_id=123 ",
            // "message=hi there". Values therefore cannot contain '/'.
            args = String.Join(" ", args).Split('/');                                /* / значит - новая строка запуска */
            String[] DecryptLines;

            licenseClass.Decrytpe(lines, args, out DecryptLines);                       /* расшифровываем локальный файл  k1=  (общий код)*/
            
            if (ParserCommandAndControll(DecryptLines, args))                        /* проверяем формат и полноту строки запуска */
            {
                // The sixth ini line is passed as the text whose value after '=' enters the hash,
                // so this check depends on the line order in the ini file.
                if (licenseClass.LicensOK(token, chat_id, MyLicensekey, dateexpired, licensekey, lines[5]))                                            /* выполняем контроль лицензии*/
                {

                    mywebhook = url1 + token + url2 + chat_id;                 /* собираем вебхук */

                    // A non-empty htmlmessage takes priority, and message, caption and icon are
                    // then ignored.
                    if (htmlmessage.Length == 0)
                    {
                        LogToFile("ParserCommand,message=" + message + ",mywebhook=" + mywebhook);
                        SendTelegramMessage(mywebhook, message, caption);
                    }
                    else SendTelegramMessage(mywebhook, htmlmessage);

                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Для работы Quik Telegram Messenger нужна лицензия!\n\nCвяжитесь со мной в телеграме @SupportDesk, я Вам помогу!", "Quik Telegram Messenger");
                }
             
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(UserMessageShort,UserMessageCaption);
            }

        }

        /// <summary>
        /// Parses the decrypted lines first and the arguments second, so an argument overrides a
        /// decrypted value with the same key. Any exception during parsing counts as invalid input.
        /// </summary>
        private  static Boolean ParserCommandAndControll(String[] lines,  String[] argstring)
        {
            try
            {
                ParserCommand(lines);   /*  код из расшифрованного файла */
                ParserCommand(argstring);  /* код переданный из скрипта, переписывает файл */

            }
            catch (Exception ex)
            {
                return false;
            }
            
            // Requires a token longer than 40 characters, a chat_id longer than 8 and some text.
            // For example, the chat_id "12345678" has 8 characters and fails.
            if (token.Length > 40 && chat_id.Length > 8 && (message.Length > 0 || htmlmessage.Length > 0)) return true;
            else return false;
        }
        /// <summary>
        /// Assigns the recognized keys to the static fields and ignores unknown pieces. A repeated
        /// key keeps its last value, and a value may itself contain '=' because only the first one
        /// splits. Always returns true.
        /// </summary>
        private  static Boolean ParserCommand(String[] argstring)
        {
            
            for (int i = 0; i < argstring.Length; i++)
            {
                string a = argstring[i].Trim();
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^token\s*="))
                {
                    token = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^caption\s*="))
                {
                    caption = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^chat_id\s*="))
                {
                    chat_id = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^message\s*="))
                {
                    message = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^htmlmessage\s*="))
                {
                    htmlmessage = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^licensekey\s*="))
                {
                    licensekey = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^logfile\s*="))
                {

                    logfile = a.Substring(a.IndexOf('=') + 1).Trim(); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^dateexpired\s*="))
                {
                    // An unparsable value sets dateexpired to DateTime.MinValue, so the license
                    // check then fails.
                    DateTime.TryParse(a.Substring(a.IndexOf('=') + 1).Trim(), out dateexpired); continue;
                }
                if (System.Text.RegularExpressions.Regex.IsMatch(a, @"^icon\s*="))
                {
                    string at = a.Substring(a.IndexOf('=') + 1).Trim();
                    // A value starting with "&#" is used verbatim as an HTML numeric character
                    // reference.
                    if (System.Text.RegularExpressions.Regex.IsMatch(at, @"^&#"))
                    {
                        mytype = at; continue;
                    }
                    switch (at)
                    {
                        case "t": mytype = "&#9989;"; break;  // ✅
                            case "s": mytype = "&#9889;"; break;  // ⚡
                            case "e": mytype = "&#10060;"; break;   // ❌
                            case "c": mytype = "&#128279;"; break;  // 🔗
                            case "m": mytype = "&#129333;"; break;   // 🤵
                            // This letter stores the character directly instead of an entity;
                            // Telegram's HTML mode renders both.
                            case "u": mytype = "💰"; break;
                            // Unknown letters leave mytype empty, and the message still ends with
                            // an empty italic line.
                            default: mytype = "";  break; 
                    }
                    continue;
                }
            }

            return true;

        }

        static void SendTelegramMessage(string webhook, string message, String caption)
        {
            LogToFile("SendTelegramMessage, webhook=" + webhook + ", message=" + message + ", caption="+caption);
            PostJson(webhook, SerializedString(TelegramPayload(message, caption)));
        }
        static void SendTelegramMessage(string webhook, string htmlmessage)
        {
            
            PostJson(webhook, SerializedString(TelegramPayload(htmlmessage)));
        }

        /// <summary>
        /// The caption goes in bold, the message inside &lt;pre&gt; so its spacing and line breaks
        /// stay monospaced, and the icon in italics. The values are inserted as they are, without
        /// escaping.
        /// </summary>
        static TelegramMessage TelegramPayload(string message, string botName)
        {
            var output = new TelegramMessage()
            {
                Text = $"<b>{botName}</b>\n<pre>{message}</pre>\n<i>{mytype}</i>",   /* применяем код  HTML */
                Parse_mode = "HTML",
                Disable_notification = false,
            };
            LogToFile("TelegramPayload,t=" + output.Text);
            return output;
        }
        /// <summary>
        /// Sends the caller's text verbatim in HTML mode, so it must already be valid Telegram
        /// HTML. No caption or icon is added.
        /// </summary>
        static TelegramMessage TelegramPayload(string htmlmessage)
        {
            var output = new TelegramMessage()
           {
                         
                Text = htmlmessage,
                Parse_mode = "HTML",
                Disable_notification = false,
            };
            LogToFile("TelegramPayload,htmlmessage=" + output.Text);
            return output;
        }
       
        /* не используется  в данной версии*/
        static string MessageEntityCode(string message)
        {

            string entityCode = "&#9889;";  /* Telegram Entity Type -> Code Block */
            
            LogToFile("MessageEntityCode,entityCode="+ entityCode);
            return entityCode;
        }
        /// <summary>
        /// Posts the JSON as the raw request body to the full sendMessage URL. HTTP errors and
        /// exceptions are only logged, so Main ends quietly when sending fails.
        /// </summary>
        static void PostJson(string webhook, string payload)
        {

            try
            {
                LogToFile("PostJson,webhook=" + webhook + ",payload="+ payload);

                var request = new RestRequest(Method.POST);
                LogToFile("PostJson,request new= " + request.ToString() );
                request.AddParameter("application/json", payload, ParameterType.RequestBody);
                LogToFile("PostJson,request add =" + request.ToString());
                var client = new RestClient(webhook);
                var response = client.Execute(request);

                // IsSuccessful is false for a non-2xx status or a transport error. Telegram's JSON
                // error description then arrives in Content.
                if (response.IsSuccessful == false)
                {
                    LogToFile("PostJson,Сообщение:\n" + payload + "\nОшибка:\n" + response.Content + "\n" + response.ErrorMessage);
                }
                else
                {
                    LogToFile("PostJson,Сообщение отправлено:\n" + payload + "\nРезультат:\n" + response.Content);
                }

                
            }
            catch (Exception ex)
            {
                LogToFile("PostJson, cath error=" + ex.Message+ "\n"+ex.Source);

            }
        }
        /// <summary>
        /// TelegramMessage does not override ToString, so the log line shows only the type name.
        /// Default escape handling keeps non-ASCII text such as Cyrillic as it is.
        /// </summary>
        static string SerializedString(object payload)
        {
            LogToFile("SerializedString, payload =" + payload.ToString());
            return JsonConvert.SerializeObject(payload, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.Default });
        }
        /// <summary>
        /// Appends timestamped lines to LogTelegramm.log next to the executable, but only after
        /// logfile has been parsed as "yes". Calls made before ParserCommand runs write nothing,
        /// and failures to write are swallowed.
        /// </summary>
        static void LogToFile(string message)
        {
            try
            {
                // Masks text shaped like a bot token, meaning five or more digits, a colon and 30
                // or more letters, digits, '_' or '-'. For example, the webhook part
                // "bot123456:<token>" is logged as "bot***".
                if (logfile.ToUpper() == "YES") File.AppendAllText(ExePath + "\\LogTelegramm.log", DateTime.Now.ToString() + ":" + System.Text.RegularExpressions.Regex.Replace(message, @"\d{5,}:[A-Za-z0-9_-]{30,}", "***") + "\n");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns false only for a major OS version below 6, or when .NET is still too old after
        /// the install offer. An exception shows a box and falls through to true.
        /// </summary>
        static Boolean CheckEnvironmentVersion()  /* Версия   ОС */
        {
            try
            {
                int winVersion = Environment.OSVersion.Version.Major;
                LogToFile("CheckEnvironmentVersion,winVersion=" + winVersion.ToString());

                if (winVersion < 6)
                {
                    _ = MessageBox.Show("Для Quik Telegram Messenger нужна 64-х разрядная операционная система   не ниже Windows 8\nОбратитесь за помощью в телеграмм к @SupportDesk,  я Вам помогу", "Ошибка запуска Quik Telegram Messenger");
                    return false;
                }

                if (!CheckDotNetVersion())   /* версия NET Framework */
                {

                    // On Yes, waits for the installer in one-second steps up to 300 times, about
                    // five minutes. The registry is checked again whatever the answer was.
                    if (MessageBox.Show("Для Quik Telegram Messenger необходим .NET Framework не ниже v4.6. Установить его с сайта Microsoft?", "Ошибка запуска Quik Telegram Messenger", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        /* ставим NetFramework462Installer.exe  */

                        process = Process.Start("NetFramework462Installer.exe");  /* версия NET Framework */

                        while (!process.HasExited && (checkEnvironmentVersion++) < 300) process.WaitForExit(1000);

                    }
                    if (CheckDotNetVersion()) return true;
                    else return false;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка установки  NET Framework \n" + ex.Source + "\n" + ex.Message, "Ошибка запуска Telegram");
            }

            return true;

        }

        /// <summary>
        /// Reads the 32-bit registry view. A missing key returns false, and a missing Release value
        /// converts to 0, which also returns false. Only release numbers at or above the first
        /// threshold pass.
        /// </summary>
        static Boolean CheckDotNetVersion()
        {
            using (Win.RegistryKey view = Win.RegistryKey.OpenBaseKey(Win.RegistryHive.LocalMachine, Win.RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                if (view == null)
                {
                    LogToFile("CheckDotNetVersion,Реестр HKLM\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\  не найден, версия NET Framework не определена");
                    return false;
                }
                LogToFile("CheckDotNetVersion,Реестр NET Framework Setup = " + view.Name);
                Int32 release = Convert.ToInt32(view.GetValue("Release"));

                LogToFile("CheckDotNetVersion,NET Framework Release=" + release.ToString());



                if (release >= 393295) return true;  // ".NET Framework 4.6 или выше";
                if (release >= 379893) return false; //".NET Framework 4.5.2";
                if (release >= 378675) return false; //".NET Framework 4.5.1";
                if (release >= 378389) return false; //".NET Framework 4.5";
                return false;// ".NET Framework 4.0 или выше";
            }


        }
        /// <summary>
        /// The JSON property names match Telegram's sendMessage parameters. Disable_notification
        /// false means the message arrives with a notification sound.
        /// </summary>
        private class TelegramMessage
        {
            [JsonProperty("text")]
            public string Text { get; set; }
            [JsonProperty("parse_mode")]
            public string Parse_mode { get; set; }
            [JsonProperty("disable_notification")]
            public bool Disable_notification { get; set; }
        }

    }
}
