/*
 * Holds an editable copy of the application settings for a configuration window and moves values
 * between that copy and the shared Config object. Refresh loads every bindable property from
 * Config, the window edits those properties, and OnApply writes them back to Config and then calls
 * Engine.UpdateConfig. OnRestoreDefault refills the properties from the string table
 * Config.DefaultProperties, but Config itself changes only when OnApply runs. A new logo is held
 * as a path in LogoImageTemp until OnApply copies that file into the data folder. The email test
 * sends a message on a background task and reports progress through EmailStatus and
 * CanEmailSendTest.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using SmartBoard.Common;
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;


namespace SmartBoard.ViewModel
{
    /// <summary>
    /// 설정 ViewModel 정의.
    /// </summary>
    public class ToolConfigWindowViewModel : ToolWindowBase
    {
        #region Members

        /// <summary>
        /// Each command field stays null until its property getter first runs; the getter then
        /// creates and caches the CommandBase, so every later binding gets the same instance.
        /// </summary>
        private CommandBase _cmdApply;
        private CommandBase _cmdLogo;
        private CommandBase _cmdRestoreDefault;
        private CommandBase _cmdOpenDirectory;
        private CommandBase _cmdSaveDirectory;
        private CommandBase _cmdEmailTest;
        private CommandBase _cmdVersionCheck;
        private CommandBase _cmdUpdate;
        private CommandBase _cmdRestore;

        public CommandBase CmdApply
        {
            get
            {
                if (_cmdApply == null)
                {
                    _cmdApply = new CommandBase(OnApply);
                }

                return _cmdApply;
            }
        }

        /// <summary>
        /// The handlers for CmdLogo, CmdOpenDirectory and CmdSaveDirectory take an object parameter
        /// and cast it to Window, so the command parameter bound in the view must be the owning
        /// window or the cast throws.
        /// </summary>
        public CommandBase CmdLogo
        {
            get
            {
                if (_cmdLogo == null)
                {
                    _cmdLogo = new CommandBase(OnLogo);
                }

                return _cmdLogo;
            }
        }

        public CommandBase CmdRestoreDefault
        {
            get
            {
                if (_cmdRestoreDefault == null)
                {
                    _cmdRestoreDefault = new CommandBase(OnRestoreDefault);
                }

                return _cmdRestoreDefault;
            }
        }

        public CommandBase CmdOpenDirectory
        {
            get
            {
                if (_cmdOpenDirectory == null)
                {
                    _cmdOpenDirectory = new CommandBase(OnOpenDirectory);
                }

                return _cmdOpenDirectory;
            }
        }

        public CommandBase CmdSaveDirectory
        {
            get
            {
                if (_cmdSaveDirectory == null)
                {
                    _cmdSaveDirectory = new CommandBase(OnSaveDirectory);
                }

                return _cmdSaveDirectory;
            }
        }

        public CommandBase CmdEmailTest
        {
            get
            {
                if (_cmdEmailTest == null)
                {
                    _cmdEmailTest = new CommandBase(OnEmailTest);
                }

                return _cmdEmailTest;
            }
        }

        public CommandBase CmdVersionCheck
        {
            get
            {
                if (_cmdVersionCheck == null)
                {
                    _cmdVersionCheck = new CommandBase(OnVersionCheck);
                }

                return _cmdVersionCheck;
            }
        }

        public CommandBase CmdUpdate
        {
            get
            {
                if (_cmdUpdate == null)
                {
                    _cmdUpdate = new CommandBase(OnUpdate);
                }

                return _cmdUpdate;
            }
        }

        public CommandBase CmdRestore
        {
            get
            {
                if (_cmdRestore == null)
                {
                    _cmdRestore = new CommandBase(OnRestore);
                }

                return _cmdRestore;
            }
        }

        /// <summary>
        /// Status text for the email test: cleared by Refresh, then set to a sending, complete or
        /// fail message from inside the background task of the send methods.
        /// </summary>
        private string _emailStatus = string.Empty;
        public string EmailStatus
        {
            get
            {
                return _emailStatus;
            }

            set
            {
                _emailStatus = value;
                OnPropertyChanged("EmailStatus");
            }
        }

        /// <summary>
        /// Set to false when a test send starts and back to true after it succeeds or fails,
        /// because neither catch block rethrows.
        /// </summary>
        private bool _canEmailSendTest = true;
        public bool CanEmailSendTest
        {
            get
            {
                return _canEmailSendTest;
            }

            set
            {
                _canEmailSendTest = value;
                OnPropertyChanged("CanEmailSendTest");
            }
        }

        /// <summary>
        /// Holds a PenModel reference taken from Config.Pen1 or, after a restore, from
        /// Engine.PenWindowViewModel.GetFindPenModel; OnApply hands that same reference back to
        /// Config.
        /// </summary>
        private PenModel _Pen1;
        public PenModel Pen1
        {
            get
            {
                return _Pen1;
            }

            set
            {
                _Pen1 = value;
                OnPropertyChanged("Pen1");
            }
        }

        private PenModel _Pen2;
        public PenModel Pen2
        {
            get
            {
                return _Pen2;
            }

            set
            {
                _Pen2 = value;
                OnPropertyChanged("Pen2");
            }
        }

        /// <summary>
        /// Refresh copies this from Config.Eraser; OnRestoreDefault picks it by index from
        /// Engine.EraseWindowViewModel.Erasers.
        /// </summary>
        private EraserModel _Eraser;
        public EraserModel Eraser
        {
            get
            {
                return _Eraser;
            }

            set
            {
                _Eraser = value;
                OnPropertyChanged("Eraser");
            }
        }

        private string _Background = string.Empty;
        public string Background
        {
            get
            {
                return _Background;
            }

            set
            {
                _Background = value;
                OnPropertyChanged("Background");
            }
        }

        private int _ToolbarPosition;
        public int ToolbarPosition
        {
            get
            {
                return _ToolbarPosition;
            }

            set
            {
                _ToolbarPosition = value;
                OnPropertyChanged("ToolbarPosition");
            }
        }

        private string _OpenDirectory = string.Empty;
        public string OpenDirectory
        {
            get
            {
                return _OpenDirectory;
            }

            set
            {
                _OpenDirectory = value;
                OnPropertyChanged("OpenDirectory");
            }
        }

        private string _SaveDirectory = string.Empty;
        public string SaveDirectory
        {
            get
            {
                return _SaveDirectory;
            }

            set
            {
                _SaveDirectory = value;
                OnPropertyChanged("SaveDirectory");
            }
        }

        private string _Font = string.Empty;
        public string Font
        {
            get
            {
                return _Font;
            }

            set
            {
                _Font = value;
                OnPropertyChanged("Font");
            }
        }

        /// <summary>
        /// Stored as a double here, but OnApply casts it to int for Config.FontSize, so the
        /// fraction is dropped: 12.7 is applied as 12.
        /// </summary>
        private double _FontSize;
        public double FontSize
        {
            get
            {
                return _FontSize;
            }

            set
            {
                _FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        private string _HomeUrl = string.Empty;
        public string HomeUrl
        {
            get
            {
                return _HomeUrl;
            }

            set
            {
                _HomeUrl = value;
                OnPropertyChanged("HomeUrl");
            }
        }

        private int _MonitorConfig;
        public int MonitorConfig
        {
            get
            {
                return _MonitorConfig;
            }

            set
            {
                _MonitorConfig = value;
                OnPropertyChanged("MonitorConfig");
            }
        }
        private string _EmailServer = string.Empty;
        public string EmailServer
        {
            get
            {
                return _EmailServer;
            }

            set
            {
                _EmailServer = value;
                OnPropertyChanged("EmailServer");
            }
        }
        /// <summary>
        /// Starts at 25 until Refresh or OnRestoreDefault overwrites it; the send methods use it
        /// both as the CDO port field and in the "server:port" string or the SmtpClient
        /// constructor.
        /// </summary>
        private int _EmailPort = 25;
        public int EmailPort
        {
            get
            {
                return _EmailPort;
            }

            set
            {
                _EmailPort = value;
                OnPropertyChanged("EmailPort");
            }
        }
        private string _EmailAccount = string.Empty;
        public string EmailAccount
        {
            get
            {
                return _EmailAccount;
            }

            set
            {
                _EmailAccount = value;
                OnPropertyChanged("EmailAccount");
            }
        }
        /// <summary>
        /// Copied to and from Config.EmailPassword and passed as the SMTP credential by both send
        /// methods.
        /// </summary>
        private string _EmailPassword = string.Empty;
        public string EmailPassword
        {
            get
            {
                return _EmailPassword;
            }

            set
            {
                _EmailPassword = value;
                OnPropertyChanged("EmailPassword");
            }
        }
        private string _EmailAddress = string.Empty;
        public string EmailAddress
        {
            get
            {
                return _EmailAddress;
            }

            set
            {
                _EmailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        private string _EmailSender = string.Empty;
        public string EmailSender
        {
            get
            {
                return _EmailSender;
            }

            set
            {
                _EmailSender = value;
                OnPropertyChanged("EmailSender");
            }
        }

        /// <summary>
        /// Chooses the smtpusessl field value "true" or "false" in SendEmailImplicit and
        /// SmtpClient.EnableSsl in SendEmailExplicit.
        /// </summary>
        private bool _EmailTLS;
        public bool EmailTLS
        {
            get
            {
                return _EmailTLS;
            }

            set
            {
                _EmailTLS = value;
                OnPropertyChanged("EmailTLS");
            }
        }

        private string _EmailTitle = string.Empty;
        public string EmailTitle
        {
            get
            {
                return _EmailTitle;
            }

            set
            {
                _EmailTitle = value;
                OnPropertyChanged("EmailTitle");
            }
        }

        private string _EmailText = string.Empty;
        public string EmailText
        {
            get
            {
                return _EmailText;
            }

            set
            {
                _EmailText = value;
                OnPropertyChanged("EmailText");
            }
        }

        private int _printerIndex;
        public int PrinterIndex
        {
            get
            {
                return _printerIndex;
            }

            set
            {
                _printerIndex = value;
                OnPropertyChanged("PrinterIndex");
            }
        }

        private bool _printerPageNumber = true;
        public bool PrinterPageNumber
        {
            get
            {
                return _printerPageNumber;
            }

            set
            {
                _printerPageNumber = value;
                OnPropertyChanged("PrinterPageNumber");
            }
        }

        private bool _printerDate = true;
        public bool PrinterDate
        {
            get
            {
                return _printerDate;
            }

            set
            {
                _printerDate = value;
                OnPropertyChanged("PrinterDate");
            }
        }

        private bool _printerPrintText = true;
        public bool PrinterPrintText
        {
            get
            {
                return _printerPrintText;
            }

            set
            {
                _printerPrintText = value;
                OnPropertyChanged("PrinterPrintText");
            }
        }

        private string _printerText = string.Empty;
        public string PrinterText
        {
            get
            {
                return _printerText;
            }

            set
            {
                _printerText = value;
                OnPropertyChanged("PrinterText");
            }
        }

        private int _ScannerIndex;
        public int ScannerIndex
        {
            get
            {
                return _ScannerIndex;
            }

            set
            {
                _ScannerIndex = value;
                OnPropertyChanged("ScannerIndex");
            }
        }

        private bool _UseMouseCursor;
        public bool UseMouseCursor
        {
            get
            {
                return _UseMouseCursor;
            }

            set
            {
                _UseMouseCursor = value;
                OnPropertyChanged("UseMouseCursor");
            }
        }

        private bool _UseHandEraser = true;
        public bool UseHandEraser
        {
            get
            {
                return _UseHandEraser;
            }

            set
            {
                _UseHandEraser = value;
                OnPropertyChanged("UseHandEraser");
            }
        }

        private bool _UseTouchKeyboard = true;
        public bool UseTouchKeyboard
        {
            get
            {
                return _UseTouchKeyboard;
            }

            set
            {
                _UseTouchKeyboard = value;
                OnPropertyChanged("UseTouchKeyboard");
            }
        }

        private bool _UseCustomLogo = true;
        public bool UseCustomLogo
        {
            get
            {
                return _UseCustomLogo;
            }

            set
            {
                _UseCustomLogo = value;
                OnPropertyChanged("UseCustomLogo");
            }
        }

        /// <summary>
        /// Path of the logo that Config currently holds; OnApply compares it with LogoImageTemp to
        /// decide whether a new file must be copied.
        /// </summary>
        private string _logoImage = string.Empty;
        public string LogoImage
        {
            get { return _logoImage; }
            set
            {
                _logoImage = value;
                OnPropertyChanged("LogoImage");
            }
        }

        /// <summary>
        /// Path picked by the user in OnLogo; when it differs from LogoImage, OnApply copies this
        /// file into the data folder.
        /// </summary>
        private string _logoImageTemp = string.Empty;
        public string LogoImageTemp
        {
            get { return _logoImageTemp; }
            set
            {
                _logoImageTemp = value;
                OnPropertyChanged("LogoImageTemp");
            }
        }

        private string _Language = string.Empty;
        public string Language
        {
            get
            {
                return _Language;
            }

            set
            {
                _Language = value;
                OnPropertyChanged("Language");
            }
        }

        private bool _MonitorOff = true;
        public bool MonitorOff
        {
            get
            {
                return _MonitorOff;
            }

            set
            {
                _MonitorOff = value;
                OnPropertyChanged("MonitorOff");
            }
        }

        /// <summary>
        /// OnRestoreDefault sets this to 0 directly instead of reading it from
        /// Config.DefaultProperties.
        /// </summary>
        private int _monitorOffTimeIndex;
        public int MonitorOffTimeIndex
        {
            get
            {
                return _monitorOffTimeIndex;
            }

            set
            {
                _monitorOffTimeIndex = value;
                OnPropertyChanged("MonitorOffTimeIndex");
            }
        }

        /// <summary>
        /// Starts at 1 until Refresh or OnRestoreDefault sets it.
        /// </summary>
        private int _UpdateMode = 1;
        public int UpdateMode
        {
            get
            {
                return _UpdateMode;
            }

            set
            {
                _UpdateMode = value;
                OnPropertyChanged("UpdateMode");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Sets nothing from Config, so each property keeps its field initializer until Refresh
        /// runs.
        /// </summary>
        public ToolConfigWindowViewModel()
        {
        }

        #endregion

        #region Implements

        /// <summary>
        /// Copies every setting from Config into the bindable properties; each setter raises
        /// OnPropertyChanged, so the window shows the loaded values without further calls.
        /// </summary>
        public void Refresh()
        {
            // 설정 값 초기화.
            Pen1 = Config.Pen1;
            Pen2 = Config.Pen2;
            Eraser = Config.Eraser;
            Background = Config.Background;
            ToolbarPosition = Config.ToolbarPosition;
            OpenDirectory = Config.OpenDirectory;
            SaveDirectory = Config.SaveDirectory;
            Font = Config.Font;
            FontSize = Config.FontSize;
            HomeUrl = Config.HomeUrl;
            // Monitor OFF 설정.
            MonitorConfig = Config.MonitorConfig;

            // 이메일 초기화.
            EmailServer = Config.EmailServer;
            EmailPort = Config.EmailPort;
            EmailAccount = Config.EmailAccount;
            EmailPassword = Config.EmailPassword;
            EmailAddress = Config.EmailAddress;
            EmailSender = Config.EmailSender;
            EmailTLS = Config.EmailTLS;
            EmailTitle = Config.EmailTitle;
            EmailText = Config.EmailText;

            // 프린트 초기화.
            PrinterIndex = Config.PrinterIndex;
            PrinterPageNumber = Config.PrinterPageNumber;
            PrinterDate = Config.PrinterDate;
            PrinterPrintText = Config.PrinterPrintText;
            PrinterText = Config.PrinterText;

            // 스캐너 초기화.
            ScannerIndex = Config.ScannerIndex;

            UseMouseCursor = Config.UseMouseCursor;
            UseHandEraser = Config.UseHandEraser;
            UseTouchKeyboard = Config.UseTouchKeyboard;

            UseCustomLogo = Config.UseCustomLogo;
            LogoImage = Config.LogoImage;
            // Giving both logo properties the same path marks that no new logo is pending, so
            // OnApply stores the path unchanged until OnLogo picks another file.
            LogoImageTemp = Config.LogoImage;

            Language = Config.Language;

            // Monitor OFF
            MonitorOff = Config.MonitorOff;
            MonitorOffTimeIndex = Config.MonitorOffTimeIndex;

            //Update
            UpdateMode = Config.UpdateMode;

            // Drops any result text left over from an earlier email test.
            EmailStatus = string.Empty;
        }

        /// <summary>
        /// Fills the properties with defaults read as strings from Config.DefaultProperties;
        /// numeric entries go through int.Parse, which throws on text that is not an integer, and
        /// flags are true only for exactly "1", so "0", "true" or an empty string all give false.
        /// Config is not touched until OnApply.
        /// </summary>
        private void OnRestoreDefault()
        {

            // 설정 값 초기화.
            int penIndex = int.Parse(Config.DefaultProperties["Pen1"]);
            // Each pen needs two defaults, an index and a type, and both are parsed before the
            // lookup.
            int penType = int.Parse(Config.DefaultProperties["Pen1Type"]);
            // The lookup takes the pen type first and the index second.
            Pen1 = Engine.PenWindowViewModel.GetFindPenModel(penType, penIndex);

            penIndex = int.Parse(Config.DefaultProperties["Pen2"]);
            penType = int.Parse(Config.DefaultProperties["Pen2Type"]);
            Pen2 = Engine.PenWindowViewModel.GetFindPenModel(penType, penIndex);

            // The parsed default is used as an index into Erasers, so a value outside the
            // collection's range throws.
            Eraser = Engine.EraseWindowViewModel.Erasers[int.Parse(Config.DefaultProperties["Eraser"])];
            Background = Config.DefaultProperties["Background"];
            ToolbarPosition = int.Parse(Config.DefaultProperties["ToolbarPosition"]);
            OpenDirectory = Config.DefaultProperties["OpenDirectory"];
            SaveDirectory = Config.DefaultProperties["SaveDirectory"];
            Font = Config.DefaultProperties["Font"];
            // Parsed as an integer and widened to the double property, so a default of "14"
            // becomes 14.0.
            FontSize = int.Parse(Config.DefaultProperties["FontSize"]);
            HomeUrl = Config.DefaultProperties["HomeUrl"];

            // Monitor OFF 설정.
            MonitorConfig = int.Parse(Config.DefaultProperties["Monitor"]);

            // 이메일 초기화.
            EmailServer = Config.DefaultProperties["EmailServer"];
            EmailPort = int.Parse(Config.DefaultProperties["EmailPort"]);
            EmailAccount = Config.DefaultProperties["EmailAccount"];
            EmailPassword = Config.DefaultProperties["EmailPassword"];
            EmailAddress = Config.DefaultProperties["EmailAddress"];
            EmailSender = Config.DefaultProperties["EmailSender"];
            EmailTLS = Config.DefaultProperties["EmailTLS"] == "1";

            EmailTitle = Config.DefaultProperties["EmailTitle"];
            EmailText = Config.DefaultProperties["EmailText"];

            // 프린트 초기화.
            PrinterIndex = int.Parse(Config.DefaultProperties["PrinterIndex"]);
            PrinterPageNumber = Config.DefaultProperties["PrinterPageNumber"] == "1";
            PrinterDate = Config.DefaultProperties["PrinterDate"] == "1";
            PrinterPrintText = Config.DefaultProperties["PrinterPrintText"] == "1";
            PrinterText = Config.DefaultProperties["PrinterText"];

            // 스캐너 초기화.
            ScannerIndex = int.Parse(Config.DefaultProperties["ScannerIndex"]);

            UseMouseCursor = Config.DefaultProperties["UseMouseCursor"] == "1";
            UseHandEraser = Config.DefaultProperties["UseHandEraser"] == "1";
            UseTouchKeyboard = Config.DefaultProperties["UseTouchKeyboard"] == "1";

            UseCustomLogo = Config.DefaultProperties["UseCustomLogo"] == "1";
            LogoImage = Config.DefaultProperties["LogoImage"];
            // Both logo properties get the same default path, so OnApply treats the logo as
            // unchanged and copies no file.
            LogoImageTemp = Config.DefaultProperties["LogoImage"];

            Language = Config.DefaultProperties["Language"];

            // Monitor OFF
            MonitorOff = Config.DefaultProperties["MonitorOff"] == "1";
            // The time index default is fixed at the first entry rather than read from the
            // property table.
            MonitorOffTimeIndex = 0;

            //Update
            UpdateMode = int.Parse(Config.DefaultProperties["UpdateMode"]);
        }

        /// <summary>
        /// Writes the edited properties back into Config in the same groups that Refresh reads;
        /// Engine.UpdateConfig runs last so that it sees every new value.
        /// </summary>
        private void OnApply()
        {
            Config.Pen1 = Pen1;
            Config.Pen2 = Pen2;
            Config.Eraser = Eraser;
            Config.Background = Background;
            Config.ToolbarPosition = ToolbarPosition;
            Config.OpenDirectory = OpenDirectory;
            Config.SaveDirectory = SaveDirectory;
            Config.Font = Font;
            // The cast truncates toward zero, so a FontSize of 18.9 is stored as 18.
            Config.FontSize = (int)FontSize;
            Config.HomeUrl = HomeUrl;
            Config.MonitorConfig = MonitorConfig;

            // 이메일 설정.
            Config.EmailServer = EmailServer;
            Config.EmailPort = EmailPort;
            Config.EmailAccount = EmailAccount;
            Config.EmailPassword = EmailPassword;
            Config.EmailAddress = EmailAddress;
            Config.EmailSender = EmailSender;
            Config.EmailTLS = EmailTLS;

            Config.EmailTitle = EmailTitle;
            Config.EmailText = EmailText;

            // 프린트 설정.
            Config.PrinterIndex = PrinterIndex;
            Config.PrinterPageNumber = PrinterPageNumber;
            Config.PrinterDate = PrinterDate;
            Config.PrinterPrintText = PrinterPrintText;
            Config.PrinterText = PrinterText;

            // 스캐너 설정.
            Config.ScannerIndex = ScannerIndex;

            Config.UseMouseCursor = UseMouseCursor;
            Config.UseHandEraser = UseHandEraser;
            Config.UseTouchKeyboard = UseTouchKeyboard;

            Config.UseCustomLogo = UseCustomLogo;
            // A differing temp path means OnLogo picked a new file since the last Refresh or
            // restore.
            if (LogoImage != LogoImageTemp)
            {
                // 로고 이미지 원본 변경 시
                string fileName = String.Format("Logo{0}{1}", Guid.NewGuid(), Path.GetExtension(LogoImageTemp));
                string dstFileName = Path.Combine(Utils.GetDataPath(), fileName);
                try
                {
                    // Removes the previously stored logo file; any failure, such as a missing file
                    // or an empty path, is swallowed so the copy still runs.
                    File.Delete(LogoImage);
                }
                catch
                {
                }
                // The overwrite flag is true, but a failed copy is not caught here, so the
                // exception leaves OnApply before Config.LogoImage, Language, the monitor and
                // update settings and Engine.UpdateConfig are reached.
                File.Copy(LogoImageTemp, dstFileName, true);
                Config.LogoImage = dstFileName;
            }
            else
            {
                // The loaded path, or the default one after OnRestoreDefault.
                Config.LogoImage = LogoImage;
            }

            Config.Language = Language;

            // Monitor OFF
            Config.MonitorOff = MonitorOff;
            Config.MonitorOffTimeIndex = MonitorOffTimeIndex;

            //Update
            Config.UpdateMode = UpdateMode;

            // 현재 설정값으로 적용.
            Engine.UpdateConfig(false);
        }

        /// <summary>
        /// Delegates to Config.Restore and does not call Refresh, so the properties here keep their
        /// current values until Refresh runs.
        /// </summary>
        private void OnRestore()
        {
            Config.Restore();
        }

        /// <summary>
        /// Starts the send through SendEmailImplicit, which is async void and returns to the
        /// command at once while the work continues on a background task.
        /// </summary>
        private void OnEmailTest()
        {
            // 이메일 전송
            SendEmailImplicit();
        }

        /// <summary>
        /// Sends a test mail through System.Web.Mail, giving the server, port, login and SSL choice
        /// to the message as CDO configuration fields. The whole body runs inside
        /// Task.Factory.StartNew, so the property setters and the send run off the calling thread;
        /// the await only resumes this method once the task ends.
        /// </summary>
        private async void SendEmailImplicit()
        {
            Task task = Task.Factory.StartNew(() =>
            {
                try
                {
                    CanEmailSendTest = false;
                    EmailStatus = Lang.StringData["EmailSending"];
                    System.Web.Mail.MailMessage mailMessage = new System.Web.Mail.MailMessage();
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/smtpserver", EmailServer);
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/smtpserverport", EmailPort);
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/sendusing", "2");
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/sendusername", EmailAccount);
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/sendpassword", EmailPassword);
                    mailMessage.Fields.Add(@"http://schemas.microsoft.com/cdo/configuration/smtpusessl", EmailTLS ? "true" : "false");
                    // Without a sender name the From header is the bare EmailAddress; with one it
                    // becomes the quoted name plus the address in angle brackets, so a sender
                    // "Board" gives "\"Board\" <address>".
                    mailMessage.From = string.IsNullOrWhiteSpace(EmailSender) ? EmailAddress : "\"" + EmailSender + "\" <" + EmailAddress + ">";
                    // The test mail goes to the same EmailAddress it is sent from.
                    mailMessage.To = EmailAddress;
                    mailMessage.Subject = this.EmailTitle;
                    mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                    mailMessage.Body = this.EmailText;

                    // SmtpMail.SmtpServer is a static value shared by the whole process; with a
                    // server "mailhost" and port 587 it is set to "mailhost:587".
                    System.Web.Mail.SmtpMail.SmtpServer = EmailServer + ":" + EmailPort;
                    System.Web.Mail.SmtpMail.Send(mailMessage);
                    EmailStatus = Lang.StringData["EmailSendingComplete"];
                }
                catch (FormatException)
                {
                    EmailStatus = Lang.StringData["EmailSendingFail"];
                    Utils.MessageBox(Lang.StringData["AlertEmailAddress"], MessageBoxButton.OK);
                }
                catch (Exception ex)
                {
                    EmailStatus = Lang.StringData["EmailSendingFail"] + " : " + ex.Message;
                }
                CanEmailSendTest = true;
            });

            await task;
        }

        /// <summary>
        /// Does the same test send as SendEmailImplicit, but through System.Net.Mail with a
        /// disposed SmtpClient and explicit credentials. The MailAddress constructors throw
        /// FormatException for a malformed address, which lands in the branch that shows the
        /// address alert.
        /// </summary>
        private async void SendEmailExplicit()
        {
            Task task = Task.Factory.StartNew(() =>
            {
                try
                {
                    CanEmailSendTest = false;
                    EmailStatus = Lang.StringData["EmailSending"];
                    System.Net.Mail.MailMessage mailMessage = new System.Net.Mail.MailMessage();
                    // A null display name is passed when EmailSender is blank, so the From address
                    // then carries no name.
                    mailMessage.From = new System.Net.Mail.MailAddress(EmailAddress, string.IsNullOrWhiteSpace(EmailSender) ? null : EmailSender);
                    mailMessage.To.Add(new System.Net.Mail.MailAddress(EmailAddress));
                    mailMessage.Subject = this.EmailTitle;
                    mailMessage.SubjectEncoding = System.Text.Encoding.UTF8;
                    mailMessage.Body = this.EmailText;
                    mailMessage.BodyEncoding = System.Text.Encoding.UTF8;

                    using (var smtpClient = new System.Net.Mail.SmtpClient(EmailServer, EmailPort))
                    {
                        smtpClient.UseDefaultCredentials = false;
                        smtpClient.EnableSsl = EmailTLS;
                        smtpClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                        smtpClient.Credentials = new System.Net.NetworkCredential(EmailAccount, EmailPassword);
                        // The timeout is in milliseconds, so a send that takes longer than 8
                        // seconds fails and its exception goes to the general catch.
                        smtpClient.Timeout = 8000;
                        smtpClient.Send(mailMessage);
                    }
                    EmailStatus = Lang.StringData["EmailSendingComplete"];
                }
                catch (FormatException)
                {
                    EmailStatus = Lang.StringData["EmailSendingFail"];
                    Utils.MessageBox(Lang.StringData["AlertEmailAddress"], MessageBoxButton.OK);
                }
                catch (Exception ex)
                {
                    EmailStatus = Lang.StringData["EmailSendingFail"] + " : " + ex.Message;
                }
                CanEmailSendTest = true;
            });

            await task;
        }

        /// <summary>
        /// Shows a folder picker owned by the passed window; only an Ok result changes
        /// OpenDirectory, and Config gets the new folder only when OnApply runs.
        /// </summary>
        private void OnOpenDirectory(object window)
        {
            CommonOpenFileDialog openFileDialog = new CommonOpenFileDialog();
            openFileDialog.IsFolderPicker = true;
            CommonFileDialogResult result = openFileDialog.ShowDialog((Window)window);
            if (result == CommonFileDialogResult.Ok)
            {
                this.OpenDirectory = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Works the same way as OnOpenDirectory but sets SaveDirectory.
        /// </summary>
        private void OnSaveDirectory(object window)
        {
            CommonOpenFileDialog openFileDialog = new CommonOpenFileDialog();
            openFileDialog.IsFolderPicker = true;
            CommonFileDialogResult result = openFileDialog.ShowDialog((Window)window);
            if (result == CommonFileDialogResult.Ok)
            {
                this.SaveDirectory = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Lets the user pick an image file; only its path is stored in LogoImageTemp, and the file
        /// is copied into the data folder later by OnApply.
        /// </summary>
        private void OnLogo(object window)
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Image Files|*.png;*.jpg;*.bmp;*.gif;*.tif;*.ico";
            Nullable<bool> result = dlg.ShowDialog((Window)window);

            // Process open file dialog box results
            if (result.Value == true)
            {
                try
                {
                    this.LogoImageTemp = dlg.FileName;
                }
                catch
                {
                    Utils.MessageBox(Lang.StringData["AlertImageFormat"], MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Delegates the version check to Config.VersionCheck, passing false.
        /// </summary>
        private void OnVersionCheck()
        {

            Config.VersionCheck(false);
        }

        /// <summary>
        /// Delegates the update to Config.Update.
        /// </summary>
        private void OnUpdate()
        {

            Config.Update();
        }

        #endregion

    }
}
