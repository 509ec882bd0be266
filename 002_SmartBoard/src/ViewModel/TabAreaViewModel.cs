/*
 * Backs the tab area. Its scene commands add, remove, duplicate and step through the scenes of the
 * current document's selected tab. Its tab commands add or remove tabs on the document itself, and
 * all of these go through the shared engine. The constructor stores this instance on the engine,
 * so the most recently built instance is the one the engine holds. IsHide starts true and raises a
 * change notice on every set.
 */
using System.Linq;
using System.Windows;
using SmartBoard.Common;
using SmartBoard.Model;

namespace SmartBoard.ViewModel {
	//----------------------------------------------
	//　タブエリア ViewModel
	//----------------------------------------------
	public class TabAreaViewModel : ViewModelBase {

		//------------------------------------------
		//　プロパティ
		//------------------------------------------

		// エンジン
		public EngineModel Engine { get { return Model.Common.Engine; } }


		// シーン追加コマンド
		CommandBase _cmdSceneAdd;
		public CommandBase CmdSceneAdd {
			get {
				// Created once on first read and reused afterwards; the other command properties
				// in this class work the same way.
				if (_cmdSceneAdd == null) { _cmdSceneAdd = new CommandBase(() => OnSceneAdd()); }
				return _cmdSceneAdd;
			}
		}

		// シーン最終に追加コマンド
		CommandBase _cmdSceneAddLast;
		public CommandBase CmdSceneAddLast {
			get {
				if (_cmdSceneAddLast == null) { _cmdSceneAddLast = new CommandBase(() => OnSceneAddLast()); }
				return _cmdSceneAddLast;
			}
		}

		// シーン削除コマンド
		CommandBase _cmdSceneRemove;
		public CommandBase CmdSceneRemove {
			get {
				if (_cmdSceneRemove == null) { _cmdSceneRemove = new CommandBase(() => OnSceneRemove()); }
				return _cmdSceneRemove;
			}
		}

		// シーン複製コマンド
		CommandBase _cmdSceneDuplicate;
		public CommandBase CmdSceneDuplicate {
			get {
				if (_cmdSceneDuplicate == null) { _cmdSceneDuplicate = new CommandBase(() => OnSceneDuplicate()); }
				return _cmdSceneDuplicate;
			}
		}

		// シーン次へ
		CommandBase _cmdSceneNext;
		public CommandBase CmdSceneNext {
			get {
				if (_cmdSceneNext == null) { _cmdSceneNext = new CommandBase(() => OnSceneNext()); }
				return _cmdSceneNext;
			}
		}

		// シーン前へ
		CommandBase _cmdScenePrev;
		public CommandBase CmdScenePrev {
			get {
				if (_cmdScenePrev == null) { _cmdScenePrev = new CommandBase(() => OnScenePrev()); }
				return _cmdScenePrev;
			}
		}

		// タブ追加
		CommandBase _cmdTabAdd;
		public CommandBase CmdTabAdd {
			get {
				if (_cmdTabAdd == null) { _cmdTabAdd = new CommandBase(() => OnTabAdd()); }
				return _cmdTabAdd;
			}
		}


		// タブ削除
		CommandBase _cmdTabRemove;
		public CommandBase CmdTabRemove {
			get {
				if (_cmdTabRemove == null) { _cmdTabRemove = new CommandBase(() => OnTabRemove()); }
				return _cmdTabRemove;
			}
		}

		/// <summary>
		/// 非表示フラグ
		/// </summary>
		public bool IsHide {
			get { return _isHide; }
			set {
				// The notice is raised on every assignment, even when the new value equals the old
				// one.
				_isHide = value;
				OnPropertyChanged("IsHide");
			}
		}
		bool _isHide = true;




		//==========================================
		//　コンストラクタ
		//==========================================
		public TabAreaViewModel() {
			// 参照を保持
			Engine.TabAreaViewModel = this;
		}



		//==========================================
		//　イベント
		//==========================================

		//------------------------------------------
		//　シーン操作
		//------------------------------------------

		// シーン追加コマンド
		void OnSceneAdd() {
			// Passes false to SceneAdd, then selects the returned scene.
			var newScene = Engine.NowDocumentModel.SelectedTab.SceneAdd(false);
			Engine.NowDocumentModel.SelectedTab.SelectedScene = newScene;
		}

		// シーン最終に追加
		void OnSceneAddLast() {
			// Same as OnSceneAdd except that SceneAdd receives true; either way the new scene
			// becomes the selected one.
			var newScene = Engine.NowDocumentModel.SelectedTab.SceneAdd(true);
			Engine.NowDocumentModel.SelectedTab.SelectedScene = newScene;
		}

		// シーン削除
		void OnSceneRemove() {
			// Removes whichever scene is selected at the moment of the call.
			Engine.NowDocumentModel.SelectedTab.SceneRemove(Engine.NowDocumentModel.SelectedTab.SelectedScene);
		}

		// シーン複製
		void OnSceneDuplicate() {
			Engine.NowDocumentModel.SelectedTab.SceneDuplicate();
		}

		// シーン次へ
		void OnSceneNext() {
			Engine.NowDocumentModel.SelectedTab.SceneNext();
		}

		// シーン前へ
		void OnScenePrev() {
			Engine.NowDocumentModel.SelectedTab.ScenePrev();
		}



		//------------------------------------------
		//　タブ操作
		//------------------------------------------

		// タブ追加
		void OnTabAdd() {
			// タブ数制限
			if (!Engine.NowDocumentModel.CanTabAdd) {
				// The message text is looked up in the language table under the AlertMaxTab key,
				// and the early return leaves the document unchanged.
				Utils.MessageBox(Model.Common.Lang.StringData["AlertMaxTab"], MessageBoxButton.OK, null);
				return;
			}

			// タブ追加して選択
			Engine.NowDocumentModel.TabAdd("", false);
			// Selects the last tab, relying on TabAdd placing the new tab at the end;
			// LastOrDefault yields null if Tabs is empty.
			Engine.NowDocumentModel.SelectedTab = Engine.NowDocumentModel.Tabs.LastOrDefault();
		}


		// タブ削除
		void OnTabRemove() {
			Engine.NowDocumentModel.TabRemove(Engine.NowDocumentModel.SelectedTab);
		}



	}
}
