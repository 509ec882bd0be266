/*
 * Pairs an eraser kind with a size; UpdateEraser reads both, and the Clear kind wipes the canvas
 * instead.
 */
namespace SmartBoard.Model
  {
  public class EraserModel : ModelBase
    {
    public double EraserSize { get; set; }
    public EraserTypes EraserType { get; set; }

    public enum EraserTypes { CircleSmall, CircleMiddle, CircleLarge, Area, Stroke, Clear }

    public EraserModel(EraserTypes eraserType, double eraserSize)
      {
      this.EraserType = eraserType;
      this.EraserSize = eraserSize;
      }
    }
  }
