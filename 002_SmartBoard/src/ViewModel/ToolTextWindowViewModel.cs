/*
 * Backs the text tool window. It holds the text object being edited, the font sizes offered and a
 * color command that writes a color string onto that object. On construction the instance
 * registers itself on the shared engine, so the engine holds the most recently created one.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ExtendedInkCanvas.Model;
using SmartBoard.Model;
using static SmartBoard.Model.Common;

namespace SmartBoard.ViewModel
{
  public class ToolTextWindowViewModel : ToolWindowBase
  {
    #region SelectedModel屬性

    private CustomObjectModel _selectedModel;

    public CustomObjectModel SelectedModel
    {
      get
      {
        return _selectedModel;
      }
      set
      {
        _selectedModel = value;

        OnPropertyChanged( "SelectedModel" );
      }
    }

    #endregion

    #region FontSizeList屬性

    private ObservableCollection<double> _fontSizeList;

    public ObservableCollection<double> FontSizeList
    {
      get
      {
        // The list is built once on first read: 23 sizes from 8 to 96, and later reads return the
        // same collection.
        if ( _fontSizeList == null )
        {
          // 由小排至大
          _fontSizeList = new ObservableCollection<double>( new double[]
                                                            {
                                                              8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32,
                                                              36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96
                                                            } );
        }

        return _fontSizeList;
      }
    }
    #endregion

    #region cmdColor
    private CommandBase _cmdColor;

    public CommandBase CmdColor
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdColor == null )
        {
          _cmdColor = new CommandBase( OnColor );
        }

        return _cmdColor;
      }
    }

    /// <summary>
    /// Default custom color as an ARGB hex string. OnColor copies whatever string is stored here at
    /// the moment of the click.
    /// </summary>
    private string _customColor = "#FF1484FA";

    public string CustomColor
    {
      get
      {
        return _customColor;
      }
      set
      {
        _customColor = value;

        OnPropertyChanged( "CustomColor" );
      }
    }

    #endregion

    #region Function

    public ToolTextWindowViewModel()
    {
      Model.Common.Engine.TextWindowViewModel = this;
    }

    private void OnColor( object param )
    {
      // The parameter is either the keyword "Custom", which applies CustomColor, or a color string
      // applied as is. For example, a parameter of "#FF000000" becomes FontColor unchanged.
      string colorType = (string)param;

      if ( colorType == "Custom" )
      {
        SelectedModel.FontColor = CustomColor;
      }
      else
      {
        SelectedModel.FontColor = (string)param;
      }
    }

    #endregion
  }
}
