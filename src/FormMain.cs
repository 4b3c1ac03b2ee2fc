/*
 * Supporting types and shared state for the main window. Static tables hold icons, chart brushes
 * and the text templates for CSV, tab-separated and batch reports. Instance fields hold the open
 * scan storage, the background task with its cancellation source, the status bits, the catalog
 * totals and two small MRU caches. The nested classes draw the trash-bin button in grid cells,
 * stop a double click on a tree checkbox from expanding the node, limit how often progress is
 * reported, and tie a rule list item to its rule and optional pattern.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using RALRAREX.Common;
using RALRAREX.DeDuplicator.Properties;

namespace RALRAREX.DeDuplicator
{
  public partial class FormMain : Form
  {
    static Image IMG_TRASH_BIN = Resources.x16_trashbw;
    static Image IMG_LINK = Resources.x16_link;

    /// <summary>
    /// The first three brushes match the colors of the Unique, Originals and Clones labels on the
    /// statistics page.
    /// </summary>
    static Brush[] FILE_STAT_COLORS = { Brushes.CornflowerBlue, Brushes.DarkOrchid, Brushes.Tomato, Brushes.DarkGray };
    /// <summary>
    /// The first three brushes match the Audio &amp; Video, Images and Applications labels.
    /// </summary>
    static Brush[] FILE_GROUP_COLORS = { Brushes.SlateBlue, Brushes.SeaGreen, Brushes.Brown, Brushes.DarkGray };
    /// <summary>
    /// Each report table has five entries indexed the same way: header, row without a group number,
    /// group separator, kept row and deleted row. Every entry takes the same arguments: {0} group,
    /// {1} length, {2} timestamp, {3} path, {4} extension, {5} content type and {6} to {8}
    /// resolutions. Here the separator is empty.
    /// </summary>
    static readonly string[] CSV_FORMATER = { "Group,Length,Timestamp,Path,Extension,Content Type,ResX,ResY,ResZ,Proposal\r\n"
                                            ,  ",{1},{2:u},\"{3}\",\"{4}\",\"{5}\",{6},{7},{8},\r\n"
                                            ,  ""
                                            ,  "{0},{1},{2:u},\"{3}\",\"{4}\",\"{5}\",{6},{7},{8},\"Keep\"\r\n"
                                            ,  "{0},{1},{2:u},\"{3}\",\"{4}\",\"{5}\",{6},{7},{8},\"Delete\"\r\n" };
    static readonly string[] TXT_FORMATER = { "Group\tLength\tTimestamp\tPath\tExtension\tContent Type\tResX\tResY\tResZ\tProposal\r\n"
                                            , "\t{1}\t{2:u}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t\r\n"
                                            , ""
                                            , "{0}\t{1}\t{2:u}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\tKeep\r\n"
                                            , "{0}\t{1}\t{2:u}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\tDelete\r\n" };
    /// <summary>
    /// Only the last entry emits a del command. The kept-file entry writes the path as a remark,
    /// and the header stops the script unless the user types the confirmation phrase.
    /// </summary>
    static readonly string[] BAT_FORMATER = {  "@echo off\r\n@echo This command files delete duplicate files found by BeldaTo.\r\n"
                                      + "@set /p answ=\"If you want to continue answer here 'YES, PLEASE' >\"\r\n"
                                      + "@if /I \"%answ%\" NEQ \"YES, PLEASE\" exit 1\r\n"
                                 , "@rem Length: {1}\r\n@rem \"{3}\"\r\n"
                                 , "\r\n@rem Group: {0}\tLength: {1}\r\n"
                                 , "@rem \"{3}\"\r\n"
                                 ,   "@del \"{3}\"\r\n"  };

    // file records loaded into the cache in one go
    const int CACHE_LOAD_LENGTH = 200;
    // characters of temporary file names
    const string PATH_ALPHABET = "0123456789abcdefghijklmnopqrstuvwxyz";

    /// <summary>
    /// AppSettings returns null for a missing key, so code using these must handle null.
    /// </summary>
    static readonly string URL_RELEASE_INFO = ConfigurationManager.AppSettings["URL_RELEASE_INFO"];
    static readonly string URL_PRODUCT_SITE = ConfigurationManager.AppSettings["URL_PRODUCT_SITE"];
    static readonly string SUPPORT_EMAIL = ConfigurationManager.AppSettings["SUPPORT_EMAIL"];

    /// <summary>
    /// These fields are static, so every FormMain instance shares the last fetched release
    /// information.
    /// </summary>
    static string _latestReleaseVersion;
    static DateTime _latestReleaseDate;
    static string _latestReleaseURI;
    static byte[] _latestReleaseSignature;

    ScanStorage _storage;
    FileSelector _fileSelector;
    Task _task;
    CancellationTokenSource _cancellationSource;
    int _status;  // bit 1: selection being updated, bit 2: background job running

    long _statQTotal;
    long _statLTotal;
    long _statLImages;
    long _statLAudioVideo;
    long _statLExecutable;
    long _statLOther;
    long _statQNonUniqueGroups;
    long _statQNonUnique;
    long _statQUnique;
    long _statLNonUniqueGroups;
    long _statLNonUnique;
    long _statLUnique;

    // chunks of file records by file number
    readonly MRUCacheSmall<long, ScanStorage.ViewFileRecord[]> _cache = new MRUCacheSmall<long, ScanStorage.ViewFileRecord[]>(4 * CACHE_LOAD_LENGTH);
    // open preview windows by link UID
    readonly MRUCacheSmall<long, PreviewForm> _previewForms = new MRUCacheSmall<long, PreviewForm>(8);
    readonly Random _rnd = new Random();
    // the font of deleted files' rows, made once
    Font _strikeoutFont;

    /// <summary>
    /// The three remove columns get their trash-bin cell template only after InitializeComponent
    /// has created them.
    /// </summary>
    public FormMain()
    {
      InitializeComponent();

      _colDirectoryRemove.CellTemplate = new DataGridViewTrashBinButtonCell();
      _colExcludeRemove.CellTemplate = new DataGridViewTrashBinButtonCell();
      _colVolumeActionRemove.CellTemplate = new DataGridViewTrashBinButtonCell();
    }

    class DataGridViewTrashBinButtonCell : DataGridViewButtonCell
    {
      public DataGridViewTrashBinButtonCell() : base() { }

      protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
      {
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        // The image is centered by shrinking the cell rectangle. Example: a 40x22 cell and a 16x16
        // image give sz (24,6), then (-12,-3), and Inflate leaves a 16x16 rectangle in the middle.
        // If the image is larger than the cell, Math.Min clamps to 0 and the image is drawn at the
        // cell's top-left corner.
        var sz = cellBounds.Size - IMG_TRASH_BIN.Size;
        sz.Width = Math.Min(0, -sz.Width / 2);
        sz.Height = Math.Min(0, -sz.Height / 2);
        cellBounds.Inflate(sz);
        graphics.DrawImageUnscaled(IMG_TRASH_BIN, cellBounds);
      }
    }

    class FixedTreeView : TreeView
    {
      public FixedTreeView() : base() { }

      /// <summary>
      /// A trick to override default TreeView behavior.
      /// On LBUTTONDBLCLK event hit-test state icons and replace the message by LBUTTONDN.
      /// After such substitution a double click will not expand nodes.
      /// </summary>
      protected override void WndProc(ref Message m)
      {
        // Point(int) splits the packed LParam into x (low word) and y (high word) for the hit
        // test.
        if (m.Msg == 0x203 && HitTest(new Point((int)m.LParam)).Location == TreeViewHitTestLocations.StateImage)
          m.Msg = 0x201;
        base.WndProc(ref m);
      }
    }

    class ProgressMonitor : IProgressMonitor
    {
      /// <summary>
      /// The default value makes the first IsUpdateRequested call return true.
      /// </summary>
      DateTime _recentUpdate = default(DateTime);
      FormMain _form;
      Action _action;

      public ProgressMonitor(FormMain form, Action action)
      {
        _form = form;
        _action = action;
      }

      /// <summary>
      /// True once more than 500 ms have passed since the last Report. Report resets the clock even
      /// if the caller never asked.
      /// </summary>
      public bool IsUpdateRequested() => (DateTime.UtcNow.Subtract(_recentUpdate) > TimeSpan.FromMilliseconds(500));

      public void Report(string status, float progress)
      {
        _recentUpdate = DateTime.UtcNow;
        _form.ReportProgress(status, progress, _action);
      }

      public void Warn(string message) => _form.Warn(message);
    }

    class ListViewItemFileRule : ListViewItem
    {
      public readonly FileActionRule Rule;
      public string Pattern;

      /// <summary>
      /// Pattern stays null here; use this overload only for rules where IsPatternBased is false.
      /// </summary>
      public ListViewItemFileRule(string text, FileActionRule rule) : base(text) => Rule = rule;

      public ListViewItemFileRule(string text, FileActionRule rule, string pattern) : base(text)
      {
        Rule = rule;
        Pattern = pattern;
      }

      /// <summary>
      /// True for the four retain or link rules that compare against a pattern, and so need Pattern
      /// set.
      /// </summary>
      public bool IsPatternBased
      {
        get => Rule == FileActionRule.RetainMatchPattern || Rule == FileActionRule.RetainMismatchPattern
            || Rule == FileActionRule.LinkMatchPattern || Rule == FileActionRule.LinkMismatchPattern;
      }
    }
  }
}
