/*
 * Adds no members of its own; it gets IsVisible, IsRight, Engine and Config from ToolWindowBase.
 */
using SmartBoard.Model;

namespace SmartBoard.ViewModel
{
    public class HiddenCanvasWindowViewModel : ToolWindowBase
    {
    }
}
