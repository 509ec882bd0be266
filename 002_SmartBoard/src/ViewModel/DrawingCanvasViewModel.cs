using System.Windows;
using ExtendedInkCanvas;
using Microsoft.Win32;
using SmartBoard.Common;
using SmartBoard.Model;

namespace SmartBoard.ViewModel {
	//-------------------------------------------------------
	//　描画キャンバス ViewModel
	//-------------------------------------------------------
	public class DrawingCanvasViewModel : ViewModelBase {

		//---------------------------------------------------
		//　プロパティ
		//---------------------------------------------------
		public EngineModel Engine { get { return Model.Common.Engine; } }
		

		//===================================================
		//　コンストラクタ
		//===================================================
		public DrawingCanvasViewModel() {
		}







	}
}
