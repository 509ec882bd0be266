/*
 * Backs the print-and-email tool window. It holds the page choice (current page, all pages or a
 * StartPage–EndPage range), the copy count and the mail fields that the UI binds to. Printing asks
 * the engine for page bitmaps, places each one on a landscape fixed page with an optional date,
 * page number and caption, and writes the whole document to the configured print queue. Sending
 * first has the engine write a PDF to a uniquely named temp file, then builds and sends a mail
 * with it attached on a background task, with the engine's indicator window shown. Range values
 * are clamped to the selected tab's scene count only when they are set; stored values are not
 * re-checked, and Refresh resets them to the full range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Printing;
using System.Threading.Tasks;
using System.Web.Mail;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using SmartBoard.Common;
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using SmartBoard.UI.Component;
using DateTime = System.DateTime;

namespace SmartBoard.ViewModel
{
  public class ToolPrintEmailWindowViewModel : ToolWindowBase
  {
    #region cmdPrint由來

    private CommandBase _cmdPrint;

    public CommandBase CmdPrint
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        // Lazy creation: the command is built on the first read and the same instance is returned
        // after that. The other command properties in this class follow the same pattern.
        if ( _cmdPrint == null )
        {
          _cmdPrint = new CommandBase( OnPrint );
        }

        return _cmdPrint;
      }
    }

    #endregion

    #region cmdSend由來

    private CommandBase _cmdSend;

    public CommandBase CmdSend
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdSend == null )
        {
          _cmdSend = new CommandBase( OnSend );
        }

        return _cmdSend;
      }
    }

    #endregion

    #region IsPrintNowPage屬性

    /// <summary>
    /// Selected by default. The three page-choice flags don't reset each other. Where several are
    /// true, both printing and sending check IsPrintNowPage first, then IsPrintAllPage, and
    /// otherwise use the StartPage–EndPage range.
    /// </summary>
    private bool _isPrintNowPage = true;

    public bool IsPrintNowPage
    {
      get
      {
        return _isPrintNowPage;
      }
      set
      {
        _isPrintNowPage = value;

        OnPropertyChanged( "IsPrintNowPage" );
      }
    }

    #endregion

    #region IsPrintAllPage屬性

    private bool _isPrintAllPage;

    public bool IsPrintAllPage
    {
      get
      {
        return _isPrintAllPage;
      }
      set
      {
        _isPrintAllPage = value;

        OnPropertyChanged( "IsPrintAllPage" );
      }
    }

    #endregion

    #region IsPrintSelectPage屬性

    private bool _isPrintSelectPage;

    public bool IsPrintSelectPage
    {
      get
      {
        return _isPrintSelectPage;
      }
      set
      {
        _isPrintSelectPage = value;

        OnPropertyChanged( "IsPrintSelectPage" );
      }
    }

    #endregion

    #region StartPage屬性

    private int _startPage = 1;

    public int StartPage
    {
      get
      {
        return _startPage;
      }
      set
      {
        if ( value < 1 )
        {
          value = 1;
        }

        // The upper bound is the selected tab's scene count, read again on each set. With zero
        // scenes, a value that the line above raised to 1 is lowered to 0 here.
        if ( value > Engine.NowDocumentModel.SelectedTab.Scenes.Count )
        {
          value = Engine.NowDocumentModel.SelectedTab.Scenes.Count;
        }

        // A start past the end is dropped with no change notification, so the stored value stays
        // as it was. For example, with 5 scenes and EndPage 3, setting 4 leaves StartPage
        // unchanged.
        if ( value > EndPage )
        {
          return;
        }

        _startPage = value;
        OnPropertyChanged( "StartPage" );
      }
    }

    #endregion

    #region EndPage屬性

    private int _endPage = 1;

    public int EndPage
    {
      get
      {
        return _endPage;
      }
      set
      {
        if ( value < 1 )
        {
          value = 1;
        }

        if ( value > Engine.NowDocumentModel.SelectedTab.Scenes.Count )
        {
          value = Engine.NowDocumentModel.SelectedTab.Scenes.Count;
        }

        // Mirrors StartPage's check: an end before the start is ignored silently. For example,
        // with StartPage 3, a request for 2 keeps the old EndPage.
        if ( value < StartPage )
        {
          return;
        }

        _endPage = value;
        OnPropertyChanged( "EndPage" );
      }
    }

    #endregion

    #region PrintCount屬性

    private int _printCount = 1;

    public int PrintCount
    {
      get
      {
        return _printCount;
      }
      set
      {
        // Only a floor of one copy is enforced, with no upper limit. OnPrint adds one full set of
        // pages per copy.
        if ( value < 1 )
        {
          value = 1;
        }

        _printCount = value;
        OnPropertyChanged( "PrintCount" );
      }
    }

    #endregion

    #region cmdIncrease由來

    private CommandBase _cmdIncrease;

    public CommandBase CmdIncrease
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdIncrease == null )
        {
          _cmdIncrease = new CommandBase( OnIncrease );
        }

        return _cmdIncrease;
      }
    }

    #endregion

    #region cmdDecrease由來

    private CommandBase _cmdDecrease;

    public CommandBase CmdDecrease
    {
      [SuppressMessage("Microsoft.Usage", "CA1806: DoNotIgnoreMethodResults")]
      get
      {
        if ( _cmdDecrease == null )
        {
          _cmdDecrease = new CommandBase( OnDecrease );
        }

        return _cmdDecrease;
      }
    }

    #endregion

    #region Email屬性

    private string _emailReceive = string.Empty;

    public string EmailReceive
    {
      get
      {
        return _emailReceive;
      }
      set
      {
        _emailReceive = value;

        OnPropertyChanged( "EmailReceive" );
      }
    }

    private string _emailTitle = string.Empty;

    public string EmailTitle
    {
      get
      {
        return _emailTitle;
      }
      set
      {
        _emailTitle = value;

        OnPropertyChanged( "EmailTitle" );
      }
    }

    private string _emailText = string.Empty;

    public string EmailText
    {
      get
      {
        return _emailText;
      }
      set
      {
        _emailText = value;

        OnPropertyChanged( "EmailText" );
      }
    }

    #endregion

    #region Function

    public ToolPrintEmailWindowViewModel()
    {
      // Prefills the subject and body from Config. The recipient stays empty, so OnSend shows its
      // alert until one is entered.
      EmailText = Config.EmailText;
      EmailTitle = Config.EmailTitle;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Refresh()
    {
      // StartPage is reset first so the following EndPage set can't be refused. For example, if
      // StartPage were 7 and the tab now had 5 scenes, setting EndPage to 5 first would be dropped
      // because 5 < 7.
      StartPage = 1;
      EndPage = Engine.NowDocumentModel.SelectedTab.Scenes.Count;
    }

    /// <summary>
    /// 增加按鈕
    /// </summary>
    private void OnIncrease( object param )
    {
      // A parameter of "StartPage" or "PrintCount" picks that value; anything else, including
      // null, steps EndPage. Every step goes through the setters, so at the scene count EndPage +
      // 1 is clamped back and nothing changes.
      string pagesType = (string)param;

      if ( pagesType == "StartPage" )
      {
        StartPage = StartPage + 1;
      }
      else if ( pagesType == "PrintCount" )
      {
        PrintCount = PrintCount + 1;
      }
      else
      {
        EndPage = EndPage + 1;
      }
    }

    /// <summary>
    /// 減少按鈕
    /// </summary>
    private void OnDecrease( object param )
    {
      // Same routing as OnIncrease. The setters clamp results below 1 back to 1, and they drop an
      // EndPage step that would fall below StartPage.
      string pagesType = (string)param;

      if ( pagesType == "StartPage" )
      {
        StartPage = StartPage - 1;
      }
      else if ( pagesType == "PrintCount" )
      {
        PrintCount = PrintCount - 1;
      }
      else
      {
        EndPage = EndPage - 1;
      }
    }

    /// <summary>
    /// 傳送
    /// </summary>
    private void OnSend()
    {
      // A blank or whitespace-only recipient stops here with an alert, before any PDF is written.
      if ( string.IsNullOrWhiteSpace( EmailReceive ) )
      {
        Utils.MessageBox( Lang.StringData["AlertEmailAddress"], MessageBoxButton.OK, null );
      }
      else
      {
        EmailSendImplicit();
      }
    }

    /// <summary>
    /// Sends through System.Web.Mail, passing the server, port, authentication, account, password
    /// and SSL settings as CDO configuration fields on the message. The PDF is created on the
    /// calling thread before the await; only the file check and the mail work run inside the task.
    /// </summary>
    private async void EmailSendImplicit()
    {
      // A new GUID file name keeps each send's PDF from overwriting an earlier one in the temp
      // folder.
      string filePath = System.IO.Path.Combine( Utils.GetTempPath(), Guid.NewGuid().ToString() + ".pdf" );

      // NowPage and AllPage pass a fixed 1, 1 range; the Range case passes the current StartPage
      // and EndPage.
      if ( IsPrintNowPage )
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.NowPage, 1, 1 );
      }
      else if ( IsPrintAllPage )
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.AllPage, 1, 1 );
      }
      else
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.Range, StartPage, EndPage );
      }

      await Task.Factory.StartNew( () =>
                                   {
                                     // If CreatePDF produced no file, the user is alerted and
                                     // nothing is sent. The indicator hasn't been shown yet, so
                                     // nothing needs hiding.
                                     if ( !File.Exists( filePath ) )
                                     {
                                       Utils.MessageBox( Lang.StringData["AlertPDFFail"], MessageBoxButton.OK, null );

                                       return;
                                     }

                                     Engine.IndicatorWindowViewModel.IsVisible = true;

                                     try
                                     {
                                       var email = new MailMessage();
                                       {
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/smtpserver", Config.EmailServer );
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/smtpserverport", Config.EmailPort );
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/sendusing", "2" );
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1" );
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/sendusername", Config.EmailAccount );
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/sendpassword", Config.EmailPassword );
                                         // The SSL setting is passed as the text "true" or "false"
                                         // because these fields are added as string values.
                                         email.Fields.Add( "http://schemas.microsoft.com/cdo/configuration/smtpusessl", Config.EmailTLS ? "true" : "false" );

                                         // With a sender name, the address is wrapped in the
                                         // quoted-name form: sender X and address A give "X" <A>.
                                         // Without one, the bare address is used.
                                         email.From = string.IsNullOrWhiteSpace( Config.EmailSender ) ?
                                           Config.EmailAddress :
                                           "\"" + Config.EmailSender + "\" <" + Config.EmailAddress + ">";

                                         email.To = EmailReceive;
                                         email.Subject = EmailTitle;
                                         email.BodyEncoding = System.Text.Encoding.UTF8;
                                         email.Body = EmailText;

                                         if ( filePath != null )
                                         {
                                           var attachment = new MailAttachment( filePath );

                                           email.Attachments.Add( attachment );

                                           // High priority is set only together with the
                                           // attachment.
                                           email.Priority = MailPriority.High;
                                         }

                                         // SmtpMail.SmtpServer is static and combines server and
                                         // port as "server:port". For example, server S and port
                                         // 25 give "S:25".
                                         SmtpMail.SmtpServer = Config.EmailServer + ":" + Config.EmailPort;
                                         SmtpMail.Send( email );

                                         // Every path after the indicator is shown hides it again:
                                         // success here and both catch blocks below.
                                         Engine.IndicatorWindowViewModel.IsVisible = false;

                                         Utils.MessageBox( Lang.StringData["EmailSendingComplete"], MessageBoxButton.OK, null );
                                       }
                                     }
                                     catch ( FormatException )
                                     {
                                       // A FormatException is reported with the same alert as a
                                       // blank recipient.
                                       Engine.IndicatorWindowViewModel.IsVisible = false;

                                       Utils.MessageBox( Lang.StringData["AlertEmailAddress"], MessageBoxButton.OK, null );
                                     }
                                     catch ( Exception ex )
                                     {
                                       // Any other failure appends the exception's message to the
                                       // localized failure text.
                                       Engine.IndicatorWindowViewModel.IsVisible = false;

                                       Utils.MessageBox( Lang.StringData["EmailSendingFail"] + " : " + ex.Message, MessageBoxButton.OK, null );
                                     }
                                   } );
    }

    /// <summary>
    /// Same PDF-then-send flow as EmailSendImplicit, but built on System.Net.Mail with an
    /// SmtpClient that is disposed after the send.
    /// </summary>
    private async void EmailSendExplicit()
    {
      string filePath = System.IO.Path.Combine( Utils.GetTempPath(), Guid.NewGuid().ToString() + ".pdf" );

      if ( IsPrintNowPage )
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.NowPage, 1, 1 );
      }
      else if ( IsPrintAllPage )
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.AllPage, 1, 1 );
      }
      else
      {
        Engine.CreatePDF( filePath, EngineModel.ShotTypes.Range, StartPage, EndPage );
      }

      await Task.Factory.StartNew( () =>
                                   {
                                     if ( !File.Exists( filePath ) )
                                     {
                                       Utils.MessageBox( Lang.StringData["AlertPDFFail"], MessageBoxButton.OK, null );

                                       return;
                                     }

                                     Engine.IndicatorWindowViewModel.IsVisible = true;

                                     try
                                     {
                                       var email = new System.Net.Mail.MailMessage();
                                       {
                                         // MailAddress throws FormatException on a malformed
                                         // address, which lands in the first catch. A blank sender
                                         // name becomes null, so only the address is used.
                                         email.From = new System.Net.Mail.MailAddress( Config.EmailAddress, string.IsNullOrWhiteSpace( Config.EmailSender ) ? null : Config.EmailSender );
                                         email.To.Add( new System.Net.Mail.MailAddress( EmailReceive ) );
                                         email.Subject = EmailTitle;
                                         email.SubjectEncoding = System.Text.Encoding.UTF8;
                                         email.Body = EmailText;
                                         email.BodyEncoding = System.Text.Encoding.UTF8;

                                         if ( filePath != null )
                                         {
                                           // The PDF is attached with the generic binary octet
                                           // media type.
                                           var data = new System.Net.Mail.Attachment( filePath, System.Net.Mime.MediaTypeNames.Application.Octet );
                                           email.Attachments.Add( data );
                                         }

                                         using ( var smtp = new System.Net.Mail.SmtpClient( Config.EmailServer, Config.EmailPort ) )
                                         {
                                           smtp.UseDefaultCredentials = false;
                                           smtp.EnableSsl = Config.EmailTLS;
                                           smtp.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                                           smtp.Credentials = new NetworkCredential( Config.EmailAccount, Config.EmailPassword );
                                           // SmtpClient.Timeout is in milliseconds: 30 * 1000
                                           // gives the send call 30 seconds.
                                           smtp.Timeout = 30 * 1000;
                                           smtp.Send( email );
                                         }

                                         Engine.IndicatorWindowViewModel.IsVisible = false;

                                         Utils.MessageBox( Lang.StringData["EmailSendingComplete"], MessageBoxButton.OK, null );
                                       }
                                     }
                                     catch ( FormatException )
                                     {
                                       Engine.IndicatorWindowViewModel.IsVisible = false;

                                       Utils.MessageBox( Lang.StringData["AlertEmailAddress"], MessageBoxButton.OK, null );
                                     }
                                     catch ( Exception ex )
                                     {
                                       Engine.IndicatorWindowViewModel.IsVisible = false;

                                       Utils.MessageBox( Lang.StringData["EmailSendingFail"] + " : " + ex.Message, MessageBoxButton.OK, null );
                                     }
                                   } );
    }

    /// <summary>
    /// 列印
    /// </summary>
    private void OnPrint()
    {
      // The empty list is always replaced by one of the three engine calls below.
      List<BitmapSource> pageShots = new List<BitmapSource>();
      {
        if ( IsPrintNowPage )
        {
          pageShots = Engine.GetPageShots( EngineModel.ShotTypes.NowPage, 1, 1 );
        }
        else if ( IsPrintAllPage )
        {
          pageShots = Engine.GetPageShots( EngineModel.ShotTypes.AllPage, 1, 1 );
        }
        else
        {
          pageShots = Engine.GetPageShots( EngineModel.ShotTypes.Range, StartPage, EndPage );
        }
      }

      // A PrintServer with no arguments is the local print server. The queue is opened by the name
      // in Config.Printers at Config.PrinterIndex, so that index must lie within the list.
      using ( PrintServer ps = new PrintServer() )
      {
        using ( PrintQueue pq = new PrintQueue( ps, Config.Printers[Config.PrinterIndex] ) )
        {
          // Landscape and borderless are set on the queue's default ticket, which is then shared
          // by the document and every page.
          pq.DefaultPrintTicket.PageOrientation = PageOrientation.Landscape;
          pq.DefaultPrintTicket.PageBorderless = PageBorderless.Borderless;

          XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter( pq );

          FixedDocument fixedDoc = new FixedDocument();
          fixedDoc.PrintTicket = pq.DefaultPrintTicket;

          // Copies are collated: with 3 page shots and PrintCount 2, the document holds 6 pages in
          // the order 1, 2, 3, 1, 2, 3.
          for ( int printIndex = 1; printIndex <= PrintCount; printIndex++ )
          {
            // Restarts for each copy, so every copy is numbered from 1 again.
            int count = 1;

            foreach ( var bp in pageShots )
            {
              FixedPage fixedPage = new FixedPage();
              // Every page gets the same fixed size, and the layout is given the same size.
              // Stretch.Uniform then fits the bitmap inside it without changing its aspect ratio.
              fixedPage.Width = 1122.24;
              fixedPage.Height = 793.92;
              fixedPage.HorizontalAlignment = HorizontalAlignment.Center;
              fixedPage.VerticalAlignment = VerticalAlignment.Center;
              fixedPage.PrintTicket = fixedDoc.PrintTicket;
              fixedPage.Margin = new Thickness( 0 );

              PrintLayout pl = new PrintLayout();
              pl.Width = fixedPage.Width;
              pl.Height = fixedPage.Height;
              pl.img.Source = bp;
              pl.img.Stretch = Stretch.Uniform;
              pl.img.HorizontalAlignment = HorizontalAlignment.Center;

              // The three text fields are cleared first and filled only when the matching Config
              // flag is on.
              pl.txtCount.Text = string.Empty;
              pl.txtDate.Text = string.Empty;
              pl.txtTitle.Text = string.Empty;

              if ( Config.PrinterDate )
              {
                pl.txtDate.Text = DateTime.Now.ToShortDateString();
              }

              if ( Config.PrinterPageNumber )
              {
                // Numbers within one copy, e.g. the second of three shots shows "2 / 3".
                pl.txtCount.Text = count + " / " + pageShots.Count;
              }

              if ( Config.PrinterPrintText )
              {
                pl.txtTitle.Text = Config.PrinterText;
              }

              fixedPage.Children.Add( pl );

              PageContent pageContent = new PageContent();
              pageContent.Child = fixedPage;

              fixedDoc.Pages.Add( pageContent );

              count++;
            }
          }

          // Handlers are attached before Write so that progress during the write reaches the
          // indicator.
          writer.WritingProgressChanged += writer_WritingProgressChanged;
          writer.WritingCompleted += writer_WritingCompleted;

          // Progress is reset to zero and the indicator shown before the write starts.
          Engine.IndicatorWindowViewModel.UpdateProgress( 0, 0 );
          Engine.IndicatorWindowViewModel.ProgressNow = 0;
          Engine.IndicatorWindowViewModel.ProgressTotal = 0;
          Engine.IndicatorWindowViewModel.IsVisible = true;

          // XpsDocumentWriter.Write is the synchronous call, so it returns only after the whole
          // document has been handed to the queue. The indicator is hidden after both using blocks
          // have disposed the queue and server.
          writer.Write( fixedDoc.DocumentPaginator );
        }
      }

      Engine.IndicatorWindowViewModel.IsVisible = false;
    }

    private void writer_WritingProgressChanged( object sender, WritingProgressChangedEventArgs e )
    {
      // Copies the writer's percentage straight into the indicator's ProgressNow.
      Engine.IndicatorWindowViewModel.ProgressNow = e.ProgressPercentage;
    }

    private void writer_WritingCompleted( object sender, WritingCompletedEventArgs e )
    {

    }

    #endregion
  }
}
