/*
 * Backs the image tool palette. Each command property creates its CommandBase the first time it is
 * read and then reuses it. Every handler except the ink-area one takes content from a file dialog,
 * a screen capture or a scanner. It adds that content to Engine.InkCanvas with the argument 75 and
 * then switches Engine to Select mode. If a source returns null, the canvas and the editing mode
 * stay unchanged.
 */
using SmartBoard.Model;
using SmartBoard.Common;
using System.Windows.Forms;

namespace SmartBoard.ViewModel
{
    public class ToolImageWindowViewModel : ToolWindowBase
    {
        /// <summary>
        /// Per instance: only the first file dialog this palette opens is pointed at
        /// Config.OpenDirectory. Later dialogs keep the dialog's own default.
        /// </summary>
        private bool _initDirectory = false;

        /// <summary>
        /// Commands are built lazily and cached, so bindings that read a property more than once
        /// get the same CommandBase.
        /// </summary>
        private CommandBase _cmdImage;
        public CommandBase CmdImage
        {
            get
            {
                if (_cmdImage == null)
                {
                    _cmdImage = new CommandBase(OnImage);
                }
                return _cmdImage;
            }
        }
        private CommandBase _cmdCapture;
        public CommandBase CmdCapture
        {
            get
            {
                if (_cmdCapture == null)
                {
                    _cmdCapture = new CommandBase(OnCapture);
                }
                return _cmdCapture;
            }
        }
        private CommandBase _cmdCaptureArea;
        public CommandBase CmdCaptureArea
        {
            get
            {
                if (_cmdCaptureArea == null)
                {
                    _cmdCaptureArea = new CommandBase(OnCaptureArea);
                }
                return _cmdCaptureArea;
            }
        }
        private CommandBase _cmdCaptureInkArea;
        public CommandBase CmdCaptureInkArea
        {
            get
            {
                if (_cmdCaptureInkArea == null)
                {
                    _cmdCaptureInkArea = new CommandBase(OnCaptureInkArea);
                }
                return _cmdCaptureInkArea;
            }
        }
        private CommandBase _cmdCaptureWindow;
        public CommandBase CmdCaptureWindow
        {
            get
            {
                if (_cmdCaptureWindow == null)
                {
                    _cmdCaptureWindow = new CommandBase(OnCaptureWindow);
                }
                return _cmdCaptureWindow;
            }
        }
        private CommandBase _cmdScanner;
        public CommandBase CmdScanner
        {
            get
            {
                if (_cmdScanner == null)
                {
                    _cmdScanner = new CommandBase(OnScanner);
                }
                return _cmdScanner;
            }
        }

        /// <summary>
        /// The window parameter is not used. The handler only works when the user confirms a file
        /// in the dialog.
        /// </summary>
        private void OnImage(object window)
        {
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = "Image Files|*.png;*.jpg;*.bmp;*.gif;*.tif;*.ico";
            if (_initDirectory == false)
            {
                _initDirectory = true;
                fileDialog.InitialDirectory = SmartBoard.Model.Common.Config.OpenDirectory;
            }
            if (fileDialog.ShowDialog(Utils.TopWindow) == true)
            {
                try
                {
                    // Any exception from AddObject is caught below and shown as the
                    // AlertImageFormat message. If that happens, the editing mode is not changed.
                    Engine.InkCanvas.AddObject(fileDialog.FileName, 75);
                    Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
                }
                catch
                {
                    Utils.MessageBox(Model.Common.Lang.StringData["AlertImageFormat"], System.Windows.MessageBoxButton.OK, null);
                }
            }
        }

        private void OnCapture()
        {
            // The true flag is passed to CaptureScreen and to AddObject here. The area and window
            // captures pass false to AddObject instead.
            var bytes = Utils.CaptureScreen(true);
            if (bytes != null)
            {
                Engine.InkCanvas.AddObject(bytes, 75, true);
                // All three capture handlers turn off PT-Mate mode after adding the image. The
                // file and scanner handlers leave that mode unchanged.
                SmartBoard.Model.Common.Engine.IsPTMateMode = false;
                Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
            }
        }

        private void OnCaptureArea()
        {
            var bytes = Utils.StartCaptureManager();
            if (bytes != null)
            {
                Engine.InkCanvas.AddObject(bytes, 75, false);
                SmartBoard.Model.Common.Engine.IsPTMateMode = false;
                Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
            }
        }

        private void OnCaptureInkArea()
        {
            // Adds nothing right away. It only sets the mode on InkCanvas itself rather than on
            // Engine, so any capture happens later inside the canvas.
            Engine.InkCanvas.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.SelectCapture;
        }

        private void OnCaptureWindow()
        {
            var bytes = Utils.StartCaptureActiveWindow();
            if (bytes != null)
            {
                Engine.InkCanvas.AddObject(bytes, 75, false);
                SmartBoard.Model.Common.Engine.IsPTMateMode = false;
                Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
            }
        }

        private void OnScanner()
        {
            //扫描
            var items = Utils.Scan();
            // An empty non-null result adds nothing but still switches to Select mode.
            if (items != null)
            {
                foreach (var item in items)
                {
                    Engine.InkCanvas.AddObject(item, 75);
                }
                Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
            }
        }
    }
}
