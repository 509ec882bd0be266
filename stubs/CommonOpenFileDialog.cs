// Stand-in for the folder picker of Microsoft.WindowsAPICodePack.Dialogs, which NuGet does not serve
// here: only the members SmartBoard calls, doing the work with WinForms' FolderBrowserDialog.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        private class Owner : System.Windows.Forms.IWin32Window
        {
            public IntPtr Handle { get; set; }
        }

        /// <summary>
        /// Only folders can be picked.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                var owner = new Owner { Handle = new WindowInteropHelper(ownerWindow).Handle };
                if (dialog.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
