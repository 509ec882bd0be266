using System.Windows;
using System.Windows.Input;
using static SmartBoard.Model.Common;

namespace SmartBoard.External
{
    /// <summary>
    /// Legacy touch mode: the window's touch input is relayed to the board's canvas, which then
    /// leaves its own mouse handling aside (ExtendedInkCanvas.UseOldTouchMode).
    /// </summary>
    public class OldTouchControl
    {
        public OldTouchControl(Window window)
        {
            window.TouchDown += Window_TouchDown;
            window.TouchMove += Window_TouchMove;
            window.TouchUp += Window_TouchUp;
        }

        private void Window_TouchDown(object sender, TouchEventArgs e)
        {
            Point p = e.GetTouchPoint(Engine.InkCanvas).Position;
            Engine.InkCanvas.RelayTouchDown(e.TouchDevice.Id, p.X, p.Y);
        }

        private void Window_TouchMove(object sender, TouchEventArgs e)
        {
            Point p = e.GetTouchPoint(Engine.InkCanvas).Position;
            Engine.InkCanvas.RelayTouchMove(e.TouchDevice.Id, p.X, p.Y);
        }

        private void Window_TouchUp(object sender, TouchEventArgs e)
        {
            Engine.InkCanvas.RelayTouchUp(e.TouchDevice.Id);
        }
    }
}
