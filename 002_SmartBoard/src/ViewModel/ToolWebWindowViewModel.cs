/*
 * Holds the address for the web tool window, keeping it non-null for bindings and adding a scheme
 * to bare input.
 */
namespace SmartBoard.ViewModel
{
  public class ToolWebWindowViewModel : ToolWindowBase
  {
    #region Url屬性

    private string _url = string.Empty;

    public string Url
    {
      get
      {
        // 避免為NULL發生Binding錯誤
        if ( _url == null )
        {
          _url = string.Empty;
        }

        return _url;
      }
      set
      {
        // 若輸入非完整URL網址則自動補齊
        if ( !value.Contains( "://" ) && value.ToLower() != "about:blank" )
        {
          value = "http://" + value;
        }

        // Notification fires only on a real change.
        if ( _url != value )
        {
          _url = value;
          OnPropertyChanged( "Url" );
        }
      }
    }

    #endregion
  }
}
