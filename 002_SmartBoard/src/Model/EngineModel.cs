/*
 * Holds the whiteboard's shared state and connects the ink canvas, the pen and eraser tool view
 * models, the progress indicator and the open DocumentModel. Pen and eraser choices are copied
 * into the canvas's drawing attributes and editing mode. Saving and loading go through file
 * dialogs, BinaryFormatter with a type-checking binder, PDFsharp, a JPEG encoder or
 * PowerPoint-to-PNG conversion, and pages are rendered on a hidden canvas. Exit swaps in a fresh
 * document and reapplies configuration, and RaiseOnShow clears the exit flag again.
 * PenWindowViewModel and EraseWindowViewModel must be assigned before InkCanvas, and
 * HiddenInkCanvas before any page is rendered or exported.
 */
using SmartBoard.External;
using SmartBoard.ViewModel;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SmartBoard.Model
  {
  public class EngineModel : ModelBase
    {
    #region Enum
    public enum ShotTypes { NowPage, AllPage, Range }
    #endregion

    #region Property
    public ToolPenWindowViewModel PenWindowViewModel { get; set; }
    public ToolEraseWindowViewModel EraseWindowViewModel { get; set; }
    public ToolTextWindowViewModel TextWindowViewModel { get; set; }
    public IndicatorWindowViewModel IndicatorWindowViewModel { get; set; }
    public TabAreaViewModel TabAreaViewModel { get; set; }

    private bool _isBackgroundStart = false;
    public bool IsBackgroundStart
      {
      get { return _isBackgroundStart; }
      set { _isBackgroundStart = value; }
      }

    /// <summary>
    /// Turning this on resets the board: new empty document, IsHalf off, layout and pending
    /// dispatcher work flushed, then a full UpdateConfig(true).
    /// </summary>
    private bool _isExit = false;
    public bool IsExit
      {
      get { return _isExit; }
      set
        {
        // Repeating the current value does nothing, so neither the reset nor IsHomepageRefresh
        // happens twice.
        if (_isExit == value) return;
        _isExit = value;

        if (value)
          {
          NewDocument();
          IsHalf = false;
          this.InkCanvas.UpdateLayout();
          // Two passes let work that the first pass queues run before the configuration is
          // reapplied.
          SmartBoard.Common.Utils.DoEvent();
          SmartBoard.Common.Utils.DoEvent();

          Common.Engine.UpdateConfig(true);
          }

        OnPropertyChanged("IsExit");
        SmartBoard.Common.Utils.DoEvent();
        this.InkCanvas.UpdateLayout();
        // Set after every real change of IsExit, in either direction.
        IsHomepageRefresh = true;
        }
      }

    public bool IsHomepageRefresh { get; set; }

    private bool _isLoaded = false;
    public bool IsLoaded
      {
      get { return _isLoaded; }
      set
        {
        _isLoaded = value;
        OnPropertyChanged("IsLoaded");
        }
      }


    private DocumentModel _nowDocumentModel = null;
    public DocumentModel NowDocumentModel
      {
      get { return _nowDocumentModel; }
      set
        {
        _nowDocumentModel = value;
        OnPropertyChanged("NowDocumentModel");
        }
      }

    private ExtendedInkCanvas.ExtendedInkCanvas _inkCanvas = null;
    public ExtendedInkCanvas.ExtendedInkCanvas InkCanvas
      {
      get { return _inkCanvas; }
      set
        {
        _inkCanvas = value;
        // Removing before adding keeps one PalmTouch subscription however often a canvas is
        // assigned.
        TouchControl.PalmTouch -= TouchControl_PalmTouch;
        TouchControl.PalmTouch += TouchControl_PalmTouch;
        // Reads SelectedPen and EraseWindowViewModel, so both tool view models must already be
        // set.
        UpdatePen(SelectedPen);
        UpdateEraser();

        // Runs after UpdateEraser, which may have switched to Erase, so a newly assigned canvas
        // always starts in Ink mode.
        SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
        }
      }

    private ExtendedInkCanvas.ExtendedInkCanvas _hiddenInkCanvas = null;
    public ExtendedInkCanvas.ExtendedInkCanvas HiddenInkCanvas
      {
      get { return _hiddenInkCanvas; }
      set { _hiddenInkCanvas = value; }
      }

    private void TouchControl_PalmTouch(object sender, TouchControl.PalmTouchEventArgs e)
      {
      // Palm touches are forwarded only outside PTMate mode and while the top window is active;
      // otherwise they are dropped.
      if (IsPTMateMode == false && SmartBoard.Common.Utils.TopWindow.IsActive)
        this.InkCanvas.SendPalmErase(e.Flag, e.X, e.Y, e.Width, e.Height);
      }

    private TouchControl _touchControl = new TouchControl();
    public TouchControl TouchControl
      {
      get { return _touchControl; }
      }

    public ScrollViewer ScrollViewer { get; set; }

    private PenModel _selectedPen = null;
    public PenModel SelectedPen
      {
      get
        {
        // Lazily takes the tool window's default pen on first read.
        if (_selectedPen == null)
          _selectedPen = PenWindowViewModel.GetDefaultPen();

        return _selectedPen;
        }
      set
        {
        _selectedPen = value;
        OnPropertyChanged("SelectedPen");

        // Choosing pen 1 applies it to the canvas, leaves erase mode and marks pen 1 as active;
        // SelectedPen2 does the same for pen 2.
        UpdatePen(SelectedPen);
        SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
        SelectedPenNumber = 1;
        }
      }

    private PenModel _selectedPen2 = null;
    public PenModel SelectedPen2
      {
      get
        {
        if (_selectedPen2 == null)
          _selectedPen2 = PenWindowViewModel.GetDefaultPen2();

        return _selectedPen2;
        }
      set
        {
        _selectedPen2 = value;
        OnPropertyChanged("SelectedPen2");

        UpdatePen(SelectedPen2);
        SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
        SelectedPenNumber = 2;
        }
      }

    private ExtendedInkCanvas.ExtendedInkCanvas.EditingMode _selectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
    public ExtendedInkCanvas.ExtendedInkCanvas.EditingMode SelectedEditingMode
      {
      get { return _selectedEditingMode; }
      set
        {
        _selectedEditingMode = value;
        OnPropertyChanged("SelectedEditingMode");
        }
      }

    private int _selectedPenNumber = 1;
    public int SelectedPenNumber
      {
      get { return _selectedPenNumber; }
      set
        {
        // Passing through 0 with its own notification makes listeners see a change even when the
        // same number is assigned again.
        _selectedPenNumber = 0;
        OnPropertyChanged("SelectedPenNumber");

        _selectedPenNumber = value;
        OnPropertyChanged("SelectedPenNumber");
        }
      }

    private bool _isHalf = false;
    public bool IsHalf
      {
      get { return _isHalf; }
      set
        {
        _isHalf = value;
        OnPropertyChanged("IsHalf");
        }
      }

    private double _uiOpacity = 1.0;
    public double UIOpacity
      {
      get { return _uiOpacity; }
      set
        {
        _uiOpacity = value;
        OnPropertyChanged("UIOpacity");
        }
      }

    private double _initWidth = 0;
    public double InitWidth
      {
      get { return _initWidth; }
      set
        {
        _initWidth = value;
        OnPropertyChanged("InitWidth");
        }
      }

    private double _initHeight = 0;
    public double InitHeight
      {
      get { return _initHeight; }
      set
        {
        _initHeight = value;
        OnPropertyChanged("InitHeight");
        }
      }

    private bool _isHideToolbar = true;
    public bool IsHideToolbar
      {
      get { return _isHideToolbar; }
      set
        {
        _isHideToolbar = value;
        OnPropertyChanged("IsHideToolbar");
        }
      }

    private bool _isRightToolbar = false;
    public bool IsRightToolbar
      {
      get { return _isRightToolbar; }
      set
        {
        _isRightToolbar = value;
        OnPropertyChanged("IsRightToolbar");

        // Choosing a side also shows the toolbar.
        IsHideToolbar = false;
        }
      }

    private bool _isSwitchEnable = true;
    public bool IsSwitchEnable
      {
      get { return _isSwitchEnable; }
      set
        {
        _isSwitchEnable = value;
        OnPropertyChanged("IsSwitchEnable");
        }
      }

    private bool _isPTMateMode = false;
    public bool IsPTMateMode
      {
      get { return _isPTMateMode; }
      set
        {
        // Every assignment of false clears PTEngine, even when the mode was already off.
        if (value == false)
          Common.PTEngine.Clear();

        _isPTMateMode = value;
        OnPropertyChanged("IsPTMateMode");
        }
      }

    public bool IsModal { get; set; }
    #endregion

    #region Constructor
    public EngineModel()
      {
      NowDocumentModel = new DocumentModel();
      // RefreshToolbarPosition sets IsRightToolbar, which also clears IsHideToolbar, so a new
      // engine starts with the toolbar shown.
      RefreshToolbarPosition();
      }
    #endregion

    #region Method
    private void RefreshToolbarPosition()
      {
      // 0 puts the toolbar on the non-right side; any other value puts it on the right.
      if (Common.Config.ToolbarPosition == 0)
        IsRightToolbar = false;
      else
        IsRightToolbar = true;
      }

    public void NewDocument()
      {
      // The old document is disposed first; listeners get a null notification before the new
      // document's.
      NowDocumentModel.Dispose();
      NowDocumentModel = null;
      NowDocumentModel = new DocumentModel();
      }

    public bool SaveDocument(object window)
      {
      Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
      dlg.InitialDirectory = Common.Config.SaveDirectory;
      dlg.Filter = "SmartBoard File (*.hsm)|*.hsm|PDF File (*.pdf)|*.pdf|JPEG Image File (*.jpg)|*.jpg";
      // With FileSeq 7 the suggested name is "MeetingMate 7".
      dlg.FileName = String.Format("MeetingMate {0}", Common.Config.FileSeq);

      if (dlg.ShowDialog((Window)window).Value)
        {
        bool result = SaveDocument(dlg.FileName);

        // The sequence advances whenever the dialog is confirmed, even if the save then fails.
        Common.Config.FileSeq++;

        return result;
        }
      else
        return false;
      }

    /// <summary>
    /// Range pages are 1-based and inclusive; endPage is clamped to the selected tab's page count.
    /// Example: startPage 2, endPage 10 with 5 pages renders indices 1 to 4, giving 4 shots.
    /// </summary>
    public List<BitmapSource> GetPageShots(ShotTypes shotType, int startPage = 1, int endPage = 1)
      {
      List<BitmapSource> Shots = new List<BitmapSource>();

      if (shotType == ShotTypes.NowPage)
        {
        Shots.Add(RenderPage(NowDocumentModel.SelectedTab.SelectedScene.DataModel));
        }
      else if (shotType == ShotTypes.AllPage)
        {
        foreach (var scene in NowDocumentModel.SelectedTab.Scenes)
          {
          Shots.Add(RenderPage(scene.DataModel));
          }
        }
      else
        {
        if (endPage > NowDocumentModel.SelectedTab.Scenes.Count)
          endPage = NowDocumentModel.SelectedTab.Scenes.Count;

        for (int i = startPage - 1; i < endPage; i++)
          {
          Shots.Add(RenderPage(NowDocumentModel.SelectedTab.Scenes[i].DataModel));
          }
        }

      return Shots;
      }

    /// <summary>
    /// Renders a page on the hidden canvas. Laying the page out there points its objects at the
    /// hidden canvas, so they get back the canvas and control they had, and the hidden canvas lets
    /// the page go.
    /// </summary>
    private BitmapSource RenderPage(ExtendedInkCanvas.Model.DataModel dataModel)
      {
      // The owners are captured before the hidden canvas takes the page, because rendering
      // repoints them.
      var owners = dataModel.ObjectModels.Select(model => new { Model = model, model.InkCanvas, model.Control }).ToList();

      HiddenInkCanvas.NowDataModel = dataModel;
      BitmapSource render = HiddenInkCanvas.CreateRender();
      // ClearValue removes the canvas's local value for the property instead of assigning a new
      // one.
      HiddenInkCanvas.ClearValue(ExtendedInkCanvas.ExtendedInkCanvas.NowDataModelProperty);

      foreach (var owner in owners)
        {
        owner.Model.InkCanvas = owner.InkCanvas;
        owner.Model.Control = owner.Control;
        }

      return render;
      }

    public bool CreatePDF(string filePath, ShotTypes type, int startPage = 1, int endPage = 1)
      {
      using (PdfDocument document = new PdfDocument())
        {
        List<BitmapSource> imgs = GetPageShots(type, startPage, endPage);

        // The indicator counts one step per page drawn into the PDF.
        IndicatorWindowViewModel.ProgressTotal = imgs.Count;
        IndicatorWindowViewModel.ProgressNow = 0;
        IndicatorWindowViewModel.IsVisible = true;

        foreach (BitmapSource bmp in imgs)
          {
          PdfPage page = document.AddPage();

          page.Size = PdfSharp.PageSize.A4;
          // Width comes from the canvas height and height from the canvas width, both converted to
          // centimetres and halved; orientation then follows whether the canvas is wider than
          // tall.
          page.Width = XUnit.FromCentimeter(SmartBoard.Common.Utils.PxToCm(InkCanvas.ActualHeight));
          page.Height = XUnit.FromCentimeter(SmartBoard.Common.Utils.PxToCm(InkCanvas.ActualWidth));
          page.Width = (double)page.Width / 2;
          page.Height = (double)page.Height / 2;

          if (InkCanvas.ActualWidth > InkCanvas.ActualHeight)
            page.Orientation = PdfSharp.PageOrientation.Landscape;
          else
            page.Orientation = PdfSharp.PageOrientation.Portrait;

          using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
            double pageXSize = gfx.PageSize.Width;
            double pageYSize = gfx.PageSize.Height;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;

            using (XImage image = XImage.FromStream(stream))
              {
              double pixelWidth = image.PixelWidth;
              double pixelHeight = image.PixelHeight;

              // An image larger than the page in either direction is scaled on its longer side,
              // keeping its aspect. Example: a 2000 × 1000 image on an 842-wide page becomes 842 ×
              // 421.
              if (image.PixelWidth > pageXSize || image.PixelHeight > pageYSize)
                {
                if (image.PixelWidth > image.PixelHeight)
                  {
                  pixelHeight = image.PixelHeight * (pageXSize / image.PixelWidth);
                  pixelWidth = pageXSize;
                  }
                else
                  {
                  pixelWidth = image.PixelWidth * (pageYSize / image.PixelHeight);
                  pixelHeight = pageYSize;
                  }
                }

              // Drawn at the top-left corner; a smaller image is not enlarged.
              gfx.DrawImage(image, 0, 0, pixelWidth, pixelHeight);

              IndicatorWindowViewModel.ProgressNow += 1;
              }
            }
          }

        // Saved before the using block disposes the document; the indicator is hidden only after
        // that.
        document.Save(filePath);
        }

      IndicatorWindowViewModel.IsVisible = false;
      return true;
      }

    /// <summary>
    /// The extension picks the format: JPEG and PDF export only the selected tab's pages, while any
    /// other extension serializes the whole document with every tab. Errors are shown in a message
    /// box and return false.
    /// </summary>
    public bool SaveDocument(string filePath)
      {
      try
        {
        if (SmartBoard.Common.Utils.GetExtType(filePath) == SmartBoard.Common.Utils.FileTypes.JPEG)
          {
          this.IndicatorWindowViewModel.ProgressTotal = this.NowDocumentModel.SelectedTab.Scenes.Count;
          this.IndicatorWindowViewModel.ProgressNow = 0;
          this.IndicatorWindowViewModel.IsVisible = true;

          // Example: C:\out\Board.jpg makes the folder C:\out\Board holding Board-1.jpg,
          // Board-2.jpg and so on, one per page.
          var dir = System.IO.Path.GetDirectoryName(filePath);
          var filename = System.IO.Path.GetFileNameWithoutExtension(filePath);
          var folder = System.IO.Path.Combine(dir, filename);

          System.IO.Directory.CreateDirectory(folder);

          int seq = 1;
          foreach (SceneModel model in this.NowDocumentModel.SelectedTab.Scenes)
            {
            var render = this.RenderPage(model.DataModel);

            var encoder = new JpegBitmapEncoder();

            var frame = BitmapFrame.Create(render);

            encoder.Frames.Add(frame);
            // JPEG quality is on a 1–100 scale.
            encoder.QualityLevel = 90;

            var slideFilename = String.Format("{0}-{1}.jpg", filename, seq);
            var slideFilePath = System.IO.Path.Combine(folder, slideFilename);

            using (var stream = System.IO.File.Open(slideFilePath, System.IO.FileMode.Create))
              encoder.Save(stream);

            this.IndicatorWindowViewModel.ProgressNow += 1;

            seq++;
            }

          this.IndicatorWindowViewModel.IsVisible = false;
          }
        else if (SmartBoard.Common.Utils.GetExtType(filePath) == SmartBoard.Common.Utils.FileTypes.PDF)
          this.CreatePDF(filePath, ShotTypes.AllPage, 1, 1);
        else
          {
          // CreatePDF's return value is not checked; only an exception makes this method return
          // false.
          BinaryFormatter formatter = new BinaryFormatter();

          using (Stream stream = File.Open(filePath, FileMode.Create))
            formatter.Serialize(stream, NowDocumentModel);
          }
        }
      catch (Exception ex)
        {
        // Hides the indicator that a JPEG or PDF export may have left showing.
        IndicatorWindowViewModel.IsVisible = false;
        SmartBoard.Common.Utils.MessageBox(ex.ToString(), MessageBoxButton.OK);

        return false;
        }

      return true;
      }

    public void LoadDocument(object window)
      {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "All supported files (*.hsm, *.ppt, *.pptx)|*.hsm;*.ppt;*.pptx|SmartBoard File (*.hsm)|*.hsm|PowerPoint File (*.ppt, *.pptx)|*.ppt;*.pptx";
      dlg.InitialDirectory = Common.Config.OpenDirectory;

      if (dlg.ShowDialog((Window)window).Value)
        LoadDocument(dlg.FileName);
      }

    /// <summary>
    /// As an async void method, it returns to its caller at the first await, and the caller cannot
    /// await it; every exception is caught here and shown in a message box.
    /// </summary>
    public async void LoadDocument(string filePath)
      {
      try
        {
        if (SmartBoard.Common.Utils.GetExtType(filePath) == SmartBoard.Common.Utils.FileTypes.PowerPoint)
          {
          // PowerPoint pages go into a new tab, so the import stops before converting when no tab
          // can be added.
          if (NowDocumentModel.CanTabAdd == false)
            {
            IndicatorWindowViewModel.IsVisible = false;
            SmartBoard.Common.Utils.MessageBox(Common.Lang.StringData["AlertMaxTab"], MessageBoxButton.OK);
            return;
            }

          // The converter reports each step as a (current, total) pair, and the indicator is shown
          // on the first report.
          Action<int, int> action = (now, count) =>
          {
            IndicatorWindowViewModel.IsVisible = true;
            Common.Engine.IndicatorWindowViewModel.UpdateProgress(now, count);
          };

          // The slides are written as PNG files under the temp path and returned as a list of
          // paths.
          List<string> imgs = await External.ExternalControl.PPTToPng(filePath, SmartBoard.Common.Utils.GetTempPath(), action);

          NowDocumentModel.TabAdd("- PPT", true);
          NowDocumentModel.SelectedTab = NowDocumentModel.Tabs.LastOrDefault();


          foreach (string imagePath in imgs)
            {
            // Each image becomes the background of the current last page, which is thumbnailed
            // before SceneAdd adds the next page.
            NowDocumentModel.SelectedTab.SelectedScene = NowDocumentModel.SelectedTab.Scenes.LastOrDefault();
            InkCanvas.SetBackground2(imagePath);
            InkCanvas.CreateThumbRender(true, true);
            NowDocumentModel.SelectedTab.SceneAdd(true);
            }

          // The page added after the final image has no background; selection moves to the first
          // page and that trailing page is removed.
          NowDocumentModel.SelectedTab.SelectedScene = NowDocumentModel.SelectedTab.Scenes.FirstOrDefault();
          NowDocumentModel.SelectedTab.SceneRemove(NowDocumentModel.SelectedTab.Scenes.LastOrDefault());
          // The second collect-and-finalize pass picks up objects released by finalizers that ran
          // in the first pass.
          GC.Collect();
          GC.WaitForPendingFinalizers();
          GC.Collect();
          GC.WaitForPendingFinalizers();
          }
        else
          {
          // A total of 0 shows the indicator without a count during the load.
          IndicatorWindowViewModel.ProgressNow = 0;
          IndicatorWindowViewModel.ProgressTotal = 0;
          IndicatorWindowViewModel.IsVisible = true;

          BinaryFormatter formatter = new BinaryFormatter();
          formatter.Binder = new DocumentBinder();

          // The open document is given up only once the file has been read whole.
          using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
            DocumentModel document = (DocumentModel)formatter.Deserialize(stream);
            // DeserializeComplete runs on the new document before it replaces the open one.
            document.DeserializeComplete();
            NowDocumentModel.Dispose();
            NowDocumentModel = document;
            }
          }

        IndicatorWindowViewModel.IsVisible = false;
        }
      catch (Exception ex)
        {
        // A rejected type from DocumentBinder, an unreadable file or a failed conversion all end
        // here, and the open document stays unless the swap was already made.
        IndicatorWindowViewModel.IsVisible = false;
        SmartBoard.Common.Utils.MessageBox(ex.ToString(), MessageBoxButton.OK);
        }
      }

    /// <summary>
    /// A document file may name only the types a saved document holds: the document, its tabs,
    /// pages and objects, and the collections that carry them. Any other type stops the load.
    /// </summary>
    private sealed class DocumentBinder : System.Runtime.Serialization.SerializationBinder
      {
      public override Type BindToType(string assemblyName, string typeName)
        {
        // Type.GetType returns null for a name it cannot resolve; both that and a type outside the
        // allowed set throw, which aborts Deserialize.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsDocumentType(type))
          throw new System.Runtime.Serialization.SerializationException(typeName);
        return type;
        }

      private static bool IsDocumentType(Type type)
        {
        // An array is judged by its element type, so SceneModel[] passes.
        if (type.IsArray)
          return IsDocumentType(type.GetElementType());
        if (type.IsGenericType)
          {
          Type definition = type.GetGenericTypeDefinition();
          // Only List<>, ObservableCollection<> and types nested in ObservableCollection<> are
          // accepted, and each type argument is checked the same way: List<TabModel> passes,
          // Dictionary<,> fails.
          return (definition == typeof(List<>) || definition == typeof(System.Collections.ObjectModel.ObservableCollection<>) || definition.DeclaringType == typeof(System.Collections.ObjectModel.ObservableCollection<>))
            && type.GetGenericArguments().All(IsDocumentType);
          }
        return type == typeof(DocumentModel) || type == typeof(TabModel) || type == typeof(SceneModel) || type == typeof(ExtendedInkCanvas.Model.DataModel)
          || type == typeof(ExtendedInkCanvas.Model.CustomObjectModel) || type == typeof(ExtendedInkCanvas.Model.CustomObjectTypes);
        }
      }

    public void UpdatePen(PenModel penModel)
      {
      // The ellipse tip is reset first so a brush's rectangle tip does not carry over to the next
      // pen.
      InkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;

      if (penModel.IsBrush)
        {
        InkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Rectangle;

        // A brush uses a rectangular tip skewed -45 degrees on the X axis, giving a slanted nib.
        Matrix m = Matrix.Identity;
        m.Skew(-45, 0);
        InkCanvas.DefaultDrawingAttributes.StylusTipTransform = m;
        }
      else
        {
        // Non-brush pens clear any skew left by an earlier brush.
        InkCanvas.DefaultDrawingAttributes.StylusTipTransform = Matrix.Identity;
        }

      InkCanvas.DefaultDrawingAttributes.IsHighlighter = penModel.IsHighlighter;
      InkCanvas.DefaultDrawingAttributes.Width = penModel.ThickWidth;
      InkCanvas.DefaultDrawingAttributes.Height = penModel.ThickHeight;
      InkCanvas.DefaultDrawingAttributes.Color = penModel.SelectedColor.Color;
      // Lets strokes already in progress pick up the new attributes; InkCanvas must be set, as
      // nothing here checks for null.
      InkCanvas.UpdateRendererAttributes();
      }

    public void UpdateEraser()
      {
      // CircleSmall, CircleMiddle and CircleLarge match no branch and keep the enum's default
      // value.
      ExtendedInkCanvas.ExtendedInkCanvas.EraserMode eraserMode = default(ExtendedInkCanvas.ExtendedInkCanvas.EraserMode);

      // Clear wipes the canvas's objects and returns without changing the editing mode.
      if (EraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Clear)
        {
        if (InkCanvas != null)
          InkCanvas.ClearObject();

        return;
        }
      else if (EraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Stroke)
        eraserMode = ExtendedInkCanvas.ExtendedInkCanvas.EraserMode.Stroke;
      else if (EraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Area)
        eraserMode = ExtendedInkCanvas.ExtendedInkCanvas.EraserMode.Area;

      // The canvas may not be assigned yet, but the mode below still switches to Erase.
      if (InkCanvas != null)
        InkCanvas.SetEraser(eraserMode, EraseWindowViewModel.SelectedEraser.EraserSize);


      SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase;
      }

    public void Exit()
      {
      IsExit = true;

      // Runs after the exit reset, passing the current process handle to EmptyWorkingSet.
      INFRA.WINAPI.EmptyWorkingSet(Process.GetCurrentProcess().Handle);
      }

    public void ForceExit()
      {
      // Stops the application's dispatcher, ending the UI message loop without the IsExit reset.
      System.Windows.Application.Current.Dispatcher.InvokeShutdown();
      }

    internal void RaiseOnShow()
      {
      // Takes effect only if IsExit was true; then it notifies and sets IsHomepageRefresh without
      // resetting the document.
      IsExit = false;
      }

    public void UpdateConfig(bool init = false)
      {
      if (init)
        {
        // Only a true setting is copied, so a false setting leaves the canvas's current touch
        // mode.
        if (Common.Config.UseOldTouchMode)
          this.InkCanvas.UseOldTouchMode = Common.Config.UseOldTouchMode;

        this.InkCanvas.UsePressure = Common.Config.UsePressure;
        Common.PTEngine.InkCanvas.UsePressure = Common.Config.UsePressure;

        Common.Config.MonitorInit();
        EraseWindowViewModel.SelectedEraser = Common.Config.Eraser;
        // Pen 2 is assigned before pen 1, so the canvas ends with pen 1's attributes and
        // SelectedPenNumber ends at 1.
        SelectedPen2 = PenWindowViewModel.GetDefaultPen2();
        SelectedPen = PenWindowViewModel.GetDefaultPen();

        RefreshToolbarPosition();
        Common.Config.VersionCheck(true);
        }

      //InkCanvas Config
      this._inkCanvas.DefaultFontFamily = Common.Config.Font;
      // Applied on every call, with or without init; the cursor is cleared and the settings are
      // copied to both canvases.
      this._inkCanvas.DefaultFontSize = Common.Config.FontSize;
      this._inkCanvas.Cursor = null;
      this._inkCanvas.UseCursor = Common.Config.UseMouseCursor;
      this._inkCanvas.UsePalmErase = Common.Config.UseHandEraser;
      Common.PTEngine.InkCanvas.UsePalmErase = Common.Config.UseHandEraser;
      if (Common.Config.MonitorOff)
        {
        var offtime = 5;

        // The index chooses a timeout value: 0 to 6 give 5, 10, 20, 30, 40, 50 and 60, and 7 to 9
        // give 120, 180 and 240. Any other index keeps 5.
        if (Common.Config.MonitorOffTimeIndex == 0) offtime = 5;
        else if (Common.Config.MonitorOffTimeIndex == 1) offtime = 10;
        else if (Common.Config.MonitorOffTimeIndex == 2) offtime = 20;
        else if (Common.Config.MonitorOffTimeIndex == 3) offtime = 30;
        else if (Common.Config.MonitorOffTimeIndex == 4) offtime = 40;
        else if (Common.Config.MonitorOffTimeIndex == 5) offtime = 50;
        else if (Common.Config.MonitorOffTimeIndex == 6) offtime = 60;
        else if (Common.Config.MonitorOffTimeIndex == 7) offtime = 120;
        else if (Common.Config.MonitorOffTimeIndex == 8) offtime = 180;
        else if (Common.Config.MonitorOffTimeIndex == 9) offtime = 240;

        // With MonitorOff disabled, 0 is passed instead.
        ExternalControl.Instance.SetDisplayTimeout(offtime);
        }
      else
        ExternalControl.Instance.SetDisplayTimeout(0);
      }
    #endregion
    }
  }
