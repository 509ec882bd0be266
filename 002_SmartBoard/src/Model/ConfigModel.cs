/*
 * Holds the application's settings and update state, and stores each setting as a named value
 * under a per-user registry key. Property getters read through GetValue, which writes the matching
 * DefaultProperties entry the first time a key is missing, so the stored type follows the default:
 * parsed ints become DWORDs, strings stay strings, and bools are stored as 1 or 0. Monitor, font,
 * printer and scanner lists are built on first access and cached in static fields, and the Can*
 * properties compare those lists with stored indexes. VersionCheck fills the server version and
 * file name, Update downloads that file into the update folder and starts it only if its signature
 * is trusted, and OldVersion scans the same folder for the installer that Restore launches.
 */
using System.Linq;

namespace SmartBoard.Model
{
    /// <summary>
    /// The system lists are static and so shared by every instance, while the registry key, the
    /// defaults and the update state belong to each instance.
    /// </summary>
    public class ConfigModel : ModelBase
    {
        /// <summary>
        /// Opened lazily by KeyRoot; every registry read and write in this class goes through that
        /// property rather than this field.
        /// </summary>
        private Microsoft.Win32.RegistryKey _keyRoot;

        #region Properties.
        // Registry
        public Microsoft.Win32.RegistryKey KeyRoot
        {
            // CreateSubKey opens the key if it exists and creates it if not, returning a writable
            // handle. Reading ValueCount is a cheap probe: if the cached handle no longer works,
            // the access throws and the key is opened again, so callers always get a usable
            // handle.
            get
            {
                // 초기화 될 때
                if (this._keyRoot == null)
                {
                    this._keyRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\SmartBoard");
                }

                // 사용할 때
                try
                { _keyRoot.ValueCount.ToString(); }
                catch
                { _keyRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\SmartBoard"); }
                return _keyRoot;
            }

        }

        // Monitors
        private static System.Collections.ObjectModel.ObservableCollection<int> _monitorCounts;
        /// <summary>
        /// Lists monitor numbers starting at 1, so two attached screens give {1, 2}. The list is
        /// filled once per process, so screens attached later do not appear until restart.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<int> MonitorCounts
        {
            get
            {
                // The static cache is built on the first read only; later reads return the same
                // collection object.
                if (_monitorCounts == null)
                {
                    _monitorCounts = new System.Collections.ObjectModel.ObservableCollection<int>();
                    for (int i = 1; i <= System.Windows.Forms.SystemInformation.MonitorCount; i++)
                    {
                        _monitorCounts.Add(i);
                    }
                }

                return _monitorCounts;
            }
        }

        // Fonts
        private static System.Collections.ObjectModel.ObservableCollection<FontData> _fontList;
        /// <summary>
        /// Built once per process from the installed WPF font families. Each entry keeps the family
        /// Source and a display name, and the list is sorted by that display name.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FontData> FontList
        {
            get
            {
                // Select is lazy, so GetCultureName runs while the ObservableCollection
                // constructor enumerates the sorted sequence.
                if (_fontList == null)
                {
                    // font정보를 가져옵니다.
                    var fonts = System.Windows.Media.Fonts.SystemFontFamilies.Select(
                                                            data => new FontData()
                                                            {
                                                                Source = data.Source,
                                                                Name = GetCultureName(data)
                                                            });

                    // 정렬합니다.
                    fonts = fonts.OrderBy(p => p.Name);

                    // List에 넣습니다.
                    _fontList = new System.Collections.ObjectModel.ObservableCollection<FontData>(fonts);
                }

                return _fontList;
            }
        }
        /// <summary>
        /// Looks up the family name under the exact language tag of the current UI culture, for
        /// example "ko-KR". No parent culture is tried here; when that tag has no entry, the family
        /// Source is shown instead.
        /// </summary>
        private static string GetCultureName(System.Windows.Media.FontFamily font)
        {
            // The language is built twice, once for the ContainsKey test and once for the indexer,
            // so the indexer never runs for a missing key.
            if (font.FamilyNames.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentUICulture.Name)) == true)
            {
                return font.FamilyNames[System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentUICulture.Name)];
            }
            else
            { return font.Source; }
        }

        // Printers
        private static System.Collections.ObjectModel.ObservableCollection<string> _printers;
        /// <summary>
        /// Collects the names of local queues and of connected network queues. PrinterIndex and
        /// CanPrinting treat positions in this list as printer numbers.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> Printers
        {
            get
            {
                if (_printers == null)
                {
                    // The print server is disposed as soon as the names are copied out, so only
                    // plain strings stay cached.
                    using (System.Printing.LocalPrintServer printServer = new System.Printing.LocalPrintServer())
                    {
                        System.Printing.PrintQueueCollection printQueuesOnLocalServer = printServer.GetPrintQueues(new[] { System.Printing.EnumeratedPrintQueueTypes.Local, System.Printing.EnumeratedPrintQueueTypes.Connections });
                        _printers = new System.Collections.ObjectModel.ObservableCollection<string>(printQueuesOnLocalServer.Select(p => p.Name));
                    }
                }

                return _printers;
            }
        }

        // Scanners
        private static System.Collections.ObjectModel.ObservableCollection<SmartBoard.Common.Utils.Scanner> _scanners;
        /// <summary>
        /// Filled once from the shared utility; ScannerIndex and CanScanning refer to positions in
        /// this collection.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SmartBoard.Common.Utils.Scanner> Scanners
        {
            get
            {
                // 초기화 될 때
                if (_scanners == null)
                {
                    _scanners = SmartBoard.Common.Utils.GetScanners();
                }

                return _scanners;
            }
        }

        // 최대 탭 수
        private int _maxTabCount = 10;
        /// <summary>
        /// The tab limit read by DocumentModel.CanTabAdd. A new tab is refused once Count + 1 would
        /// exceed 10, so at most ten tabs exist.
        /// </summary>
        public int MaxTabCount { get { return _maxTabCount; } }

        // 업데이트 URL
        private string _updateUrl = "http://updates.example";
        /// <summary>
        /// Base address of the update server; VersionCheck appends the version query and Update
        /// appends the download folder plus the file name.
        /// </summary>
        public string UpdateUrl { get { return _updateUrl; } }

        // 기본 속성
        private System.Collections.Generic.Dictionary<string, string> _defaultProperties;
        /// <summary>
        /// Default values for every stored setting, all written as strings. Numeric settings are
        /// run through int.Parse by their getters before GetValue sees them, which is why those
        /// keys end up as DWORDs in the registry.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> DefaultProperties
        {
            get
            {
                if (_defaultProperties == null)
                {
                    _defaultProperties = new System.Collections.Generic.Dictionary<string, string>();
                    // The file sequence begins at 1 when no value has been stored yet.
                    _defaultProperties.Add("FileSeq", "1");

                    // Pen colour index and pen type are stored as two separate numbers that Pen1
                    // and Pen2 recombine through the pen view model.
                    _defaultProperties.Add("Pen1", "8");
                    _defaultProperties.Add("Pen1Type", "0");
                    _defaultProperties.Add("Pen2", "18");
                    _defaultProperties.Add("Pen2Type", "1");
                    _defaultProperties.Add("Eraser", "2");
                    // A WPF pack URI pointing to an image resource compiled into the application
                    // assembly.
                    _defaultProperties.Add("Background", "pack://application:,,,/SmartBoard;component/Images/imgBackground1.jpg");
                    _defaultProperties.Add("ToolbarPosition", "0");

                    // Both directory defaults are the user's Documents folder, resolved when this
                    // dictionary is first built.
                    _defaultProperties.Add("OpenDirectory", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                    _defaultProperties.Add("SaveDirectory", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

                    _defaultProperties.Add("Font", "Arial");
                    _defaultProperties.Add("FontSize", "28");

                    _defaultProperties.Add("HomeUrl", "about:blank");
                    _defaultProperties.Add("Monitor", "1");

                    // These email fields start empty, so CanEmailSend stays false until the
                    // server, account, password, address and sender have all been set.
                    _defaultProperties.Add("EmailServer", "");
                    _defaultProperties.Add("EmailPort", "25");
                    _defaultProperties.Add("EmailAccount", "");
                    _defaultProperties.Add("EmailPassword", "");
                    _defaultProperties.Add("EmailAddress", "");
                    _defaultProperties.Add("EmailSender", "");
                    // Flag defaults use 0 or 1 because every bool getter in this class treats only
                    // a stored 1 as true.
                    _defaultProperties.Add("EmailTLS", "0");
                    _defaultProperties.Add("EmailTitle", "Received from MeetingMate.");
                    _defaultProperties.Add("EmailText", "Please refer to attached file.");

                    _defaultProperties.Add("PrinterIndex", "0");
                    _defaultProperties.Add("PrinterPageNumber", "1");
                    _defaultProperties.Add("PrinterDate", "1");
                    _defaultProperties.Add("PrinterPrintText", "1");
                    _defaultProperties.Add("PrinterText", "Meeting Mate");

                    // Index 0 means the first entry of Scanners; CanScanning is false while the
                    // list is empty.
                    _defaultProperties.Add("ScannerIndex", "0");

                    _defaultProperties.Add("UseMouseCursor", "0");
                    _defaultProperties.Add("UseHandEraser", "1");
                    _defaultProperties.Add("UseTouchKeyboard", "1");
                    _defaultProperties.Add("UseCustomLogo", "1");
                    // Used when UseCustomLogo is on and no other logo path has been stored.
                    _defaultProperties.Add("LogoImage", "pack://application:,,,/SmartBoard;component/Images/imgDefaultLogo.png");

                    _defaultProperties.Add("Language", "English");

                    _defaultProperties.Add("MonitorOff", "0");

                    // Read by the startup check in client_DownloadStringCompleted: 1 asks the user
                    // before updating, 2 updates immediately, and any other value does nothing
                    // there.
                    _defaultProperties.Add("UpdateMode", "1");
                }

                return _defaultProperties;
            }
        }

        /// <summary>
        /// 필기 색상 1
        /// </summary>
        public PenModel Pen1
        {
            get
            {
                // Reads the colour index and the pen type, writing their defaults on first use. It
                // passes them to GetFindPenModel with the type first and the index second.
                int pen = (int)GetValue("Pen1", int.Parse(DefaultProperties["Pen1"]));
                int penType = (int)GetValue("Pen1Type", int.Parse(DefaultProperties["Pen1Type"]));
                return Common.Engine.PenWindowViewModel.GetFindPenModel(penType, pen);
            }
            set
            {
                // Splits the chosen model back into the same two numbers so that the getter can
                // rebuild it on the next read.
                int pen = Common.Engine.PenWindowViewModel.GetPenIndex(value);
                int penType = Common.Engine.PenWindowViewModel.GetPenType(value);

                SetValue("Pen1", pen);
                SetValue("Pen1Type", penType);
            }
        }

        /// <summary>
        /// 필기 색상 2
        /// </summary>
        public PenModel Pen2
        {
            get
            {
                int pen = (int)GetValue("Pen2", int.Parse(DefaultProperties["Pen2"]));
                int penType = (int)GetValue("Pen2Type", int.Parse(DefaultProperties["Pen2Type"]));
                return Common.Engine.PenWindowViewModel.GetFindPenModel(penType, pen);
            }
            set
            {
                int pen = Common.Engine.PenWindowViewModel.GetPenIndex(value);
                int penType = Common.Engine.PenWindowViewModel.GetPenType(value);

                SetValue("Pen2", pen);
                SetValue("Pen2Type", penType);
            }
        }

        /// <summary>
        /// 지우개 크기
        /// </summary>
        public EraserModel Eraser
        {
            get
            {
                int eraser = (int)GetValue("Eraser", int.Parse(DefaultProperties["Eraser"]));
                // The stored value is a position in the shared Erasers list, so the default 2
                // returns the third eraser of that list.
                return Common.Engine.EraseWindowViewModel.Erasers[eraser];

            }
            set
            {
                // Stores the model's position in the same list that the getter indexes, so getter
                // and setter round-trip through list order.
                int eraserIdx = Common.Engine.EraseWindowViewModel.Erasers.IndexOf(value);
                SetValue("Eraser", eraserIdx);
            }
        }

        /// <summary>
        /// 바탕화면
        /// </summary>
        public string Background
        {
            get
            {
                // String settings are stored as registry strings and cast straight back on read.
                return (string)GetValue("Background", DefaultProperties["Background"]);

            }
            set
            {
                SetValue("Background", value);
            }
        }

        /// <summary>
        /// 툴바 위치
        /// </summary>
        public int ToolbarPosition
        {
            get
            {
                // The cast to int relies on the value having been written as a DWORD, which
                // happens here because the default is parsed to an int before it is written.
                return (int)GetValue("ToolbarPosition", int.Parse(DefaultProperties["ToolbarPosition"]));

            }
            set
            {
                SetValue("ToolbarPosition", value);
            }
        }

        /// <summary>
        /// 파일 열기 디렉토리
        /// </summary>
        public string OpenDirectory
        {
            get
            {
                return (string)GetValue("OpenDirectory", DefaultProperties["OpenDirectory"]);
            }
            set
            {
                SetValue("OpenDirectory", value);
            }
        }

        /// <summary>
        /// 파일 저장 디렉토리
        /// </summary>
        public string SaveDirectory
        {
            get
            {
                return (string)GetValue("SaveDirectory", DefaultProperties["SaveDirectory"]);
            }
            set
            {
                SetValue("SaveDirectory", value);
            }
        }

        /// <summary>
        /// 폰트
        /// </summary>
        public string Font
        {
            get
            {
                return (string)GetValue("Font", DefaultProperties["Font"]);
            }
            set
            {
                SetValue("Font", value);
            }
        }

        /// <summary>
        /// 폰트 사이즈
        /// </summary>
        public int FontSize
        {
            get
            {
                return (int)GetValue("FontSize", int.Parse(DefaultProperties["FontSize"]));
            }
            set
            {
                SetValue("FontSize", value);
            }
        }

        /// <summary>
        /// 처음 시작 페이지
        /// </summary>
        public string HomeUrl
        {
            get
            {
                return (string)GetValue("HomeUrl", DefaultProperties["HomeUrl"]);
            }
            set
            {
                SetValue("HomeUrl", value);
                // Set on every assignment, even when the value does not change, and never cleared
                // in this class; the code that reads it has to reset it.
                HomeUrlChanged = true;
            }
        }

        /// <summary>
        /// 처음 시작 페이지가 변경 되었나?
        /// </summary>
        public bool HomeUrlChanged { get; set; }

        /// <summary>
        /// 사용 모니터
        /// </summary>
        public int MonitorConfig
        {
            get
            {
                // A stored monitor number above the number of attached screens falls back to 1.
                // For example, a stored 3 with two screens returns 1. This value is what the
                // settings screen edits, not the screen in use.
                int monitor = (int)GetValue("Monitor", int.Parse(DefaultProperties["Monitor"]));
                if (monitor > this.MonitorCounts.Count) { monitor = 1; }
                return monitor;
            }
            set
            {
                SetValue("Monitor", value);
            }
        }

        /// <summary>
        /// -1 marks the monitor of this session as not yet chosen. Monitor fills it on first read
        /// and then keeps it, so a change to MonitorConfig takes effect only after MonitorInit is
        /// called again.
        /// </summary>
        private int _monitor = -1;
        public int Monitor
        {
            get
            {
                if (_monitor == -1)
                {
                    MonitorInit();
                }

                return _monitor;
            }
        }

        /// <summary>
        /// Repeats the MonitorConfig clamp and caches the result, fixing which screen the running
        /// session uses.
        /// </summary>
        public void MonitorInit()
        {
            // 모니터 번호
            int monitor = (int)GetValue("Monitor", int.Parse(DefaultProperties["Monitor"]));
            if (monitor > this.MonitorCounts.Count) { monitor = 1; }
            _monitor = monitor;
        }

        public System.Windows.Forms.Screen MonitorInfo
        {
            get
            {
                // Monitor numbers start at 1 and AllScreens starts at 0, so monitor 2 maps to
                // AllScreens[1]. Any failure, such as a number beyond the current screen list,
                // falls back to the first screen.
                try
                { return System.Windows.Forms.Screen.AllScreens[this.Monitor - 1]; }
                catch
                { return System.Windows.Forms.Screen.AllScreens[0]; }
            }
        }

        /// <summary>
        /// 메일 서버
        /// </summary>
        public string EmailServer
        {
            get
            {
                return (string)GetValue("EmailServer", DefaultProperties["EmailServer"]);
            }
            set
            {
                SetValue("EmailServer", value);
                // CanEmailSend is computed from these settings and has no setter of its own, so
                // every email setter raises its change notification for the UI.
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 서버 포트
        /// </summary>
        public int EmailPort
        {
            get
            {
                return (int)GetValue("EmailPort", int.Parse(DefaultProperties["EmailPort"]));
            }
            set
            {
                SetValue("EmailPort", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 계정
        /// </summary>
        public string EmailAccount
        {
            get
            {
                return (string)GetValue("EmailAccount", DefaultProperties["EmailAccount"]);
            }
            set
            {
                SetValue("EmailAccount", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 비밀번호
        /// </summary>
        public string EmailPassword
        {
            get
            {
                return (string)GetValue("EmailPassword", DefaultProperties["EmailPassword"]);
            }
            set
            {
                SetValue("EmailPassword", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 주소
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return (string)GetValue("EmailAddress", DefaultProperties["EmailAddress"]);
            }
            set
            {
                SetValue("EmailAddress", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 통신 방식
        /// </summary>
        public string EmailSender
        {
            get
            {
                return (string)GetValue("EmailSender", DefaultProperties["EmailSender"]);
            }
            set
            {
                SetValue("EmailSender", value);
                OnPropertyChanged("CanEmailSend");
            }
        }
        /// <summary>
        /// 메일 인증(SSL)
        /// </summary>
        public bool EmailTLS
        {
            get
            {
                // Only a stored 1 gives true; 0 or any other number gives false. The setter writes
                // 1 or 0 only.
                int tls = (int)GetValue("EmailTLS", int.Parse(DefaultProperties["EmailTLS"]));
                if (tls != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("EmailTLS", value ? 1 : 0);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 제목
        /// </summary>
        public string EmailTitle
        {
            get
            {
                return (string)GetValue("EmailTitle", DefaultProperties["EmailTitle"]);
            }
            set
            {
                SetValue("EmailTitle", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 메일 내용
        /// </summary>
        public string EmailText
        {
            get
            {
                return (string)GetValue("EmailText", DefaultProperties["EmailText"]);
            }
            set
            {
                SetValue("EmailText", value);
                OnPropertyChanged("CanEmailSend");
            }
        }

        /// <summary>
        /// 프린터 인덱스
        /// </summary>
        public int PrinterIndex
        {
            get
            {
                return (int)GetValue("PrinterIndex", int.Parse(DefaultProperties["PrinterIndex"]));
            }
            set
            {
                SetValue("PrinterIndex", value);
                // Raised explicitly so that views bound to the printer choice refresh after a
                // change made in code.
                OnPropertyChanged("PrinterIndex");
            }
        }

        /// <summary>
        /// 프린터 페이지 번호
        /// </summary>
        public bool PrinterPageNumber
        {
            get
            {
                int data = (int)GetValue("PrinterPageNumber", int.Parse(DefaultProperties["PrinterPageNumber"]));
                if (data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("PrinterPageNumber", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 프린터 날짜
        /// </summary>
        public bool PrinterDate
        {
            get
            {
                int data = (int)GetValue("PrinterDate", int.Parse(DefaultProperties["PrinterDate"]));
                if (data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("PrinterDate", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 프린터 인쇄 소재
        /// </summary>
        public bool PrinterPrintText
        {
            get
            {
                int data = (int)GetValue("PrinterPrintText", int.Parse(DefaultProperties["PrinterPrintText"]));
                if (data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("PrinterPrintText", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 프린터 텍스트
        /// </summary>
        public string PrinterText
        {
            get
            {
                return (string)GetValue("PrinterText", DefaultProperties["PrinterText"]);
            }
            set
            {
                SetValue("PrinterText", value);
            }
        }

        /// <summary>
        /// 스캐너 인덱스
        /// </summary>
        public int ScannerIndex
        {
            get
            {
                return (int)GetValue("ScannerIndex", int.Parse(DefaultProperties["ScannerIndex"]));
            }
            set
            {
                SetValue("ScannerIndex", value);
                // CanScanning depends on this index, so it is re-announced whenever the index
                // changes.
                OnPropertyChanged("CanScanning");
            }
        }

        /// <summary>
        /// 스캐너 사용여부
        /// </summary>
        public bool CanScanning
        {
            get
            {
                // True only when the stored index points inside the scanner list. For example,
                // with two scanners, index 1 gives true and index 2 gives false.
                if (this.Scanners.Count == 0)
                { return false; }
                else if (this.Scanners.Count > this.ScannerIndex)
                { return true; }

                return false;
            }
        }

        /// <summary>
        /// 프린팅 사용여부
        /// </summary>
        public bool CanPrinting
        {            
            get
            {
                // Same rule as CanScanning, applied to the printer list: a stored index of 0 needs
                // at least one printer.
                if (this.Printers.Count == 0)
                { return false; }
                else if (this.Printers.Count > this.PrinterIndex)
                { return true; }

                return false;
            }
        }

        /// <summary>
        /// 메일 보내기 사용여부
        /// </summary>
        public bool CanEmailSend
        {
            get
            {
                // Port, TLS, title and text are not checked here, because their stored defaults
                // already supply usable values.
                if (
                        string.IsNullOrWhiteSpace(EmailServer) == false
                        && string.IsNullOrWhiteSpace(EmailAccount) == false
                        && string.IsNullOrWhiteSpace(EmailPassword) == false
                        && string.IsNullOrWhiteSpace(EmailAddress) == false
                        && string.IsNullOrWhiteSpace(EmailSender) == false
                    )
                { return true; }

                return false;
            }
        }

        // 파일 저장 시퀀스
        public int FileSeq
        {
            get
            {
                // Only read and written here; the value is advanced through this setter by
                // whatever code saves files.
                return (int)GetValue("FileSeq", int.Parse(DefaultProperties["FileSeq"]));
            }
            set
            {
                SetValue("FileSeq", value);
            }
        }

        /// <summary>
        /// 실행 할 때 설정 값
        /// </summary>
        public bool UseMouseCursor
        {
            get
            {
                // The four startup flags below use the same rule: the registry holds 1 or 0, and
                // only 1 reads as true.
                int data = (int)GetValue("UseMouseCursor", int.Parse(DefaultProperties["UseMouseCursor"]));
                if(data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("UseMouseCursor", value? 1 : 0);
            }
        }
        public bool UseHandEraser
        {
            get
            {
                int data = (int)GetValue("UseHandEraser", int.Parse(DefaultProperties["UseHandEraser"]));
                if(data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("UseHandEraser", value? 1 : 0);
            }
        }
        public bool UseTouchKeyboard
        {
            get
            {
                int data = (int)GetValue("UseTouchKeyboard", int.Parse(DefaultProperties["UseTouchKeyboard"]));
                if(data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("UseTouchKeyboard", value ? 1 : 0);
            }
        }
        public bool UseCustomLogo
        {
            get
            {
                int data = (int)GetValue("UseCustomLogo", int.Parse(DefaultProperties["UseCustomLogo"]));
                if(data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("UseCustomLogo", value ? 1 : 0);
                // Raised so that the displayed logo switches at once between the custom and the
                // default image.
                OnPropertyChanged("UseCustomLogo");
            }
        }

        /// <summary>
        /// 로고 이미지(바탕화면)
        /// </summary>
        public string LogoImage
        {
            get
            {
                return (string)GetValue("LogoImage", DefaultProperties["LogoImage"]);
            }
            set
            {
                SetValue("LogoImage", value);
                OnPropertyChanged("LogoImage");
            }
        }

        /// <summary>
        /// 사용언어
        /// </summary>
        public string Language
        {
            get
            {
                return (string)GetValue("Language", DefaultProperties["Language"]);
            }
            set
            {
                SetValue("Language", value);
                // The new language is written before AppRefresh runs, so the refresh already reads
                // the new value from the registry.
                Common.AppRefresh();
            }
        }

        /// <summary>
        /// 모니터 꺼짐 기능 사용할 것인가?
        /// </summary>
        public bool MonitorOff
        {
            get
            {
                int data = (int)GetValue("MonitorOff", int.Parse(DefaultProperties["MonitorOff"]));
                if(data != 1) { return false; }
                return true;
            }
            set
            {
                SetValue("MonitorOff", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Kept only in memory and never written to the registry, so it returns to 0 with every new
        /// ConfigModel.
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
        /// 업데이트 모드
        /// </summary>
        public int UpdateMode
        {
            get
            {
                return (int)GetValue("UpdateMode", int.Parse(DefaultProperties["UpdateMode"]));
            }
            set
            {
                SetValue("UpdateMode", value);
            }
        }

        /// <summary>
        /// 현재 버전
        /// </summary>
        public string NowVersion
        {
            get
            {
                var version = KeyRoot.GetValue("DisplayVersion");
                if (version == null)
                {
                    return "0.0.0.0";
                }
                else
                { return version.ToString(); }
            }
        }

        /// <summary>
        /// 설치날짜
        /// </summary>
        public string InstallDate
        {
            get
            {
                // An absent value gives an empty string rather than null, so bindings always
                // receive text.
                var install = KeyRoot.GetValue("InstallDate");
                if (install == null)
                {
                    return string.Empty;
                }
                else
                { return install.ToString(); }
            }
        }

        /// <summary>
        /// 최신 버전
        /// </summary>
        public string NewVersion { get; set; }

        /// <summary>
        /// 이전 버전
        /// </summary>
        public string OldVersion
        {
            // Reading this property has side effects: it clears _oldVersionFile, scans the update
            // folder, records the newest installer older than the running version, and announces
            // CanRestore. The constructor reads it once to make Restore available at startup.
            get
            {
                _oldVersionFile = string.Empty;
                string updatePath = SmartBoard.Common.Utils.GetUpdatePath();
                // Only the update folder itself is listed, not its subfolders; every file in it is
                // a candidate.
                System.Collections.Generic.List<string> list = System.IO.Directory.EnumerateFiles(updatePath).ToList();
                // Descending without a lambda: this class's cached lambdas name WPF types, which
                // would keep it from loading where WPF is missing.
                list.Sort();
                list.Reverse();
                
                System.Version fileVersion = System.Version.Parse("0.0.0.0");
                // The newest version below the running one; the name order alone puts 1.9 above 1.10.
                System.Version old = fileVersion;
                foreach (string dataFile in list)
                {
                    // 백업 파일 가져오기.
                    try
                    {
                        string fileNameOnly = System.IO.Path.GetFileNameWithoutExtension(dataFile);
                        string[] nameParts = fileNameOnly.Split('_');
                        string version = nameParts[fileNameOnly.Split('_').Length - 1];
                        fileVersion = System.Version.Parse(version);
                        // NowVersion is read from the registry again for each file. Only versions
                        // strictly below it, and above the best one found so far, replace the
                        // candidate.
                        if (fileVersion < System.Version.Parse(this.NowVersion) && fileVersion > old)
                        {
                            _oldVersionFile = dataFile;
                            old = fileVersion;
                        }
                    }
                    catch {
                        // file Name define error.
                    }
                }

                // CanRestore is computed from _oldVersionFile, which this getter has just updated,
                // so bound controls are told to re-read it.
                OnPropertyChanged("CanRestore");

                return old.ToString();
            }
        }

        // 버전체크가 가능한 상태인가?
        private bool _canVersionCheck = true;
        /// <summary>
        /// Set to false by VersionCheck and Update and back to true when they finish or fail, so a
        /// second check cannot start while one is running.
        /// </summary>
        public bool CanVersionCheck
        {
            get
            {
                return _canVersionCheck;
            }
            set
            {
                _canVersionCheck = value;
                OnPropertyChanged("CanVersionCheck");
            }
        }

        // 현재 업데이트가 진행 중 인가?
        private bool _IsUpdating = false;
        /// <summary>
        /// True from the start of a download until its completion handler runs; CanUpdate and
        /// CanRestore both return false meanwhile.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _IsUpdating;
            }
            set
            {
                _IsUpdating = value;
                OnPropertyChanged("IsUpdating");
            }
        }

        // 업데이트 가능한 상태인가?
        public bool CanUpdate
        {
            get
            {
                if (this.IsUpdating)
                {
                    return false;
                }
                else
                {
                    System.Version nowVersion = System.Version.Parse(this.NowVersion);
                    System.Version newVersion = System.Version.Parse(this._newVersion);

                    if (newVersion > nowVersion) { return true; }
                    else { return false; }
                }
            }
        }

        // 복원 가능한 상태인가?
        public bool CanRestore
        {
            // Depends on the last read of OldVersion: a restore is offered only when that scan
            // found an installer file and no update is running.
            get
            {
                if (this.IsUpdating)
                {
                    return false;
                }
                else
                {
                    if (_oldVersionFile != string.Empty)
                    { return true; }
                    else
                    { return false; }
                }
            }
        }

        // 현재 업데이트가 얼마나 진행되었나?
        private int _UpdateProgress = 0;
        /// <summary>
        /// Holds the percentage reported by the download, from 0 to 100, and is reset to 0 when an
        /// update ends.
        /// </summary>
        public int UpdateProgress
        {
            get
            {
                return _UpdateProgress;
            }
            set
            {
                _UpdateProgress = value;
                OnPropertyChanged("UpdateProgress");
            }
        }

        /// <summary>
        /// Fixed at false; no registry value backs this setting.
        /// </summary>
        public bool UseOldTouchMode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Fixed at false in the same way, with no stored value behind it.
        /// </summary>
        public bool UsePressure
        {
            get
            {
                return false;
            }
        }
        #endregion Properties.

        // 최신 버전 파일명
        private string _newVersion = "0.0.0.0";
        /// <summary>
        /// The installer name sent by the server after the '|'. Update joins it to the update
        /// folder path and to the download address.
        /// </summary>
        private string _newVersionFileName = string.Empty;
        /// <summary>
        /// Full path of the installer that Restore starts; an empty string means the last
        /// OldVersion scan found none.
        /// </summary>
        private string _oldVersionFile = string.Empty;
        /// <summary>
        /// Reading OldVersion here fills _oldVersionFile before any restore button is bound.
        /// Creating the key afterwards ignores failures so that construction still completes.
        /// </summary>
        public ConfigModel()
        {
            // 이전 버전 설정
            string version = this.OldVersion;

            // 레지스트리 셋팅
            try
            { Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\SmartBoard"); }
            catch { }
        }

        #region Registry method.
        /// <summary>
        /// Writes the default back whenever the key is missing, so the registry collects a complete
        /// set of settings over time. The value is then read back, so the caller receives the
        /// registry's own type: an int for a DWORD, a string for a string value.
        /// </summary>
        private object GetValue(string key, object defaultData)
        {
            if (KeyRoot.GetValue(key) == null)
            {
                KeyRoot.SetValue(key, defaultData);
            }

            return KeyRoot.GetValue(key);
        }

        /// <summary>
        /// Writes at once, with no caching or change notification. RegistryKey.SetValue stores ints
        /// as DWORD and strings as string values, which the getters' casts depend on.
        /// </summary>
        private void SetValue(string key, object value)
        {
            KeyRoot.SetValue(key, value);
        }
        #endregion Registry method.

        #region Update.
        /// <summary>
        /// 버젼 확인
        /// </summary>
        /// <param name="init">최초 실행인가?</param>
        public void VersionCheck(bool init = false)
        {
            // 버전 체크 금지
            CanVersionCheck = false;

            // NewVersion is an automatic property that raises no notification, so the placeholder
            // text is announced by hand.
            NewVersion = "Checking..";
            OnPropertyChanged("NewVersion");

            // The init flag is passed as the request's user state so that the completion handler
            // knows whether this check ran at startup.
            System.Net.WebClient client = new System.Net.WebClient();
            client.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(new System.Uri(_updateUrl + "/version.php"), init);
        }
        private void client_DownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e)
        {
            // 에러 발생하면
            // An answer without the '|' between version and file name counts as an error too.
            if (e.Error != null || !e.Result.Contains("|"))
            {
                _newVersion = "0.0.0.0";
                _newVersionFileName = string.Empty;
                NewVersion = "CheckError";
            }
            else
            {
                // Display text and the comparable version are set to the same string here; only
                // _newVersion is parsed later, by CanUpdate.
                NewVersion = e.Result.Split('|')[0];
                _newVersion = NewVersion;
                _newVersionFileName = e.Result.Split('|')[1];
            }

            OnPropertyChanged("NewVersion");
            // Announced after _newVersion changes because CanUpdate is computed from it.
            OnPropertyChanged("CanUpdate");

            // 버전 체크 허용
            CanVersionCheck = true;

            // 최초 실행 시점인가
            bool init = (bool)e.UserState;
            // 업데이트 가능한가
            if (init && (this.CanUpdate))
            {
                // Mode 1 asks the user and passes Update as the message box action, while mode 2
                // calls Update at once.
                if (UpdateMode == 1)
                {
                    SmartBoard.Common.Utils.MessageBox(Common.Lang.StringData["AlertUpdate"], System.Windows.MessageBoxButton.OKCancel, new System.Action(() => { Update(); }));
                }
                else if (UpdateMode == 2)
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// 업데이트
        /// </summary>
        public void Update()
        {
            // 버전 체크 금지
            CanVersionCheck = false;

            // 업데이트
            UpdateProgress = 0;
            // Setting the busy flag before the download starts makes CanUpdate and CanRestore
            // false while it runs.
            IsUpdating = true;
            OnPropertyChanged("CanUpdate");

            // The local target path is also passed as the download's user state, so the completion
            // handler can check, start or delete that exact file.
            System.Net.WebClient client = new System.Net.WebClient();
            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
            client.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            string updatePath = SmartBoard.Common.Utils.GetUpdatePath();
            // The installer keeps the file name sent by the server and is placed in the update
            // folder, the same folder that OldVersion scans for restore candidates.
            string fileName = System.IO.Path.Combine(updatePath, _newVersionFileName);

            // 업데이트 폴더 밖의 파일명은 받지 않음
            if (!IsInUpdateFolder(updatePath, fileName))
            {
                // This early return undoes every busy state that Update has set so far, so the UI
                // can try again.
                SmartBoard.Common.Utils.MessageBox("Update Error");
                IsUpdating = false;
                UpdateProgress = 0;
                OnPropertyChanged("CanUpdate");
                CanVersionCheck = true;
                return;
            }

            // File 제거
            try
            {
                // Deleting an existing file of the same name first means the download always
                // writes a fresh copy. If the delete fails, the update stops and the busy flags
                // are cleared.
                if (System.IO.File.Exists(fileName) == true)
                {
                    System.IO.File.Delete(fileName);
                }
            }
            catch (System.Exception error)
            {
                SmartBoard.Common.Utils.MessageBox(error.ToString());
                IsUpdating = false;
                OnPropertyChanged("CanUpdate");
                CanVersionCheck = true;
                return;
            }

            // File Download
            client.DownloadFileAsync(new System.Uri(_updateUrl + "/files/" + _newVersionFileName), fileName, fileName);
            
        }
        /// <summary>
        /// Both paths are made absolute and the base gets one trailing separator, so that "C:\Upd"
        /// becomes "C:\Upd\" and does not match "C:\Upd2\x.exe". A name like "..\x.exe" resolves
        /// outside the base and is refused. An empty base means the current directory, and the
        /// comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInUpdateFolder(string basePath, string path)
        {
            string baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(baseFull, System.StringComparison.OrdinalIgnoreCase);
        }
        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Feeds the bound progress value; WebClient raises this event repeatedly as bytes
            // arrive.
            UpdateProgress = e.ProgressPercentage;
        }
        /// <summary>
        /// Runs when the download ends for any reason. It reports an error, deletes an unsigned
        /// file, or starts the installer and calls ForceExit; then it clears the busy flags.
        /// </summary>
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // 에러 발생하면
            if (e.Error != null)
            {                
                SmartBoard.Common.Utils.MessageBox("Update Error");
            }
            // Only a file whose signature Windows trusts is started; any other is deleted, so
            // Restore never offers it either.
            else if (!INFRA.WINAPI.IsTrustedFile((string)e.UserState))
            {
                // Deleting the rejected file also keeps the next OldVersion scan from listing it
                // as a restore candidate.
                System.IO.File.Delete((string)e.UserState);
                SmartBoard.Common.Utils.MessageBox("Update Error");
            }
            else
            {
                // The downloaded installer is started before ForceExit is called, so it is already
                // running when the application shuts down.
                System.Diagnostics.Process.Start((string)e.UserState);
                // 강종
                Common.Engine.ForceExit();
            }

            // 업데이트 상태 변경
            IsUpdating = false;
            // This reset runs on the error and rejection paths alike, so the update and
            // version-check buttons become usable again.
            UpdateProgress = 0;
            OnPropertyChanged("CanUpdate");

            // 버전 체크 허용
            CanVersionCheck = true;
        }
        #endregion Update.

        #region Config Restore.
        //이전버전으로 복원
        public void Restore()
        {
            try
            {
                // Starts whatever installer the last OldVersion scan picked and then closes the
                // application. If starting fails, including when no file was found, the exception
                // text is shown and the application keeps running.
                System.Diagnostics.Process.Start(_oldVersionFile);
                Common.Engine.ForceExit();
            }
            catch (System.Exception error)
            {
                SmartBoard.Common.Utils.MessageBox(error.ToString());
            }
        }
        #endregion

        // 폰트 클래스
        public class FontData
        {
            /// <summary>
            /// The FontFamily Source value, such as "Arial".
            /// </summary>
            public string Source { get; set; }
            /// <summary>
            /// The family name in the current UI language, or the Source when no name for that
            /// language exists; FontList is sorted by this value.
            /// </summary>
            public string Name { get; set; }
        }
    }
}
