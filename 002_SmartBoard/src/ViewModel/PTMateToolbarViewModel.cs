using System;
using System.ComponentModel;
using System.Windows;
using SmartBoard.Model;

namespace SmartBoard.ViewModel {
	//------------------------------------------------
	//　PTMateツールバー ViewModel
	//------------------------------------------------
	public class PTMateToolbarViewModel : ViewModelBase {

		// タッチボタン通知
		public event EventHandler<string> OnTouchButton;

		// PTエンジン
		public PTEngineModel PTEngine { get { return Model.Common.PTEngine; } }

		// タッチボタンコマンド（CommandParameterがボタン名）
		CommandBase _cmdTouch;
		public CommandBase CmdTouch {
			get {
				if (_cmdTouch == null) { _cmdTouch = new CommandBase((param) => { if (OnTouchButton != null) OnTouchButton(this, (string)param); }); }
				return _cmdTouch;
			}
		}

		// 展開時のY
		double _showY;
		public double ShowY {
			get { return _showY; }
			set { _showY = value; OnPropertyChanged("ShowY"); }
		}

		// 折りたたみ時のY
		double _hideY;
		public double HideY {
			get { return _hideY; }
			set { _hideY = value; OnPropertyChanged("HideY"); }
		}

		// 折りたたみ中
		public bool IsHide { get; set; }

		// ペン（オンにするとPTエンジンをインクに切り替える）
		public bool CheckPen {
			get { return PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink; }
			set { if (value) { PTEngine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink; } }
		}

		// 消しゴム（オンにするとPTエンジンを消しゴムに切り替える）
		public bool CheckErase {
			get { return PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase; }
			set { if (value) { PTEngine.UpdateEraser(); } }
		}

		// 変更されるとPTMateWindowがアクティブになる
		bool _active;
		public bool Active {
			get { return _active; }
			set { _active = value; OnPropertyChanged("Active"); }
		}

		// ActiveWindowCategoryごとのツール行
		public Visibility NormalVisibility { get { return PTEngine.ActiveWindowCategory == PTEngineModel.ActiveWindowCategories.Normal ? Visibility.Visible : Visibility.Collapsed; } }
		public Visibility OfficeVisibility { get { return PTEngine.ActiveWindowCategory == PTEngineModel.ActiveWindowCategories.Office ? Visibility.Visible : Visibility.Collapsed; } }
		public Visibility SlideShowVisibility { get { return PTEngine.ActiveWindowCategory == PTEngineModel.ActiveWindowCategories.SlideShow ? Visibility.Visible : Visibility.Collapsed; } }

		public PTMateToolbarViewModel() {
			PTEngine.PropertyChanged += PTEngine_PropertyChanged;
		}

		void PTEngine_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "SelectedEditingMode") {
				OnPropertyChanged("CheckPen");
				OnPropertyChanged("CheckErase");
			} else if (e.PropertyName == "ActiveWindowCategory") {
				OnPropertyChanged("NormalVisibility");
				OnPropertyChanged("OfficeVisibility");
				OnPropertyChanged("SlideShowVisibility");
			}
		}
	}
}
