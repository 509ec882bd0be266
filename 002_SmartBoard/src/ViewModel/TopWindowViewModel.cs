/*
 * Exposes the shared engine model to the top window's bindings. The new modifier hides the base
 * class's Engine member and always returns Model.Common.Engine.
 */
using System.Diagnostics.CodeAnalysis;
using SmartBoard.Model;
using static SmartBoard.Model.Common;

namespace SmartBoard.ViewModel
{
  public class TopWindowViewModel : ViewModelBase
  {
    #region Engine屬性

    public new EngineModel Engine
    {
      [SuppressMessage("Microsoft.Design", "CA1065: DoNotRaiseExceptionsInUnexpectedLocations")]
      get { return Model.Common.Engine; }
    }

    #endregion
  }
}
