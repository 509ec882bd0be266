/*
 * Backs the main toolbar. Each public command forwards to a handler that acts on the shared engine
 * from Model.Common. Scene and zoom handlers reach the current document's selected tab or that
 * tab's selected scene. File, tool and undo handlers go to the engine or its ink canvas. Commands
 * are created on first read and cached, so a binding always gets the same instance. A one-second
 * dispatcher timer, started in the constructor, raises change notices for the date and time
 * strings so bound text refreshes. The scene and zoom handlers expect a document with a selected
 * tab, and for zoom a selected scene, to exist when they run.
 */
using ExtendedInkCanvas;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using SmartBoard.Common;
using SmartBoard.Model;

namespace SmartBoard.ViewModel {
	//------------------------------------------------
	//　メインツールバー ViewModel
	//------------------------------------------------
	public class BasicToolBarViewModel : ViewModelBase {

		/// <summary>
		/// Ticks on the dispatcher of the thread that constructs this object, which is what lets
		/// the Tick handler raise change notices for bound views directly.
		/// </summary>
		DispatcherTimer _timer = new DispatcherTimer();
		/// <summary>
		/// A fixed culture makes the day and month names and the AM/PM marker come out in English,
		/// whatever the user's regional settings are.
		/// </summary>
		CultureInfo _cultureEnUs = new CultureInfo("en-US");

		//--------------------------------------------
		//　プロパティ
		//--------------------------------------------

		// エンジン
		public EngineModel Engine { get { return Model.Common.Engine; } }

		// コンフィグ
		public ConfigModel Config { get { return Model.Common.Config; } }
		


		// 終了コマンド
		CommandBase _cmdExit;
		public CommandBase CmdExit {
			get {
				// Lazy creation: the lambda defers to OnExit, and the same command object is
				// returned on every later read; every other command property here follows this
				// pattern.
				if (_cmdExit == null) { _cmdExit = new CommandBase(() => OnExit()); }
				return _cmdExit;
			}
		}

		// 新規作成コマンド
		CommandBase _cmdNew;
		public CommandBase CmdNew {
			get {
				if (_cmdNew == null) { _cmdNew = new CommandBase(() => OnNew()); }
				return _cmdNew;
			}
		}

		// 保存コマンド
		CommandBase _cmdSave;
		public CommandBase CmdSave {
			get {
				if (_cmdSave == null) { _cmdSave = new CommandBase(() => OnSave()); }
				return _cmdSave;
			}
		}

		// 読み込みコマンド
		CommandBase _cmdLoad;
		public CommandBase CmdLoad {
			get {
				if (_cmdLoad == null) { _cmdLoad = new CommandBase(() => OnLoad()); }
				return _cmdLoad;
			}
		}

		//--------------------------------------------
		
		// ズームインコマンド
		CommandBase _cmdZoomIn;
		public CommandBase CmdZoomIn {
			get {
				if (_cmdZoomIn == null) { _cmdZoomIn = new CommandBase(() => OnZoomIn()); }
				return _cmdZoomIn;
			}
		}

		// ズームアウトコマンド
		CommandBase _cmdZoomOut;
		public CommandBase CmdZoomOut {
			get {
				if (_cmdZoomOut == null) { _cmdZoomOut = new CommandBase(() => OnZoomOut()); }
				return _cmdZoomOut;
			}
		}

		// クリアコマンド
		CommandBase _cmdZoomClear;
		public CommandBase CmdZoomClear {
			get {
				if (_cmdZoomClear == null) { _cmdZoomClear = new CommandBase(() => OnZoomClear()); }
				return _cmdZoomClear;
			}
		}


		//--------------------------------------------

		// シーン追加コマンド
		CommandBase _cmdScene;
		public CommandBase CmdScene {
			get {
				if (_cmdScene == null) { _cmdScene = new CommandBase(() => OnScene()); }
				return _cmdScene;
			}
		}

		// 次のシーンに進むコマンド
		CommandBase _cmdSceneNext;
		public CommandBase CmdSceneNext {
			get {
				if (_cmdSceneNext == null) { _cmdSceneNext = new CommandBase(() => OnSceneNext()); }
				return _cmdSceneNext;
			}
		}

		// 前のシーンに進むコマンド
		CommandBase _cmdScenePrev;
		public CommandBase CmdScenePrev {
			get {
				if (_cmdScenePrev == null) { _cmdScenePrev = new CommandBase(() => OnScenePrev()); }
				return _cmdScenePrev;
			}
		}


		//--------------------------------------------

		// ポインタコマンド
		CommandBase _cmdPointer;
		public CommandBase CmdPointer {
			get {
				if (_cmdPointer == null) { _cmdPointer = new CommandBase(() => OnPointer()); }
				return _cmdPointer;
			}
		}

		// ペンコマンド
		CommandBase _cmdPen;
		public CommandBase CmdPen {
			get {
				if (_cmdPen == null) { _cmdPen = new CommandBase(() => OnPen()); }
				return _cmdPen;
			}
		}

		// ペン2コマンド
		CommandBase _cmdPen2;
		public CommandBase CmdPen2 {
			get {
				if (_cmdPen2 == null) { _cmdPen2 = new CommandBase(() => OnPen2()); }
				return _cmdPen2;
			}
		}

		// 消しゴムコマンド
		CommandBase _cmdErase;
		public CommandBase CmdErase {
			get {
				if (_cmdErase == null) { _cmdErase = new CommandBase(() => OnErase()); }
				return _cmdErase;
			}
		}

		// テキストコマンド
		CommandBase _cmdText;
		public CommandBase CmdText {
			get {
				if (_cmdText == null) { _cmdText = new CommandBase(() => OnText()); }
				return _cmdText;
			}
		}

		//--------------------------------------------

		// アンドゥコマンド
		CommandBase _cmdUndo;
		public CommandBase CmdUndo {
			get {
				if (_cmdUndo == null) { _cmdUndo = new CommandBase(() => OnUndo()); }
				return _cmdUndo;
			}
		}

		// リドゥコマンド
		CommandBase _cmdRedo;
		public CommandBase CmdRedo {
			get {
				if (_cmdRedo == null) { _cmdRedo = new CommandBase(() => OnRedo()); }
				return _cmdRedo;
			}
		}



		// 時刻取得
		public string NowDate { get { return DateTime.Now.ToString("ddd, MMM, dd", _cultureEnUs); } }
		/// <summary>
		/// hh is the 12-hour clock and tt the AM/PM designator, so 14:05 reads as 02:05 PM; both
		/// strings are rebuilt from the clock on every read.
		/// </summary>
		public string NowTime { get { return DateTime.Now.ToString("hh:mm tt", _cultureEnUs); } }





		//============================================
		//　コンストラクタ
		//============================================
		public BasicToolBarViewModel() {
			// A one-second period keeps the displayed minute at most about a second behind; the
			// timer starts here and nothing in this class stops it.
			_timer.Interval = TimeSpan.FromSeconds(1);
			_timer.Tick += _timer_Tick;
			_timer.Start();
		}

		private void _timer_Tick(object sender, EventArgs e) {
			// These properties have no backing fields, so raising these notices is what makes
			// bound views read the clock again.
			OnPropertyChanged("NowDate");
			OnPropertyChanged("NowTime");
		}


		//============================================
		//　イベント
		//============================================

		//--------------------------------------------
		//　ファイル
		//--------------------------------------------

		// 新規作成コマンド
		void OnNew() {
			Engine.NewDocument();
		}

		// 保存コマンド
		void OnSave() {
			Engine.SaveDocument(Utils.TopWindow);
		}

		// 読み込みコマンド
		void OnLoad() {
			Engine.LoadDocument(Utils.TopWindow);
		}




		//--------------------------------------------
		//　シーン
		//--------------------------------------------

		// シーン追加コマンド
		void OnScene() {
			// SceneAdd(false) returns the new scene, which is then made the selected one;
			// TabAreaViewModel.OnSceneAdd does the same two steps.
			var newScene = Engine.NowDocumentModel.SelectedTab.SceneAdd(false);
			Engine.NowDocumentModel.SelectedTab.SelectedScene = newScene;
		}

		// 次のシーンに進むコマンド
		void OnSceneNext() {
			Engine.NowDocumentModel.SelectedTab.SceneNext();
		}

		// 前のシーンに進むコマンド
		void OnScenePrev() {
			Engine.NowDocumentModel.SelectedTab.ScenePrev();
		}



		//--------------------------------------------
		//　ズーム
		//--------------------------------------------

		// ズームインコマンド
		void OnZoomIn() {
			Engine.NowDocumentModel.SelectedTab.SelectedScene.ZoomIn();
		}

		// ズームアウトコマンド
		void OnZoomOut() {
			Engine.NowDocumentModel.SelectedTab.SelectedScene.ZoomOut();
		}

		// クリアコマンド
		void OnZoomClear() {
			// Zoom in and out go through the scene's own methods, but this handler resets the
			// scale by assigning 1 directly.
			Engine.NowDocumentModel.SelectedTab.SelectedScene.Zoom = 1;
		}




		//--------------------------------------------
		//　ツール
		//--------------------------------------------

		// ポインタコマンド
		void OnPointer() {
			// Going through None first makes the final assignment a real change of value even when
			// Select is already the mode; the eraser and text handlers use the same two steps.
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.None;
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Select;
		}

		// ペンコマンド
		void OnPen() {
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
			// Ink mode plus a pen number picks which pen draws; OnPen2 differs only in using 2.
			Engine.SelectedPenNumber = 1;
		}

		// ペン2コマンド
		void OnPen2() {
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
			Engine.SelectedPenNumber = 2;
		}

		// 消しゴムコマンド
		void OnErase() {
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.None;
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase;
		}

		// テキストコマンド
		void OnText() {
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.None;
			Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Text;

			// デフォルト座標を設定してテキスト生成
			double w = 600;
			double h = 250;
			// Centres a 600 by 250 box on the monitor bounds: for a 1920 by 1080 monitor, x = 960
			// - 300 = 660 and y = 540 - 125 = 415.
			double x = Config.MonitorInfo.Bounds.Width / 2.0 - w / 2;
			double y = Config.MonitorInfo.Bounds.Height / 2.0 - h / 2;
			// The mode is already Text when the object is added.
			Engine.InkCanvas.AddObject(new Rect(x, y, w, h));
		}


		
		//--------------------------------------------
		//　編集
		//--------------------------------------------

		// アンドゥコマンド
		void OnUndo() {
			// Undo and redo act on the engine's ink canvas, not on the selected scene object.
			Engine.InkCanvas.Undo();
		}

		// リドゥコマンド
		void OnRedo() {
			Engine.InkCanvas.Redo();
		}




		//--------------------------------------------
		//　その他
		//--------------------------------------------

		// 終了コマンド
		void OnExit() {
			Engine.Exit();
		}


	}
}
