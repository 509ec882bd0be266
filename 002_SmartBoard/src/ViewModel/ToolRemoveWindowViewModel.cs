/*
 * Backs the remove tool window with three commands, each acting on the shared engine. One removes
 * the objects selected on the ink canvas, one removes the selected tab's selected scene, and one
 * removes the selected tab from the current document. Each command is created on its first read
 * and reused after that.
 */
using System.Diagnostics.CodeAnalysis;
using SmartBoard.Model;
using static SmartBoard.Model.Common;

namespace SmartBoard.ViewModel
{
  public class ToolRemoveWindowViewModel : ToolWindowBase
  {
    #region CmdDeleteObject屬性

    private CommandBase _cmdDeleteObject;

    public CommandBase CmdDeleteObject
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdDeleteObject == null )
        {
          _cmdDeleteObject = new CommandBase( OnDeleteObject );
        }

        return _cmdDeleteObject;
      }
    }
    #endregion

    #region CmdDeleteScene屬性

    private CommandBase _cmdDeleteScene;

    public CommandBase CmdDeleteScene
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get { if ( _cmdDeleteScene == null ) { _cmdDeleteScene = new CommandBase( OnDeleteScene ); } return _cmdDeleteScene; }
    }
    #endregion

    #region CmdDeleteTab屬性

    private CommandBase _cmdDeleteTab;

    public CommandBase CmdDeleteTab
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get { if ( _cmdDeleteTab == null ) { _cmdDeleteTab = new CommandBase( OnDeleteTab ); } return _cmdDeleteTab; }
    }
    #endregion

    #region Function

    private void OnDeleteObject()
    {
      Model.Common.Engine.InkCanvas.RemoveSelectedObject();
    }

    private void OnDeleteScene()
    {
      // The scene passed is whatever the selected tab has selected at the moment of the call;
      // SceneRemove decides what happens to it.
      Model.Common.Engine.NowDocumentModel.SelectedTab.SceneRemove( Model.Common.Engine.NowDocumentModel.SelectedTab.SelectedScene );
    }

    private void OnDeleteTab()
    {
      // Passes the document's current selected tab to TabRemove on that same document.
      Model.Common.Engine.NowDocumentModel.TabRemove( Model.Common.Engine.NowDocumentModel.SelectedTab );
    }

    #endregion
  }
}
