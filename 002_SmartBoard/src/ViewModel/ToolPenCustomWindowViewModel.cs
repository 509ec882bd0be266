/*
 * Holds the state of the pen colour window. That state is a shared palette of colour strings, a
 * selected entry whose red, green and blue parts are copied into three editable channels, a pen
 * size, and a command. The command opens the Windows Forms colour dialog to fill the channels.
 * UserColor is recomputed from the channels on each read. Every channel setter raises its own
 * notice and UserColor's, so views reading UserColor refresh when any channel changes.
 */
using System.Windows.Forms;
using SmartBoard.Model;

namespace SmartBoard.ViewModel {
	//-----------------------------------
	//　ペン色選択 ViewModel
	//-----------------------------------
	public class ToolPenCustomWindowViewModel : ToolWindowBase {

		//----------------------------------
		//　プロパティ
		//----------------------------------
		static System.Collections.ObjectModel.ObservableCollection<string> _penColors;
		/// <summary>
		/// The field is static, so the first read by any instance fills it with 40 ARGB hex strings
		/// and every instance then shares that one collection.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<string> PenColors {
			get {
				if(_penColors == null) { 
					_penColors = new System.Collections.ObjectModel.ObservableCollection<string>();
					_penColors.Add("#ffff8080");
					_penColors.Add("#ffffff80");
					_penColors.Add("#ff80ff80");
					_penColors.Add("#ff00ff80");
					_penColors.Add("#ff80ffff");
					_penColors.Add("#ff0080ff");
					_penColors.Add("#ffff80c0");
					_penColors.Add("#ffff80ff");
					_penColors.Add("#ffff0000");
					_penColors.Add("#ffffff00");
					_penColors.Add("#ff80ff00");
					_penColors.Add("#ff00ff40");
					_penColors.Add("#ff00ffff");
					_penColors.Add("#ff0080c0");
					_penColors.Add("#ff8080c0");
					_penColors.Add("#ffff00fe");
					_penColors.Add("#ff804040");
					_penColors.Add("#ffff8040");
					_penColors.Add("#ff00ff00");
					_penColors.Add("#ff008080");
					_penColors.Add("#ff004080");
					_penColors.Add("#ff8080ff");
					_penColors.Add("#ff800040");
					_penColors.Add("#ffff0080");
					_penColors.Add("#ff800000");
					_penColors.Add("#ffff8000");
					_penColors.Add("#ff008000");
					_penColors.Add("#ff008040");
					_penColors.Add("#ff0000ff");
					_penColors.Add("#ff0000a0");
					_penColors.Add("#ff800080");
					_penColors.Add("#ff8000ff");
					_penColors.Add("#ff400000");
					_penColors.Add("#ff804000");
					_penColors.Add("#ff004000");
					_penColors.Add("#ff004040");
					_penColors.Add("#ff000080");
					_penColors.Add("#ff000040");
					_penColors.Add("#ff400040");
					_penColors.Add("#ff400080");

				}
				return _penColors;

			}
		}


		string _selectedColor;
		public string SelectedColor {
			get {
				return _selectedColor;
			}
			set {
				_selectedColor = value;
				OnPropertyChanged("SelectedColor");
				// 値をColorR,G,Bにコピー
				if (_selectedColor != null) {
					// ColorConverter parses the string into a Color, and only R, G and B are kept,
					// so any alpha in the string is dropped; a null value skips this block and
					// leaves the channels as they were.
					var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(_selectedColor);
					ColorR = color.R;
					ColorG = color.G;
					ColorB = color.B;
					// Each channel setter has already raised UserColor; this adds one more notice
					// after all three channels are set.
					OnPropertyChanged("UserColor");
				}
			}
		}

		int _colorR;
		public int ColorR { 
			get {
				return _colorR;
			}
			set {
				_colorR = value;
				OnPropertyChanged("ColorR");
				OnPropertyChanged("UserColor");
			}
		}

		int _colorG;
		public int ColorG {
			get {
				return _colorG;
			}
			set {
				_colorG = value;
				OnPropertyChanged("ColorG");
				OnPropertyChanged("UserColor");
			}
		}

		int _colorB;
		public int ColorB {
			get {
				return _colorB;
			}
			set {
				_colorB = value;
				OnPropertyChanged("ColorB");
				OnPropertyChanged("UserColor");
			}
		}

		public string UserColor {
			get {
				// FromRgb gives full opacity, so the result is always #FF followed by the
				// channels; for example R=16, G=32, B=48 gives #FF102030. The int channels are
				// narrowed to byte here.
				return System.Windows.Media.Color.FromRgb((byte) ColorR, (byte) ColorG, (byte) ColorB).ToString();
			}
		}

		/// <summary>
		/// Starts at 5; setting IsColorOnly to true replaces it with 20.
		/// </summary>
		double _size = 5;
		public double Size {
			get { return _size; } 
			set { _size = value; OnPropertyChanged("Size"); }
		}

		// 自由選択ボタンコマンド
		CommandBase _cmdWindowsColor;
		public CommandBase CmdWindowsColor {
			get {
				if (_cmdWindowsColor == null) { _cmdWindowsColor = new CommandBase(() => OnWindowsColor()); }
				return _cmdWindowsColor;
			}
		}

		bool _isColorOnly;
		public bool IsColorOnly {
			get {
				return _isColorOnly;
			}
			set {
				_isColorOnly = value;
				OnPropertyChanged("IsColorOnly");
				// Only true changes Size; setting false leaves the current size in place.
				if(value == true) {
					Size = 20;
				}
			}
		}


		//----------------------------------
		//　コンストラクタ
		//----------------------------------
		public ToolPenCustomWindowViewModel() {
		}

		//----------------------------------
		//　イベント
		//----------------------------------

		// 自由選択ボタンコマンド
		void OnWindowsColor() {
			// 色選択ダイアログ表示
			var cd = new System.Windows.Forms.ColorDialog();
			cd.AllowFullOpen = true;
			// FullOpen shows the custom colour panel as soon as the dialog opens.
			cd.FullOpen = true;
			// On OK the dialog's colour is copied into the channels while SelectedColor stays as
			// it was; on cancel nothing changes.
			if(cd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				var selColor = cd.Color;
				ColorR = selColor.R;
				ColorG = selColor.G;
				ColorB = selColor.B;
			}
			cd.Dispose();
		}


		



	}
}
