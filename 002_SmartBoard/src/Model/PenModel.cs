using System.Windows.Media;

namespace SmartBoard.Model
  {
  /// <summary>
  /// Holds one pen's settings: color, stroke width and height, highlighter and brush flags, a step
  /// number and a custom flag. Each setter raises a change notification, and EngineModel.UpdatePen
  /// copies these values into the ink canvas's drawing attributes whenever a pen is chosen.
  /// </summary>
  public class PenModel : ModelBase
    {
    /// <summary>
    /// Replaced by the constructor; only this default brush is left unfrozen.
    /// </summary>
    private SolidColorBrush _selectedColor = new SolidColorBrush(Colors.White);
    public SolidColorBrush SelectedColor
      {
      get { return _selectedColor; }
      set
        {
        _selectedColor = value;
        OnPropertyChanged("SelectedColor");
        }
      }

    private double _thickWidth = 2;
    public double ThickWidth
      {
      get { return _thickWidth; }
      set
        {
        _thickWidth = value;
        OnPropertyChanged("ThickWidth");
        }
      }

    private int _step = 1;
    public int Step
      {
      get { return _step; }
      set
        {
        _step = value;
        OnPropertyChanged("Step");
        }
      }

    private double _thickHeight = 2;
    public double ThickHeight
      {
      get { return _thickHeight; }
      set
        {
        _thickHeight = value;
        OnPropertyChanged("ThickHeight");
        }
      }

    private bool _isHighlighter = false;
    public bool IsHighlighter
      {
      get { return _isHighlighter; }
      set
        {
        _isHighlighter = value;
        OnPropertyChanged("IsHighlighter");
        }
      }

    private bool _isBrush = false;
    public bool IsBrush
      {
      get { return _isBrush; }
      set
        {
        _isBrush = value;
        OnPropertyChanged("IsBrush");
        }
      }

    private bool _isCustom = false;
    public bool IsCustom
      {
      get { return _isCustom; }
      set
        {
        _isCustom = value;
        OnPropertyChanged("IsCustom");
        }
      }

    public PenModel(int step, Color color, double thickWidth, double thickHeight, bool isHighlighter, bool isBrush, bool isCustom = false)
      {
      this.Step = step;
      this.SelectedColor = new SolidColorBrush(color);
      // Freezing makes the constructor's brush read-only, so a later color change must assign a
      // new brush through SelectedColor rather than edit this one.
      this.SelectedColor.Freeze();
      this.ThickWidth = thickWidth;
      this.ThickHeight = thickHeight;
      this.IsHighlighter = isHighlighter;
      this.IsBrush = isBrush;
      this.IsCustom = isCustom;
      }
    }
  }
