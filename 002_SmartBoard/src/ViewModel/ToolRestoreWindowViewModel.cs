/*
 * Backs the restore tool window: the UI binds SelectedScene, and the restore command hands it to
 * the selected tab's SceneRestore, then selects the scene that call returns.
 */
using System.Diagnostics.CodeAnalysis;
using SmartBoard.Model;
using static SmartBoard.Model.Common;

namespace SmartBoard.ViewModel
{
  public class ToolRestoreWindowViewModel : ToolWindowBase
  {
    #region SelectedScene屬性

    private SceneModel _selectedScene;

    public SceneModel SelectedScene
    {
      get
      {
        return _selectedScene;
      }
      set
      {
        _selectedScene = value;

        OnPropertyChanged( "SelectedScene" );
      }
    }

    #endregion

    #region CmdRestore屬性

    private CommandBase _cmdRestore;

    public CommandBase CmdRestore
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdRestore == null )
        {
          _cmdRestore = new CommandBase( OnRestore );
        }

        return _cmdRestore;
      }
    }

    #endregion

    #region Function

    private void OnRestore()
    {
      // With nothing selected the command does nothing. A null result from SceneRestore leaves the
      // tab's current selection as it was.
      if ( SelectedScene != null )
      {
        SceneModel restoredScene = Engine.NowDocumentModel.SelectedTab.SceneRestore( SelectedScene );

        if ( restoredScene != null )
        {
          Engine.NowDocumentModel.SelectedTab.SelectedScene = restoredScene;
        }
      }
    }

    #endregion
  }
}
