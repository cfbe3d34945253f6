/*
 * Shows a live list of telegrams in a virtual-mode grid, with column layout, search, printing,
 * context actions and web endpoints. MainForm_Shown builds the columns, applies the configuration
 * and subscribes to the telegram processor. TelegramProcessor_TelegramEvent filters each incoming
 * telegram, wraps it through CreateTelegramView and hands it to UpdateItem, which queues it in
 * telegramCollection and then flushes it on the UI thread. The grid reads nothing itself:
 * CellValueNeeded and CellFormatting fetch each cell from telegramCollection.GetVisibleItems(),
 * and OnItemsChanged keeps RowCount equal to the visible count. Column layout lives in the
 * StationConfiguration objects of GetChannelViews(): primary value is the display index, secondary
 * the width, third the print position.
 */
using AddTelegramDescriptions;
using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Location;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Log;
using BosMon.UserManagement;
using HttpPages.Handlers;
using HttpPages.Menu;
using HttpServer;
using MiscWindows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using TelegramFilter.Filter;
using TelegramInformation;
using TelegramNetIO.Models;
using TelegramsWindow;
using TelegramsWindow.Gui;
using TetraInput;
using TetraInput.Models;
using TetraUI;
using TetraUI.Gui;

internal sealed partial class TelegramsForm : BosMonMdiForm, ITelegramsWindow, ITelegramProcessedSource, IObservableItem
{
    /// <summary>
    /// One entry per TelegramColumn value, in enum order. CreateColumns adds grid columns in this
    /// order, so a grid column index equals its TelegramColumn value and its index into
    /// GetChannelViews(); CellValueNeeded and SetColumnProperties depend on that match. The entry
    /// with ColumnId 0 becomes an image column. The header context menu also walks this array by
    /// index.
    /// </summary>
    public static readonly ColumnDefinition[] ColumnDefs =
    [
        new (strings.Index, strings.Index, (int)TelegramColumn.INDEX, 28, true),
        new (strings.Timestamp, strings.Timestamp, (int)TelegramColumn.TIMESTAMP, 100, true),
        new (strings.Type, strings.Type, (int)TelegramColumn.TYPE, 100, true),
        new (strings.Address, strings.Address, (int)TelegramColumn.ADDRESS, 100, false),
        new (strings.SdsAddressee, strings.SdsAddressee, (int)TelegramColumn.ADDRESSEE, 50, false),
        new (strings.SdsSender, strings.SdsSender, (int)TelegramColumn.SENDER, 50, false),
        new (strings.Source01, strings.Source01, (int)TelegramColumn.SOURCE_01, 20, false),
        new (strings.Source02, strings.Source02, (int)TelegramColumn.SOURCE_02, 20, false),
        new (strings.Source03, strings.Source03, (int)TelegramColumn.SOURCE_03, 20, false),
        new (strings.Source04, strings.Source04, (int)TelegramColumn.SOURCE_04, 20, false),
        new (strings.Source05, strings.Source05, (int)TelegramColumn.SOURCE_05, 20, false),
        new (strings.Source06, strings.Source06, (int)TelegramColumn.SOURCE_06, 20, false),
        new (strings.Source07, strings.Source07, (int)TelegramColumn.SOURCE_07, 20, false),
        new (strings.Source08, strings.Source08, (int)TelegramColumn.SOURCE_08, 20, false),
        new (strings.Source09, strings.Source09, (int)TelegramColumn.SOURCE_09, 20, false),
        new (strings.Source10, strings.Source10, (int)TelegramColumn.SOURCE_10, 20, false),
        new (strings.PocsagAddresses, strings.PocsagAddress, (int)TelegramColumn.POCSAG_ADDRESS, 20, false),
        new (strings.PocsagFunctionBits, strings.PocsagFunctionBits, (int)TelegramColumn.POCSAG_FUNCTIONBITS, 20, false),
        new (strings.VehicleStatus, strings.VehicleStatus, (int)TelegramColumn.VEHICLE_STATUS, 30, false),
        new (strings.VehicleStatusString, strings.VehicleStatusString, (int)TelegramColumn.VEHICLE_STATUS_DESCRIPTION, 50, false),
        new (strings.SdsText, strings.SdsText, (int)TelegramColumn.TEXT, 100, true),
        new (strings.VehicleInformation, strings.VehicleInformation, (int)TelegramColumn.VEHICLE_INFORMATIONS, 100, false),
        new (strings.VehicleLocation, strings.VehicleLocation, (int)TelegramColumn.VEHICLE_LOCATIONS, 100, false),
        new (strings.DestinationTargets, strings.DestinationTargets, (int)TelegramColumn.VEHICLE_DESTINATIONS, 100, false),
        new (strings.Operators, strings.Operators, (int)TelegramColumn.VEHICLE_OPERATORS, 100, false),
        new (strings.SdsStatus, strings.SdsStatus, (int)TelegramColumn.SDS_STATUS, 100, false),
        new (strings.SdsStatusString, strings.SdsStatusString, (int)TelegramColumn.SDS_STATUS_DESCRIPTION, 100, false),
        new (strings.SdsPidType, strings.SdsPidType, (int)TelegramColumn.SDS_TYPE, 100, false),
        new (strings.ISSI, strings.ISSI, (int)TelegramColumn.ISSI, 100, false),
        new (strings.GssiTa, strings.GssiTa, (int)TelegramColumn.GSSI, 100, false),
        new (strings.Description, strings.Description, (int)TelegramColumn.DESCRIPTION, 50, false),
        new (strings.DescriptionStatus, strings.DescriptionStatus, (int)TelegramColumn.STATUS_DESCRIPTION, 100, false),
    ];

    /// <summary>
    /// Shared by header and cell text when printing: left aligned, vertically centred, a single
    /// line, cut with an ellipsis. It is static and never disposed, so every page and every print
    /// job reuses the same instance.
    /// </summary>
    private static readonly StringFormat ColumnStringFormat = new StringFormat
    {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Center,
        FormatFlags = StringFormatFlags.NoWrap,
        Trimming = StringTrimming.EllipsisCharacter
    };

    /// <summary>
    /// The two values that the primary filter check accepts alongside MATCH.TRUE.
    /// </summary>
    private const FilterList.MATCH MatchNone = FilterList.MATCH.Empty;
    private const FilterList.MATCH MatchForced = FilterList.MATCH.NothingWithOnlyNegated;

    /// <summary>
    /// Holds every stored telegram plus the subset left visible by the search filter. Grid row i
    /// maps to GetVisibleItems()[i] and GetCount is the visible count; the indexer and
    /// GetTotalCount cover all stored items.
    /// </summary>
    private readonly TelegramCollection telegramCollection;
    private readonly MainFormConfiguration configuration;
    private readonly TelegramsPlugin plugin;
    /// <summary>
    /// Volatile because UpdateItem reads it on the thread that raises telegrams, while
    /// MdiForm_FormClosing sets it on the UI thread.
    /// </summary>
    private volatile bool shutingDown;
    /// <summary>
    /// True while columns are set up in code, so the designer's ColumnDisplayIndexChanged handler
    /// does not write those programmatic moves back into the configuration. It stays true until
    /// MainForm_Shown finishes.
    /// </summary>
    private bool showInitialization = true;
    /// <summary>
    /// Enabled columns in display order, rebuilt by Telegram_FillShownColumns; the print code walks
    /// this array.
    /// </summary>
    private StationConfiguration[] visibleColumns;
    private AccessRule userManagementAccessRule;
    private TagRule userManagementTagRule;
    /// <summary>
    /// While true, CellValueNeeded and CellFormatting return at once. It is raised around RowCount
    /// changes and after the form closes, so the grid never reads a row index the collection does
    /// not hold at that moment.
    /// </summary>
    private bool ignoreddGridCellValueNeeded;
    private SearchMode searchMode;
    private readonly DataGridViewCellStyle rowEntryStyleLineBreak = new DataGridViewCellStyle();
    private readonly DataGridViewCellStyle rowEntryStyleDefault = new DataGridViewCellStyle();
    private readonly Form mainFrm;
    /// <summary>
    /// Main window state seen at its last Resize, used to detect a restore from minimized.
    /// </summary>
    private FormWindowState lastMainFrmSate;
    private bool initialized;
    /// <summary>
    /// True while the descriptions plugin is in its editing state; description-modified events are
    /// ignored then, and the STOP action repaints once.
    /// </summary>
    private bool addTelegramDescriptionStateAvailable;
    /// <summary>
    /// Set only while the print setup dialog is open; PrintDocPrintPage scales the table to the
    /// page width only when it is set and shown.
    /// </summary>
    private PrintSetupDialog printPreview;
    private readonly PrintDocument printDoc = new PrintDocument();
    /// <summary>
    /// Sum of all print column widths in hundredths of an inch, plus one, computed at the start of
    /// each print job.
    /// </summary>
    private float totalColumnsWidth;
    /// <summary>
    /// Print width of each visible column, indexed by the column's third value (its print
    /// position).
    /// </summary>
    private float[] printColumnSizes;
    private float printDpi = 96f;
    /// <summary>
    /// Page number drawn in the footer; reset to 1 when a job ends or starts.
    /// </summary>
    private int totPrintedPages = 1;
    /// <summary>
    /// First selected row to print on the next page; advances only after all column bands of the
    /// current rows are printed.
    /// </summary>
    private int curPrintRow;
    /// <summary>
    /// First column of the next horizontal band; non-zero means the same rows continue on another
    /// page with the remaining columns.
    /// </summary>
    private int curPrintColumn;
    private IBosMonWsControllerFactory streamControllerFactory;
    private IBosMonWsControllerFactory socketControllerFactory;
    private IBosMonApiControllerFactory apiControllerFactory;
    private ResourceTemplatePage telegramsWindowPage;
    private MenuLink webTelegramsForm;
    /// <summary>
    /// Both handler lists are changed only through the compare-and-swap Add/Remove methods below.
    /// </summary>
    private EventHandler<ITelegram> newTelegramEvent;
    private EventHandler<ITelegramView> TelegramProcessedEvent;
    /// <summary>
    /// Counts cross-thread UpdateItem calls so that every hundredth one waits for the UI thread.
    /// </summary>
    private int updateItemCounter;
    /// <summary>
    /// Set after new rows were resized for their displayed cells; the next Scroll event does one
    /// full AutoResizeRows and clears it.
    /// </summary>
    private bool scrolling;
    /// <summary>
    /// True after a system close command suspended the grid layout; BosMonMdiForm_Resize resumes it
    /// once the form is no longer minimized.
    /// </summary>
    private bool suspended;
    /// <summary>
    /// Set when the main window was minimized as this form loaded; the first restore forces one
    /// grid relayout and clears it.
    /// </summary>
    private bool suspendScrollingAfterMainFrmMinimization;

    /// <summary>
    /// Throws when plugin, configuration or the host main window is missing. Grid columns are not
    /// built here; that waits for MainForm_Shown, which runs on Load. The wrapping style prepared
    /// here is the one SetColumnProperties gives the TEXT column in NORMAL display mode.
    /// </summary>
    public TelegramsForm(TelegramsPlugin plugin, MainFormConfiguration configuration)
        : base("TelegramsWindow", configuration)
    {
        this.plugin = plugin ?? throw new BosMonArgumentNullException(nameof(plugin));
        this.configuration = configuration ?? throw new BosMonArgumentNullException(nameof(configuration));
        this.mainFrm = Instance.Host.GetMainFrm() ?? throw new BosMonInternalException();
        this.telegramCollection = new TelegramCollection(this.plugin.GetConfigStorage());
        this.telegramCollection.CollectionChanged += this.OnItemsChanged;
        this.InitializeComponent();
        this.labelForCreatingLinks.Dock = DockStyle.Fill;
        this.rowEntryStyleLineBreak.WrapMode = DataGridViewTriState.True;
        this.printDoc.BeginPrint += this.PrintDoc_BeginPrint;
        this.printDoc.PrintPage += this.PrintDoc_PrintPage;
    }

    #region Events

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

    /// <summary>
    /// Adds a handler without a lock: combine with a snapshot, then publish with CompareExchange
    /// only if the field still holds that snapshot. If another thread stored a new list in between,
    /// the exchange returns that list, the loop repeats with it, and neither handler is lost.
    /// </summary>
    public void AddTelegramProcessedHandler(EventHandler<ITelegram> handler)
    {
        EventHandler<ITelegram> eventHandler;
        EventHandler<ITelegram> eventHandlerCurrent = this.newTelegramEvent;
        do
        {
            eventHandler = eventHandlerCurrent;
            var eventHandlerNew = (EventHandler<ITelegram>)Delegate.Combine(eventHandler, handler);
            eventHandlerCurrent = System.Threading.Interlocked.CompareExchange(ref newTelegramEvent, eventHandlerNew, eventHandler);
        } while (eventHandlerCurrent != eventHandler);
    }

    /// <summary>
    /// Same retry loop as the add method. Delegate.Remove takes out the last occurrence of the
    /// handler; a handler that is not present leaves the list as it was.
    /// </summary>
    public void RemoveTelegramProcessedHandler(EventHandler<ITelegram> handler)
    {
        EventHandler<ITelegram> eventHandler;
        EventHandler<ITelegram> eventHandlerCurrent = this.newTelegramEvent;
        do
        {
            eventHandler = eventHandlerCurrent;
            var eventHandlerNew = (EventHandler<ITelegram>)Delegate.Remove(eventHandler, handler);
            eventHandlerCurrent = System.Threading.Interlocked.CompareExchange(ref newTelegramEvent, eventHandlerNew, eventHandler);
        } while (eventHandlerCurrent != eventHandler);
    }

    /// <summary>
    /// Same lock-free pattern for row-processed handlers; the cast with "as" yields null once the
    /// list is empty.
    /// </summary>
    public void AddRowProcessedHandler(EventHandler<ITelegramView> handler)
    {
        EventHandler<ITelegramView> eventHandler;
        EventHandler<ITelegramView> eventHandlerCurrent = this.TelegramProcessedEvent;
        do
        {
            eventHandler = eventHandlerCurrent;
            var eventHandlerNew = Delegate.Combine(eventHandler, handler) as EventHandler<ITelegramView>;
            eventHandlerCurrent = System.Threading.Interlocked.CompareExchange(ref TelegramProcessedEvent, eventHandlerNew, eventHandler);
        } while (eventHandlerCurrent != eventHandler);
    }

    /// <summary>
    /// Removal counterpart for row-processed handlers; removing the last handler leaves the field
    /// null, so the invoke site's null check skips it.
    /// </summary>
    public void RemoveRowProcessedHandler(EventHandler<ITelegramView> handler)
    {
        EventHandler<ITelegramView> eventHandler;
        EventHandler<ITelegramView> eventHandlerCurrent = this.TelegramProcessedEvent;
        do
        {
            eventHandler = eventHandlerCurrent;
            var eventHandlerNew = Delegate.Remove(eventHandler, handler) as EventHandler<ITelegramView>;
            eventHandlerCurrent = System.Threading.Interlocked.CompareExchange(ref TelegramProcessedEvent, eventHandlerNew, eventHandler);
        } while (eventHandlerCurrent != eventHandler);
    }
    #endregion Events

    #region Properties

    public TelegramCollection GetTelegramList() => this.telegramCollection;

    public MainFormConfiguration GetFormConfiguration() => this.configuration;

    public StationConfiguration[] GetVisibleColumns() => this.visibleColumns;

    public int SourceId => this.configuration.Id;
    public string SourceDescription => this.configuration.WindowTitle;

    #endregion Properties

    #region Fields

    /// <summary>
    /// Any change to the collection resets RowCount to the visible count. The flag is raised
    /// meanwhile, so the cell callbacks the grid fires while RowCount changes return early instead
    /// of reading rows that are not yet in step with the new count.
    /// </summary>
    private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs<ITelegramView> e)
    {
        this.ignoreddGridCellValueNeeded = true;
        this.telegramsDataGrid.RowCount = this.telegramCollection.GetCount();
        this.ignoreddGridCellValueNeeded = false;
    }
    #endregion Fields

    #region Methodes

    /// <summary>
    /// Converts each visible column's screen width in pixels (secondary value) to hundredths of an
    /// inch at the form's DPI, plus 10 of padding. Example: 192 px at 96 DPI gives 192 / 96 * 100 +
    /// 10 = 210. The image column has no useful pixel width, so its width comes from measuring
    /// sample text in the print font. Each size is stored at the column's third value, the position
    /// UpdateDisplayIndexData assigned.
    /// </summary>
    private void CalculatePrintColumnSizes()
    {
        this.totalColumnsWidth = 0f;
        this.printColumnSizes = new float[this.visibleColumns.Length];
        float colWidth;

        using (var graphics = this.CreateGraphics())
        {
            // Screen DPI, reused later to convert grid row heights to print units.
            this.printDpi = graphics.DpiX;

            for (int i = 0; i < this.visibleColumns.Length; i++)
            {
                StationConfiguration column = this.visibleColumns[i];

                if (column.GetSettings().ColumnId == 0) //Telegram Index Column
                {
                    colWidth = graphics.MeasureString("666666", this.configuration.GetPrintFont()).Width;
                    colWidth = colWidth / this.printDpi * 100 + 10;
                }
                else
                {
                    colWidth = column.GetSecondaryValue() / this.printDpi * 100 + 10;
                }

                this.totalColumnsWidth += colWidth;
                this.printColumnSizes[column.GetThirdValue()] = colWidth;
            }

            // One extra unit on the total so that the comparison with the page width in
            // PrintDocPrintPage is slightly pessimistic.
            this.totalColumnsWidth++; //to be sure
        }
    }

    /// <summary>
    /// Resets the page counter and opens the setup dialog for the shared PrintDocument. The dialog
    /// is kept in a field only while open, so PrintDocPrintPage can tell whether it may shrink the
    /// table; the finally block clears the field even if the dialog throws.
    /// </summary>
    private void PrintList()
    {
        this.printDoc.DocumentName = this.Text;
        this.totPrintedPages = 1;
        using PrintSetupDialog printPreview = new PrintSetupDialog();
        printPreview.SetPrintDocument(this.printDoc);

        this.printPreview = printPreview;
        try
        {
            _ = printPreview.ShowDialog(this);
        }
        finally
        {
            this.printPreview = null;
        }
    }

    /// <summary>
    /// Draws one page of the currently selected rows; PrintDocument calls it again while
    /// HasMorePages is true. Columns that do not fit the width move to a following page for the
    /// same rows, tracked by curPrintColumn; once a band reaches the last column, curPrintRow
    /// advances. Title and page number take the top and bottom lines of each page.
    /// </summary>
    private void PrintDocPrintPage(PrintPageEventArgs printEvent)
    {
        float xPos, width;
        System.Drawing.Graphics graph;
        float yPos, height, scaleFact, totalHeight;
        int nextColumn;
        StringFormat textFormatCenter, textFormatColumn;
        int maxPrintIndex, iterPrintIndex;
        string cellValue;
        int iterColumn;
        BosMon.Data.Telegrams.ITelegram extTelegram;
        RectangleF workArea;
        DataGridViewRow row;

        // Only selected rows are printed; with no selection the page holds the title, the header
        // and nothing else.
        maxPrintIndex = this.telegramsDataGrid.SelectedRows.Count;
        xPos = 0;
        yPos = 0;
        totalHeight = 4;
        scaleFact = 1;
        height = 0;
        width = 0;
        bool headerLineDone = false;

        graph = printEvent.Graphics;

        RectangleF visibleArea = graph.VisibleClipBounds;
        // A negative clip origin sets the page area straight from MarginBounds rescaled by 100 /
        // printDpi. Otherwise the margin box is shifted by half the gap between page and drawable
        // size. Example: left margin 100, page width 850, visible width 800 gives an X offset of
        // 100 - (850 - 800) / 2 = 75.
        if (visibleArea.X < 0)
        {
            RectangleF printingArea = printEvent.MarginBounds;
            workArea = new RectangleF(printingArea.X / this.printDpi * 100, printingArea.Y / this.printDpi * 100, printingArea.Width / this.printDpi * 100, printingArea.Height / this.printDpi * 100);
        }
        else
        {
            Rectangle testMarginBounds = printEvent.MarginBounds;
            float leftMargin = testMarginBounds.Left;
            float pageWidth = printEvent.PageBounds.Width;
            visibleArea = graph.VisibleClipBounds;
            float visibleWidth = visibleArea.Width;
            float pageOffsetToVisibleX = leftMargin - (pageWidth - visibleWidth) / 2;
            Rectangle printMarginBounds = printEvent.MarginBounds;
            float topMargin = printMarginBounds.Top;
            float pageHeight = printEvent.PageBounds.Height;
            visibleArea = graph.VisibleClipBounds;
            float visibleHeight = visibleArea.Height;
            float pageOffsetToVisibleY = topMargin - (pageHeight - visibleHeight) / 2;
            Rectangle marginBounds = printEvent.MarginBounds;
            float marginWidth = marginBounds.Width;
            Rectangle bounds = printEvent.MarginBounds;
            workArea = new RectangleF(pageOffsetToVisibleX, pageOffsetToVisibleY, marginWidth, bounds.Height);
        }

        // Keeps two form-font lines free at the top and bottom for the title and the page number.
        RectangleF pageArea = RectangleF.Inflate(workArea, 0, -2 * this.Font.GetHeight(graph));

        textFormatCenter = new StringFormat();
        textFormatCenter.Alignment = StringAlignment.Center;

        try
        {
            graph.DrawString(this.Text, this.configuration.GetPrintFont(), Brushes.Black, workArea, textFormatCenter);
            // Same rectangle as the title, aligned to its bottom edge, so the page number lands in
            // the footer.
            textFormatCenter.LineAlignment = StringAlignment.Far;
            graph.DrawString("Page " + this.totPrintedPages.ToString(), this.configuration.GetPrintFont(), Brushes.Black, workArea, textFormatCenter);
        }
        finally
        {
            textFormatCenter?.Dispose();
        }

        // Shrinking is chosen only at the start of a band, only while the dialog is shown, and
        // only when the table is wider than the page. Example: total width 1000 and page width 650
        // give a factor of 0.65, so all columns fit on one page.
        if (this.curPrintColumn == 0 && this.printPreview != null && this.printPreview.IsShown() && this.totalColumnsWidth > pageArea.Width)
        {
            scaleFact = pageArea.Width / this.totalColumnsWidth;
        }

        // Both areas are divided by the factor so that, after ScaleTransform multiplies by it
        // again, they cover the same page region. Example: 650 / 0.65 = 1000 scaled units, drawn
        // as 650.
        workArea = new RectangleF(workArea.X / scaleFact, workArea.Y / scaleFact, workArea.Width / scaleFact, workArea.Height / scaleFact);
        pageArea = new RectangleF(pageArea.X / scaleFact, pageArea.Y / scaleFact, pageArea.Width / scaleFact, pageArea.Height / scaleFact);
        graph.ScaleTransform(scaleFact, scaleFact);
        // Drawn in the page's own unit, which on a print page is already 1/100 inch: Mono's preview pages have no
        // resolution, so switching to inches (PageUnit Inch, PageScale 0.01) drew the table at zero size there.

        nextColumn = 0;
        yPos = pageArea.Top;

        using var brushArea = new SolidBrush(Color.LightGray);
        using var headerFontBold = new Font(this.configuration.GetPrintFont(), FontStyle.Bold);
        // The header row is three bold lines tall.
        height = headerFontBold.GetHeight(graph) * 3;
        xPos = pageArea.Left;
        // A band's first column is cut to the remaining width when too wide, so each page places
        // at least that column. A later column that does not fit ends the band, and its index
        // becomes the start of the next page.
        for (iterColumn = this.curPrintColumn; iterColumn < this.visibleColumns.Length; iterColumn++)
        {
            var columnWidth = this.printColumnSizes[iterColumn];
            if (iterColumn == this.curPrintColumn && xPos + columnWidth > pageArea.Right)
            {
                columnWidth = pageArea.Right - xPos;
            }
            if (xPos + columnWidth <= pageArea.Right)
            {
                graph.FillRectangle(brushArea, xPos, yPos, columnWidth, height);
                graph.DrawRectangle(Pens.Black, xPos, yPos, columnWidth, height);
                textFormatColumn = ColumnStringFormat;
                RectangleF textDisplayArea = new RectangleF(xPos + totalHeight, yPos, columnWidth - 1 - 2 * totalHeight, height);
                graph.DrawString(this.visibleColumns[iterColumn].GetSettings().DisplayName, headerFontBold, Brushes.Black, textDisplayArea, textFormatColumn);
                xPos += columnWidth;
            }
            else
            {
                // Marks a band whose first column could not be placed; a page in that state
                // requests no further row pages.
                if (iterColumn == this.curPrintColumn) { headerLineDone = true; }
                nextColumn = iterColumn;
                break;
            }
        }
        yPos += height;

        {
            // Each row's height is the grid row's pixel height converted to hundredths of an inch
            // plus 5. The first row that would cross the bottom edge ends the page, and the loop
            // index then holds where the next page resumes.
            for (iterPrintIndex = this.curPrintRow; iterPrintIndex < maxPrintIndex; iterPrintIndex++)
            {
                row = this.telegramsDataGrid.SelectedRows[iterPrintIndex];
                height = (row.Height / this.printDpi) * 100 + 5;
                if (yPos + height > pageArea.Bottom)
                {
                    break;
                }
                xPos = pageArea.Left;
                for (iterColumn = this.curPrintColumn; iterColumn < this.visibleColumns.Length; iterColumn++)
                {
                    width = this.printColumnSizes[iterColumn];
                    if (iterColumn == this.curPrintColumn && xPos + width > pageArea.Right)
                    {
                        width = pageArea.Right - xPos;
                    }
                    if (xPos + width <= pageArea.Right)
                    {
                        graph.DrawRectangle(Pens.Black, xPos, yPos, width, height);
                        textFormatColumn = ColumnStringFormat;
                        cellValue = string.Empty;
                        // The image column cannot be printed, so the telegram type is written for
                        // ZVEI, FMS and POCSAG telegrams; other types leave it blank. Other
                        // columns read the grid cell, which in virtual mode is filled by
                        // CellValueNeeded, indexed by ColumnId because ColumnId equals the grid
                        // column index.
                        if (this.visibleColumns[iterColumn].GetSettings().ColumnId == 0)
                        {
                            extTelegram = this.telegramCollection.GetVisibleItems()[row.Index].GetTelegram();
                            if (extTelegram is ZveiTelegram || extTelegram is ZveiDtmfTelegram)
                            {
                                cellValue = "ZVEI";
                            }
                            else if (extTelegram is FmsTelegram)
                            {
                                cellValue = "FMS";
                            }
                            else if (extTelegram is PocsagTelegram)
                            {
                                cellValue = "POCSAG";
                            }
                        }
                        else
                        {
                            cellValue = Convert.ToString(row.Cells[this.visibleColumns[iterColumn].GetSettings().ColumnId].Value);
                        }
                        Font font = this.configuration.GetPrintFont();
                        RectangleF textDisplayArea = new RectangleF(xPos + totalHeight, yPos, width - 1 - 2 * totalHeight, height);
                        graph.DrawString(cellValue, font, Brushes.Black, textDisplayArea, textFormatColumn);
                        xPos += width;
                    }
                    else
                    {
                        nextColumn = iterColumn;
                        break;
                    }
                }
                yPos += height;
            }
        }
        // Rows are committed only when no columns are left over; otherwise the next page reprints
        // the same rows with the remaining columns.
        if (nextColumn == 0)
        {
            this.curPrintRow = iterPrintIndex;
        }
        this.curPrintColumn = nextColumn;
        this.totPrintedPages++;
        // Example with 50 selected rows, 30 per page and all columns fitting: after page one
        // curPrintRow is 30, so 0 < 30 < 50 requests another page; after page two it is 50 and
        // printing stops. If no row fits at all, curPrintRow stays 0 and no further page is
        // requested.
        printEvent.HasMorePages = (!headerLineDone && this.curPrintRow > 0 && this.curPrintRow < maxPrintIndex) || this.curPrintColumn > 0;
        // Resets the print state, so the next job starts at page 1, row 0, column 0.
        if (!printEvent.HasMorePages)
        {
            this.totPrintedPages = 1;
            this.curPrintRow = 0;
            this.curPrintColumn = 0;
        }
    }

    /// <summary>
    /// Factory callback that gives each websocket connection its own handler bound to this window.
    /// </summary>
    private TelegramSocketHandler CreateSocketHandler()
    {
        return new TelegramSocketHandler(this);
    }

    /// <summary>
    /// Registers this window's web presence: websocket, stream and API handlers on the plugin's web
    /// module, the websocket and stream paths also on the public web server, a page template, an
    /// access rule for Observer accounts under the plugin's rule, a tag rule and a menu link. Web
    /// paths use the trimmed title, while the access and tag paths and the menu label use it as
    /// entered. Example: title "Main " gives paths ending in "Main/ws" but the access path
    /// "/cws/telegram/Main /access". DeleteWebResources must undo each of these.
    /// </summary>
    private void CreateWebResources()
    {
        string windowTitle = this.configuration.WindowTitle;
        string trimmedTitle = this.configuration.WindowTitle.Trim();

        // Method-group factory; the stream and API factories below use lambdas, so each request
        // still gets a fresh controller bound to this window.
        this.socketControllerFactory =
            BosMonWsControllerBase.CreateFactory<TelegramSocketHandler>(this.CreateSocketHandler);

        this.streamControllerFactory =
            BosMonWsControllerBase.CreateFactory(() => new TelegramStreamController(this));

        this.apiControllerFactory =
            BosMonApiControllerBase.CreateFactory(() => new SettingsApiController(this));

        this.telegramsWindowPage = new ResourceTemplatePage(
            "/BosMon/Telegrams/" + trimmedTitle + "/",
            "/cws/telegram/" + windowTitle,
            Assembly.GetExecutingAssembly(),
            ".TelegramsWindow.html");

        this.socketControllerFactory.RegisterHttpHandler(this.plugin.GetWebModule(), "/BosMon/Telegrams/" + trimmedTitle + "/ws");
        this.streamControllerFactory.RegisterHttpHandler(this.plugin.GetWebModule(), "/BosMon/Telegrams/" + trimmedTitle + "/stream");
        this.apiControllerFactory.RegisterHttpHandler(this.plugin.GetWebModule(), "/BosMon/Telegrams/" + trimmedTitle + "/api");
        var httpWebServer = HttpServerPlugin.GetInstance().PublicWebserver;
        this.socketControllerFactory.RegisterWsAtHttpWebServer(httpWebServer, "/BosMon/Telegrams/" + trimmedTitle + "/ws");
        this.streamControllerFactory.RegisterWsAtHttpWebServer(httpWebServer, "/BosMon/Telegrams/" + trimmedTitle + "/stream");
        this.telegramsWindowPage.RegisterHandler(this.plugin.GetWebModule());

        // The listed entries are the actions and paths Observer accounts may reach for this
        // window; the rule inherits from the plugin's rule through Parent.
        this.userManagementAccessRule = new AccessRule(this.configuration.Id, "/cws/telegram/" + windowTitle + "/access",
            [
                "cwsTelegramNew",
                "cwsTelegramQueueClear",
                "cwsTelegramQueueUpdate",
                "cwsTelegramQueueDelete",
                "cwsGetTelegramDetails",
                "DisplayMap",
                "DisplayTelegramInfo",
                "getKeepTelegram",
                "/BosMon/Telegrams/",
                "/cws/fetchWebsocketToken",
                "/cws/flushwebsocket",
                "/BosMon/Telegrams/" + windowTitle + "/api/",
            ], AccountType.Observer)
        {
            Parent = this.plugin.GetAccessRule()
        };
        this.userManagementAccessRule.Register();

        var formSettings = new FormSettings
        {
            Description = this.configuration.WindowTitle,
            Type = 2,
            Url = "/BosMon/Telegrams/" + windowTitle + "/"
        };

        this.userManagementTagRule = new TagRule(this.configuration.Id,
            "/cws/telegram/" + windowTitle,
            new object[] { this.userManagementAccessRule, formSettings },
            null);
        this.userManagementTagRule.Register();

        this.webTelegramsForm = this.plugin.GetWebModule().AddMenuLink("/BosMon/Telegrams/" + trimmedTitle + "/", windowTitle, "telegrams");
    }

    /// <summary>
    /// Each step is checked for null, so this works when CreateWebResources never ran or threw
    /// partway. The fields are not cleared, so the objects stay referenced until CreateWebResources
    /// replaces them.
    /// </summary>
    private void DeleteWebResources()
    {
        if (this.webTelegramsForm is not null)
        {
            this.plugin.GetWebModule().RemoveMenuLink(this.webTelegramsForm);
        }

        this.telegramsWindowPage?.Unregister();

        if (this.socketControllerFactory is not null)
        {
            this.socketControllerFactory.UnregisterHttpHandler();
            this.socketControllerFactory.UnregisterWsFromHttpWebServer();
        }
        if (this.streamControllerFactory is not null)
        {
            this.streamControllerFactory.UnregisterHttpHandler();
            this.streamControllerFactory.UnregisterWsFromHttpWebServer();
        }
        if (this.apiControllerFactory is not null)
        {
            this.apiControllerFactory.UnregisterHttpHandler();
        }

        this.userManagementAccessRule?.Unregister();
        this.userManagementTagRule?.Unregister();
    }

    /// <summary>
    /// Reads the location extension of the telegram at a visible-row index and opens it in every
    /// map window. Returns false when the telegram has no location or no map window exists, so
    /// callers can tell the user.
    /// </summary>
    private bool ShowLocationMaps(int _telegramIndex)
    {
        ILocation targetLocation = this.telegramCollection.GetVisibleItems()[_telegramIndex].GetTelegram().Extensions[TelegramInformationPlugin.TelegramLocationIndex] as ILocation;
        if (targetLocation != null)
        {
            IMapForm[] locationMapsForms = MiscWindowsPlugin.GetInstance().MapsForms;
            if (locationMapsForms != null && locationMapsForms.Length > 0)
            {
                foreach (IMapForm locationMapForm in locationMapsForms)
                {
                    locationMapForm.OpenLocation(targetLocation, true);
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends the telegram at a visible-row index to every information window; returns false when
    /// none exists.
    /// </summary>
    private bool ShowTelegramDetails(int _telegramIndex)
    {
        ITelegramForm[] telegramInficationsForms = MiscWindowsPlugin.GetInstance().TelegramInformationForms;
        if (telegramInficationsForms != null &&
            telegramInficationsForms.Length > 0)
        {
            foreach (ITelegramForm telegramInfomationForm in telegramInficationsForms)
            {
                telegramInfomationForm.ShowTelegram(this.telegramCollection.GetVisibleItems()[_telegramIndex].GetTelegram());
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Modal details dialog for a visible-row index; the using block disposes it after closing.
    /// </summary>
    private void ShowTelegramDetailsDialog(int _telegramIndex)
    {
        ITelegram telegram = this.telegramCollection.GetVisibleItems()[_telegramIndex].GetTelegram();
        using (var detailsDlg = new TelegramDetailsDlg(this.Text, telegram, true))
        {
            detailsDlg.ShowDialog();
        }
    }

    /// <summary>
    /// Opens the filter settings, preselecting the page named by filter when given. On OK it
    /// reapplies everything under a suspended layout: caption, formatting, column visibility and
    /// order, wrap styles, row styles, a collection refresh, header visibility and row count. The
    /// web resources are then rebuilt, because the window title they derive their paths from may
    /// have changed.
    /// </summary>
    public void ShowSettings(string filter)
    {
        System.Windows.Forms.DialogResult dlgResult;
        using (var filterDlg = new FilterPreferencesDialog(this.configuration, filter))
        {
            dlgResult = filterDlg.ShowDialog();
        }
        if (System.Windows.Forms.DialogResult.OK == dlgResult)
        {
            using (var _ = new SuspendResumeLayoutHelper(this.telegramsDataGrid, false))
            {
                this.Filter();
                this.ApplyColumnFormatting();
                this.Telegram_FillShownColumns();
                this.SetColumnProperties();
                this.Retranslate();
                this.telegramCollection.RefreshAll();
                this.UpdateHeaderIfNecessary();
                this.telegramsDataGrid.RowCount = this.telegramCollection.GetCount();
            }
            // Rows are resized only after the layout helper resumed, so heights reflect the final
            // column widths.
            this.telegramsDataGrid.AutoResizeRows();
            this.DeleteWebResources();
            try
            {
                this.CreateWebResources();
            }
            catch (Exception alertExc)
            {
                BosMonMessageBox.Show(alertExc.Message, strings.ErrorRegisteringWebResources);
                BosMonLog.WriteException(LogSeverity.ERROR, strings.Internal, "Web resources", alertExc);
            }
        }

    }

    /// <summary>
    /// Builds the window caption. Example: not an MDI child, title "Main", topic search "abc" gives
    /// TelegramWithColon + "Main" + TopicWithColon + "abc"; an empty search or another mode drops
    /// the topic part, and MDI children omit the prefix.
    /// </summary>
    private void Filter()
    {
        if (this.searchBox.SearchText.Length > 0 && this.searchMode == SearchMode.TOPIC)
        {
            this.Text = (this.IsMdi ? string.Empty : strings.TelegramWithColon) + this.configuration.WindowTitle + strings.TopicWithColon + this.searchBox.SearchText;
        }
        else
        {
            this.Text = (this.IsMdi ? string.Empty : strings.TelegramWithColon) + this.configuration.WindowTitle;
        }
    }

    /// <summary>
    /// Recomputes the row style of every stored telegram, hidden ones included, since secondary
    /// filters or description settings may have changed.
    /// </summary>
    private void Retranslate()
    {
        for (int iterItem = 0; iterItem < this.telegramCollection.GetTotalCount(); iterItem++)
        {
            this.telegramCollection[iterItem].SetCellStyle(this.GetVehicleWithStatusStyle(this.telegramCollection[iterItem].GetTelegram()));
        }
    }

    /// <summary>
    /// Sets text wrapping per display mode. NORMAL wraps only the TEXT column; ALL wraps every
    /// column and gives TEXT the grid default; any other mode wraps nothing. The TEXT column style
    /// is touched only while that column is enabled, and its index is valid only because columns
    /// were created in TelegramColumn order.
    /// </summary>
    private void SetColumnProperties()
    {
        this.telegramsDataGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
        if (this.configuration.GetChannelViews()[(int)TelegramColumn.TEXT].IsEnabled())
        {
            this.telegramsDataGrid.Columns[(int)TelegramColumn.TEXT].DefaultCellStyle = null;
        }
        switch (this.configuration.GetDisplayMode())
        {
            case MainFormConfiguration.DisplayMode.NORMAL:
                {
                    this.telegramsDataGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                    if (this.configuration.GetChannelViews()[(int)TelegramColumn.TEXT].IsEnabled()) { this.telegramsDataGrid.Columns[(int)TelegramColumn.TEXT].DefaultCellStyle = this.rowEntryStyleLineBreak; }
                    break;
                }
            case MainFormConfiguration.DisplayMode.ALL:
                {
                    this.telegramsDataGrid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    if (this.configuration.GetChannelViews()[(int)TelegramColumn.TEXT].IsEnabled()) { this.telegramsDataGrid.Columns[(int)TelegramColumn.TEXT].DefaultCellStyle = null; }
                    break;
                }
        }
    }

    /// <summary>
    /// Walks display positions from 0 upward and, for each, applies display index, visibility and
    /// width from the first column whose configuration claims that position. Enabled ones are
    /// appended to visibleColumns in display order. A column whose primary value matches no
    /// position, or loses to an earlier duplicate, keeps its previous grid settings.
    /// showInitialization stops the display-index handler from writing these moves back.
    /// </summary>
    private void Telegram_FillShownColumns()
    {
        this.showInitialization = true;
        try
        {
            var visibleColumnsSorted = new List<StationConfiguration>();
            for (int displayIndex = 0; displayIndex < this.telegramsDataGrid.Columns.Count; displayIndex++)
            {
                foreach (DataGridViewColumn col in this.telegramsDataGrid.Columns)
                {
                    if (col.Tag is StationConfiguration item)
                    {
                        if (item.GetPrimaryValue() == displayIndex)
                        {
                            col.DisplayIndex = item.GetPrimaryValue();
                            col.Visible = item.IsEnabled();
                            col.Width = item.GetSecondaryValue();
                            if (item.IsEnabled()) { visibleColumnsSorted.Add(item); }
                            break;
                        }
                    }
                }
            }
            this.visibleColumns = visibleColumnsSorted.ToArray();
            this.UpdateDisplayIndexData();
        }
        finally
        {
            this.showInitialization = false;
        }
    }

    /// <summary>
    /// Selection sort on a copy: each pass picks the remaining entry with the smallest primary
    /// value (on ties the later array entry wins, because of "&lt;=") and stores the pass number as
    /// its third value. Example: primary values 5, 2, 9 get third values 1, 0, 2. Picked entries
    /// are set to null so later passes skip them.
    /// </summary>
    private void UpdateDisplayIndexData()
    {
        var newList = (StationConfiguration[])this.visibleColumns.Clone();
        int designedDisplayPos;
        for (int newArrayPos = 0; newArrayPos < newList.Length; newArrayPos++)
        {
            int minDisplayPos = int.MaxValue;
            designedDisplayPos = 0;
            for (int oldArrayPos = 0; oldArrayPos < newList.Length; oldArrayPos++)
            {
                StationConfiguration item = newList[oldArrayPos];
                if (item != null && item.GetPrimaryValue() <= minDisplayPos)
                {
                    minDisplayPos = item.GetPrimaryValue();
                    designedDisplayPos = oldArrayPos;
                }
            }
            newList[designedDisplayPos].SetThirdValue(newArrayPos);
            newList[designedDisplayPos] = null;
        }
    }

    /// <summary>
    /// Marshals itself to the UI thread. Shows the grid when at least one configured source id is
    /// known to the processor; otherwise, including a null or empty list, it shows the link panel,
    /// whose click opens the Sources settings.
    /// </summary>
    private void UpdateHeaderIfNecessary()
    {
        if (base.InvokeRequired)
        {
            _ = BeginInvoke(new Action(this.UpdateHeaderIfNecessary));
            return;
        }

        int[] sourceIds = this.configuration.GetPageNumbers();
        if (sourceIds != null && sourceIds.Length != 0)
        {
            foreach (int sourceId in sourceIds)
            {
                if (TelegramsPlugin.TelegramProcessor.Sources.TryGetValue(sourceId, out ITelegramSource _))
                {
                    this.labelForCreatingLinks.Visible = false;
                    this.telegramsDataGrid.Visible = true;
                    return;
                }
            }
        }

        this.telegramsDataGrid.Visible = false;
        this.labelForCreatingLinks.Visible = true;
    }

    /// <summary>
    /// Header visibility follows GetUseCustomFont and the grid font GetPrintFont. Border style from
    /// the two flags: both true Single, only timestamps SingleHorizontal, only auto refresh
    /// SingleVertical, neither None. The purge timer runs under the same condition as the age check
    /// in TelegramProcessor_TelegramEvent.
    /// </summary>
    private void ApplyColumnFormatting()
    {
        this.telegramsDataGrid.ColumnHeadersVisible = this.configuration.GetUseCustomFont();
        this.telegramsDataGrid.Font = this.configuration.GetPrintFont();
        if (this.configuration.GetShowTimestamps())
        {
            this.telegramsDataGrid.CellBorderStyle = this.configuration.GetAutoRefresh()
                ? DataGridViewCellBorderStyle.Single
                : DataGridViewCellBorderStyle.SingleHorizontal;
        }
        else
        {
            this.telegramsDataGrid.CellBorderStyle = this.configuration.GetAutoRefresh()
                ? DataGridViewCellBorderStyle.SingleVertical
                : DataGridViewCellBorderStyle.None;
        }

        this.timerPurgeQueue.Enabled = this.configuration.GetPrintFooter() && this.configuration.GetMaxTelegramCount() > 0;
    }

    /// <summary>
    /// Picks a row style in priority order: the style tagged on a matching secondary filter, then a
    /// description-based style when GetShowFilteredOnly is set and the telegram carries a status
    /// description, else the default style. The default style has empty colors, so CellFormatting
    /// leaves the grid's own colors.
    /// </summary>
    private DataGridViewCellStyle GetVehicleWithStatusStyle(ITelegram telegram)
    {
        if (this.configuration.GetSecondaryFilters().Matching(telegram, out FilterItem refItem) == FilterList.MATCH.TRUE)
        {
            if (refItem.Tag is DataGridViewCellStyle rowStyle)
            {
                return rowStyle;
            }
        }
        if (this.configuration.GetShowFilteredOnly())
        {
            if (AddTelegramDescriptionsPlugin.TelegramDescriptionIndex >= 0 &&
                telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] is VehicleWithStatusDescription CompleteTelegram &&
                CompleteTelegram.StatusDescription != null)
            {
                return DescriptionStyleCache.GetCellStyle(CompleteTelegram.StatusDescription);
            }
        }

        return this.rowEntryStyleDefault;
    }

    /// <summary>
    /// Adds one column per ColumnDefs entry; the image column is not resizable. Each column's Tag
    /// is the channel view at the same index, linking the grid to the configuration that the
    /// display-index handler, the header menu and Telegram_FillShownColumns use. GetChannelViews()
    /// must hold at least as many entries as ColumnDefs. Each call appends a full set, so it runs
    /// once per form.
    /// </summary>
    private void CreateColumns()
    {
        int columnIndex;
        foreach (ColumnDefinition columnDef in ColumnDefs)
        {
            if (columnDef.ColumnId == 0)
            {
                var imageColumn = new DataGridViewImageColumn();
                columnIndex = this.telegramsDataGrid.Columns.Add(imageColumn);
                this.telegramsDataGrid.Columns[0].Resizable = DataGridViewTriState.False;
            }
            else
            {
                columnIndex = this.telegramsDataGrid.Columns.Add(columnDef.Name, columnDef.DisplayName);
            }
            this.telegramsDataGrid.Columns[columnIndex].Tag = this.configuration.GetChannelViews()[columnIndex];
            this.telegramsDataGrid.Columns[columnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        }
        this.telegramsDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    }

    /// <summary>
    /// Makes the visible column with the highest display index fill the remaining width and fixes
    /// all others. Example: visible display indexes 0, 3 and 7 make the column at 7 fill. If no
    /// visible column has a display index above 0, column 0 is the fill column.
    /// </summary>
    private void UpdateFillColumn()
    {
        int fillColumn = 0;
        int maxDisplayIndex = 0;
        for (int i = 0; i < this.telegramsDataGrid.Columns.Count; i++)
        {
            this.telegramsDataGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            if (this.telegramsDataGrid.Columns[i].Visible && this.telegramsDataGrid.Columns[i].DisplayIndex > maxDisplayIndex)
            {
                fillColumn = i;
                maxDisplayIndex = this.telegramsDataGrid.Columns[i].DisplayIndex;
            }
        }
        this.telegramsDataGrid.Columns[fillColumn].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    }

    /// <summary>
    /// Collects the views first, because each removal shifts the row indexes. Afterwards the lowest
    /// formerly selected index is selected again if it still exists. Example: rows 3, 4 and 7
    /// selected; after removal row 3 shows what was row 5 and is selected.
    /// </summary>
    private void DeleteSelectedTelegrams()
    {
        int firstIndex = -1;
        var selectedItems = new List<ITelegramView>(this.telegramsDataGrid.SelectedRows.Count);
        foreach (DataGridViewRow row in this.telegramsDataGrid.SelectedRows)
        {
            if (row.Index < firstIndex || firstIndex < 0)
            {
                firstIndex = row.Index;
            }
            selectedItems.Add(this.telegramCollection.GetVisibleItems()[row.Index]);
        }
        this.telegramsDataGrid.ClearSelection();
        foreach (ITelegramView item in selectedItems)
        {
            this.telegramCollection.Remove(item);
        }
        if (firstIndex >= 0 && firstIndex < this.telegramsDataGrid.Rows.Count)
        {
            this.telegramsDataGrid.Rows[firstIndex].Selected = true;
        }
        this.telegramsDataGrid.Refresh();
    }

    /// <summary>
    /// Raised by the telegram processor, possibly off the UI thread. The checks run in order and
    /// each return drops the telegram for this window only.
    /// </summary>
    private void TelegramProcessor_TelegramEvent(object sender, TelegramEventArgs e)
    {
        // Only telegrams from the configured sources are taken; with no source list the window
        // receives nothing.
        int[] sourceIds = this.configuration.GetPageNumbers();
        if (sourceIds == null)
        {
            return;
        }
        if (Array.IndexOf(sourceIds, e.Telegram.SourceId) < 0)
        {
            return;
        }
        // Telegrams carrying flag 1 are taken only when GetHasSavedLayout is true.
        if (!this.configuration.GetHasSavedLayout() && e.Telegram.IsFlagSet(1u))
        {
            return;
        }
        // A ZveiTelegram is dropped when GetWrapLines is true, a ZveiDtmfTelegram when it is
        // false.
        if (e.Telegram is ZveiTelegram && this.configuration.GetWrapLines())
        {
            return;
        }
        if (e.Telegram is ZveiDtmfTelegram && !this.configuration.GetWrapLines())
        {
            return;
        }
        // GetMaxTelegramCount is read as a number of seconds. Example: 3600 drops telegrams whose
        // Timestamp is more than one hour, in DateTime ticks, before now; the purge timer applies
        // the same rule to stored rows.
        if (this.configuration.GetPrintFooter() && this.configuration.GetMaxTelegramCount() > 0)
        {
            long oldestTimestamp = DateTime.Now.Ticks - this.configuration.GetMaxTelegramCount() * TimeSpan.TicksPerSecond;
            if (e.Telegram.Timestamp < oldestTimestamp)
            {
                return;
            }
        }
        // Without a primary filter list every telegram passes; otherwise any result outside the
        // three accepted values drops it.
        if (this.configuration.GetPrimaryFilters() != null)
        {
            FilterList.MATCH match = this.configuration.GetPrimaryFilters().Matching(e.Telegram);
            if (match != MatchNone && match != FilterList.MATCH.TRUE && match != MatchForced)
            {
                return;
            }
        }

        // Types that CreateTelegramView does not handle are dropped before any event fires.
        ITelegramView item = this.CreateTelegramView(e.Telegram);
        if (item == null)
        {
            return;
        }

        // Both events fire on the processor's thread, before the row is queued for display.
        this.newTelegramEvent?.Invoke(this, e.Telegram);
        this.TelegramProcessedEvent?.Invoke(this, item);
        this.UpdateItem(item);
        // Sets flag 0x20000000 on the telegram object itself, so anything else holding the same
        // telegram sees it.
        if (this.configuration.GetPrintHeader())
        {
            e.Telegram.SetFlag(0x20000000u);
        }
    }

    /// <summary>
    /// Type checks run in this order and the first match wins, so a telegram matching several types
    /// gets the earliest view. Each view stores the style computed now; Retranslate recomputes it
    /// later. Unhandled types return null.
    /// </summary>
    private ITelegramView CreateTelegramView(ITelegram telegram)
    {
        if (telegram is ZveiTelegram zveiTelegram)
        {
            return new ZveiRowPresenter(this.configuration, this.GetVehicleWithStatusStyle(telegram), zveiTelegram);
        }
        if (telegram is ZveiDtmfTelegram dtmfTelegram)
        {
            return new DtmfRowPresenter(this.configuration, this.GetVehicleWithStatusStyle(telegram), dtmfTelegram);
        }
        if (telegram is FmsTelegram fmsTelegram)
        {
            return new VehicleStatusCell(this.configuration, this.GetVehicleWithStatusStyle(telegram), fmsTelegram);
        }
        if (telegram is PocsagTelegram pocsagTelegram)
        {
            return new PocsagRowPresenter(this.configuration, this.GetVehicleWithStatusStyle(telegram), pocsagTelegram);
        }
        if (telegram is SdsStatusTelegram sdsStatusTelegram)
        {
            return new SdsStatusRow(this.configuration, this.GetVehicleWithStatusStyle(telegram), sdsStatusTelegram);
        }
        if (telegram is SdsMessageTelegram sdsMessageTelegram)
        {
            return new SdsMessageItem(this.configuration, this.GetVehicleWithStatusStyle(telegram), sdsMessageTelegram);
        }
        if (telegram is SdsLocationTelegram sdsLocationTelegram)
        {
            return new SdsLocationRowPresenter(this.configuration, this.GetVehicleWithStatusStyle(telegram), sdsLocationTelegram);
        }
        if (telegram is SdsTelegram sdsTelegram)
        {
            return new SdsTelegramRow(this.configuration, this.GetVehicleWithStatusStyle(telegram), sdsTelegram);
        }
        if (telegram is StatusTelegram vehicleStatusTelegram)
        {
            return new VehicleStatusRow(this.configuration, this.GetVehicleWithStatusStyle(telegram), vehicleStatusTelegram);
        }
        if (telegram is LocationTelegram locationTelegram)
        {
            return new LocationRow(this.configuration, this.GetVehicleWithStatusStyle(telegram), locationTelegram);
        }

        return null;
    }

    /// <summary>
    /// Works in two passes. Called with an item, it queues the item in the collection and raises
    /// the plugin event; off the UI thread it then posts itself with null to the UI thread. The
    /// UI-thread pass flushes all queued items into view and shifts scroll position and selection.
    /// Called with null it only flushes. During shutdown an incoming item is disposed if
    /// disposable, and nothing is queued.
    /// </summary>
    private void UpdateItem(ITelegramView item)
    {
        int screenFirstRow;
        DataGridViewSelectedRowCollection i_oldSelection;
        int i_iterSelection;

        if (this.shutingDown || this.IsDisposed)
        {
            if (item is IDisposable disposableItem)
            {
                disposableItem.Dispose();
            }
            return;
        }

        if (item is not null)
        {
            this.telegramCollection.Enqueue(item);
            this.plugin.GetEventProcessor().RaiseTelegramProcessed(this, item);
        }

        if (base.InvokeRequired)
        {
            try
            {
                // Every hundredth call (counter 0, 100, 200 and so on) uses the blocking Invoke,
                // making the producing thread wait for the UI thread and bounding the number of
                // queued BeginInvoke calls.
                int updateCounter = this.updateItemCounter;
                this.updateItemCounter = updateCounter + 1;

                if ((updateCounter % 100) == 0)
                {
                    _ = Invoke(new Action<ITelegramView>(this.UpdateItem), new object[] { null });
                }
                else
                {
                    _ = BeginInvoke(new Action<ITelegramView>(this.UpdateItem), new object[] { null });
                }
            }
            catch (InvalidOperationException) when (this.shutingDown || this.IsDisposed)
            {
                //ignore
            }
            return;
        }

        try
        {
            // Scroll position and selection are read before the flush changes the rows.
            screenFirstRow = this.telegramsDataGrid.FirstDisplayedScrollingRowIndex;
            i_oldSelection = this.telegramsDataGrid.SelectedRows;
            // Zero means an earlier UI pass already flushed this item together with others, so
            // nothing changes on screen.
            if (this.telegramCollection.FlushPending() == 0)
            {
                return;
            }
            // When the user has scrolled away from the first row, the view moves down by one row,
            // as does the selection below, whatever count FlushPending returned.
            if (screenFirstRow > 0)
            {
                this.telegramsDataGrid.FirstDisplayedScrollingRowIndex = screenFirstRow + 1;
            }

            // A single selection on row 0 is left on row 0; otherwise the selection shifts.
            if (this.telegramsDataGrid.SelectedRows.Count > 1 || (this.telegramsDataGrid.SelectedRows.Count > 0 && this.telegramsDataGrid.SelectedRows[0].Index > 0))
            {
                // All old rows are cleared first and the following rows selected afterwards, so
                // each selected row moves down by one whatever the order of the collection. Rows
                // shifted past the end are dropped from the selection.
                for (i_iterSelection = i_oldSelection.Count - 1; i_iterSelection >= 0; i_iterSelection--)
                {
                    if (i_oldSelection[i_iterSelection].Index < this.telegramsDataGrid.Rows.Count)
                    {
                        this.telegramsDataGrid.Rows[i_oldSelection[i_iterSelection].Index].Selected = false;
                    }
                }

                for (i_iterSelection = i_oldSelection.Count - 1; i_iterSelection >= 0; i_iterSelection--)
                {
                    if (i_oldSelection[i_iterSelection].Index + 1 < this.telegramsDataGrid.Rows.Count)
                    {
                        this.telegramsDataGrid.Rows[i_oldSelection[i_iterSelection].Index + 1].Selected = true;
                    }
                }
            }

            // Resizes only displayed rows for speed and leaves a full resize for the next Scroll
            // event.
            this.telegramsDataGrid.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
            this.scrolling = true;
        }
        catch (Exception ex)
        {
            BosMonLog.WriteLine(LogSeverity.ERROR, strings.Internal, strings.InvalidOperationException,
                strings.ErrorWhileProcessingNewTelegram + ex.Message + ": " + ex.StackTrace);
        }
    }

    /// <summary>
    /// On the system close command (low four bits masked off before comparing) the grid layout is
    /// suspended once, so closing does no relayout work; BosMonMdiForm_Resize resumes it if the
    /// form stays shown, for example after a cancelled close. For message 0x201 the form takes
    /// focus when it lacks it.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case 0x112: // WM_SYSCOMMAND
                if ((m.WParam.ToInt32() & 0xFFF0) == 0xF060) // SC_CLOSE IS TRUE
                {
                    if (!this.suspended)
                    {
                        this.telegramsDataGrid.SuspendLayout();
                        this.suspended = true;
                    }
                }
                break;

            case 0x201:
                if (!this.Focused) { this.Focus(); }
                break;
        }

        base.WndProc(ref m); // Callt die Basis Methode auf.
    }

    #endregion Methodes

    #region Administration Functions

    /// <summary>
    /// Column sizes are computed once per job; a failure is shown in an error box instead of
    /// escaping into the print loop.
    /// </summary>
    private void PrintDoc_BeginPrint(object sender, PrintEventArgs e)
    {
        try
        {
            this.CalculatePrintColumnSizes();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Errors while drawing a page are shown in an error box rather than thrown out of the print
    /// loop.
    /// </summary>
    private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
    {
        try
        {
            this.PrintDocPrintPage(e);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Skipped when an earlier handler cancelled the close. shutingDown is set first, so UpdateItem
    /// calls still in flight drop their items; then all outside subscriptions and web resources are
    /// removed. The designer's FormClosed handler then clears the collection.
    /// </summary>
    private void MdiForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (!e.Cancel)
        {
            this.shutingDown = true;
            TelegramsPlugin.TelegramProcessor.TelegramEvent -= this.TelegramProcessor_TelegramEvent;
            TelegramsPlugin.TelegramProcessor.Sources.CollectionChanged -= this.TelegramProcessors_SourcesUpdate;
            this.mainFrm.Resize -= this.MainFrmStateChanged;
            AddTelegramDescriptionsPlugin.OnAction -= this.AddTelegramDescriptionsPluginAction;
            AddTelegramDescriptionsPlugin.OnModified -= this.AddTelegramDescriptionsPluginChanged;
            this.DeleteWebResources();
        }
    }

    /// <summary>
    /// Runs on Load. Order matters: columns must exist before formatting, wrap styles, visibility
    /// and fill column are applied. The height change of one pixel and back forces a layout pass.
    /// The processor subscription comes only after the grid is ready, so no telegram arrives before
    /// its columns exist.
    /// </summary>
    private void MainForm_Shown(object sender, EventArgs e)
    {
        // Fills the panel text and centres it by selecting all, setting alignment, then
        // deselecting.
        this.linkLabel.Text = "BosMon by ";
        this.linkLabel.InsertText("GARLEREN", this.linkLabel.Text.Length - 1);
        this.linkLabel.SelectAll();
        this.linkLabel.SelectionAlignment = HorizontalAlignment.Center;
        this.linkLabel.DeselectAll();

        this.CreateColumns();
        // Apply Window Title
        this.Filter();

        // Apply colum data
        this.ApplyColumnFormatting();
        this.SetColumnProperties();
        this.Telegram_FillShownColumns();
        this.UpdateFillColumn();
        this.UpdateHeaderIfNecessary();

        // Apply DataGridView Size
        this.telegramsDataGrid.Height -= 1;
        this.telegramsDataGrid.Height += 1;
        this.telegramsDataGrid.Refresh();

        TelegramsPlugin.TelegramProcessor.TelegramEvent += this.TelegramProcessor_TelegramEvent;
        TelegramsPlugin.TelegramProcessor.Sources.CollectionChanged += this.TelegramProcessors_SourcesUpdate;
        this.mainFrm.Resize += this.MainFrmStateChanged;
        // If the main window is already minimized, the first restore triggers one relayout in
        // MainFrmStateChanged.
        this.lastMainFrmSate = this.mainFrm.WindowState;
        if (this.lastMainFrmSate == FormWindowState.Minimized)
        {
            this.suspendScrollingAfterMainFrmMinimization = true;
        }

        // A failed web registration is only shown here; loading continues.
        try
        {
            this.CreateWebResources();
        }
        catch (Exception alertExc)
        {
            BosMonMessageBox.Show(alertExc.Message, strings.ErrorRegisteringWebResources);
        }

        // Set after setup, so ColumnWidthChanged events during setup do not overwrite saved
        // widths; clearing showInitialization lets the display-index handler write user moves
        // back.
        this.initialized = true;
        this.showInitialization = false;

        // Grid data errors are logged with window, column and row, and suppressed so the grid does
        // not throw.
        this.telegramsDataGrid.DataError += (_, args) =>
        {
            var exceptionText = "Window: " + this.configuration.WindowTitle + "; Column: " + args.ColumnIndex.ToString() + "; Row: " + args.RowIndex.ToString() + "; Context: " + args.ToString() + "; Exception: " + args.Exception.ToString();
            BosMonLog.WriteLine(LogSeverity.ERROR, strings.Internal, strings.DatagridviewDataException, exceptionText);
            args.ThrowException = false;
        };

        // OnAction is subscribed before reading the current state, then OnModified, so a state
        // change in between still reaches this form.
        AddTelegramDescriptionsPlugin.OnAction += this.AddTelegramDescriptionsPluginAction;
        this.addTelegramDescriptionStateAvailable = (AddTelegramDescriptionsPlugin.AddTelegramDescriptionsState == AddTelegramDescriptionsState.EDITING);
        AddTelegramDescriptionsPlugin.OnModified += this.AddTelegramDescriptionsPluginChanged;
    }

    /// <summary>
    /// A source appearing or disappearing can switch between grid and link panel;
    /// UpdateHeaderIfNecessary marshals itself to the UI thread, while RefreshAll runs on the
    /// caller's thread.
    /// </summary>
    private void TelegramProcessors_SourcesUpdate(object sender, NotifyCollectionChangedEventArgs<ITelegramSource> e)
    {
        this.UpdateHeaderIfNecessary();
        this.telegramCollection.RefreshAll();
    }

    /// <summary>
    /// Marshals to the UI thread. STOP ends the editing state, repaints and, unless the display
    /// mode is NONE, resizes displayed rows. START sets the state, so OnModified events are ignored
    /// until STOP.
    /// </summary>
    private void AddTelegramDescriptionsPluginAction(object sender, DescriptionsActionEventArgs _e)
    {
        if (base.InvokeRequired)
        {
            _ = BeginInvoke(new DescriptionsActionHandler(this.AddTelegramDescriptionsPluginAction), sender, _e);
            return;
        }

        if (_e.Action == DescriptionsActionEventArgs.ACTIONS.STOP)
        {
            this.addTelegramDescriptionStateAvailable = false;
            this.telegramsDataGrid.Invalidate();
            if (this.configuration.GetDisplayMode() != MainFormConfiguration.DisplayMode.NONE)
            {
                this.scrolling = true;
                this.telegramsDataGrid.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
            }
        }
        else if (_e.Action == DescriptionsActionEventArgs.ACTIONS.START)
        {
            this.addTelegramDescriptionStateAvailable = true;
        }
    }

    /// <summary>
    /// Ignored while editing, while shutting down, or before the handle exists, since BeginInvoke
    /// needs a handle. Modes other than NONE resize displayed rows because description text may
    /// change row height; NONE only repaints.
    /// </summary>
    private void AddTelegramDescriptionsPluginChanged(object sender, DescriptionsModifiedEventArgs _e)
    {
        if (this.addTelegramDescriptionStateAvailable || this.shutingDown || !this.IsHandleCreated)
        {
            return;
        }

        if (base.InvokeRequired)
        {
            try
            {
                _ = BeginInvoke(new DescriptionModifiedHandler(this.AddTelegramDescriptionsPluginChanged), sender, _e);
            }
            catch (InvalidOperationException) when (this.shutingDown || this.IsDisposed)
            {
                //ignore
            }

            return;
        }

        if (this.configuration.GetDisplayMode() != MainFormConfiguration.DisplayMode.NONE)
        {
            this.scrolling = true;
            this.telegramsDataGrid.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
        }
        else
        {
            this.telegramsDataGrid.Invalidate();
        }
    }

    /// <summary>
    /// Copies only non-empty colors from the row's stored style, so rows with the default style
    /// keep the grid's colors.
    /// </summary>
    private void TelegramsDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        if (!ignoreddGridCellValueNeeded)
        {
            DataGridViewCellStyle rowStyle = this.telegramCollection.GetVisibleItems()[e.RowIndex].GetCellStyle();
            if (!rowStyle.BackColor.IsEmpty)
            {
                e.CellStyle.BackColor = rowStyle.BackColor;
            }
            if (!rowStyle.ForeColor.IsEmpty)
            {
                e.CellStyle.ForeColor = rowStyle.ForeColor;
            }
        }
    }

    /// <summary>
    /// Virtual-mode cell source. The column index is cast to TelegramColumn, which holds because
    /// CreateColumns added columns in that order. Each column reads a fixed text field of the view,
    /// and the fields do not follow column order; for example SOURCE_01 reads field 13 while
    /// SOURCE_03 reads field 11. An unmatched index leaves the value null.
    /// </summary>
    private void TelegramDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
        if (this.ignoreddGridCellValueNeeded)
        {
            return;
        }

        ITelegramView item = this.telegramCollection.GetVisibleItems()[e.RowIndex];
        switch ((TelegramColumn)e.ColumnIndex)
        {
            case TelegramColumn.INDEX:
                e.Value = item.GetPreviewImage();
                break;
            case TelegramColumn.TIMESTAMP:
                e.Value = item.GetTextField01();
                break;
            case TelegramColumn.TYPE:
                e.Value = item.GetTextField05();
                break;
            case TelegramColumn.ADDRESS:
                e.Value = item.GetTextField06();
                break;
            case TelegramColumn.ADDRESSEE:
                e.Value = item.GetTextField09();
                break;
            case TelegramColumn.SENDER:
                e.Value = item.GetTextField10();
                break;
            case TelegramColumn.SOURCE_01:
                e.Value = item.GetTextField13();
                break;
            case TelegramColumn.SOURCE_02:
                e.Value = item.GetTextField14();
                break;
            case TelegramColumn.SOURCE_03:
                e.Value = item.GetTextField11();
                break;
            case TelegramColumn.SOURCE_04:
                e.Value = item.GetTextField12();
                break;
            case TelegramColumn.SOURCE_05:
                e.Value = item.GetTextField15();
                break;
            case TelegramColumn.SOURCE_06:
                e.Value = item.GetTextField16();
                break;
            case TelegramColumn.SOURCE_07:
                e.Value = item.GetTextField17();
                break;
            case TelegramColumn.SOURCE_08:
                e.Value = item.GetTextField18();
                break;
            case TelegramColumn.SOURCE_09:
                e.Value = item.GetTextField19();
                break;
            case TelegramColumn.SOURCE_10:
                e.Value = item.GetTextField20();
                break;
            case TelegramColumn.POCSAG_ADDRESS:
                e.Value = item.GetTextField22();
                break;
            case TelegramColumn.POCSAG_FUNCTIONBITS:
                e.Value = item.GetTextField21();
                break;
            case TelegramColumn.VEHICLE_STATUS:
                e.Value = item.GetTextField07();
                break;
            case TelegramColumn.VEHICLE_STATUS_DESCRIPTION:
                e.Value = item.GetTextField08();
                break;
            case TelegramColumn.TEXT:
                e.Value = item.GetTextField23();
                break;
            case TelegramColumn.VEHICLE_INFORMATIONS:
                e.Value = item.GetTextField24();
                break;
            case TelegramColumn.VEHICLE_LOCATIONS:
                e.Value = item.GetTextField25();
                break;
            case TelegramColumn.VEHICLE_DESTINATIONS:
                e.Value = item.GetTextField26();
                break;
            case TelegramColumn.VEHICLE_OPERATORS:
                e.Value = item.GetTextField27();
                break;
            case TelegramColumn.SDS_STATUS:
                e.Value = item.GetTextField28();
                break;
            case TelegramColumn.SDS_STATUS_DESCRIPTION:
                e.Value = item.GetTextField29();
                break;
            case TelegramColumn.SDS_TYPE:
                e.Value = item.GetTextField30();
                break;
            case TelegramColumn.ISSI:
                e.Value = item.GetTextField04();
                break;
            case TelegramColumn.GSSI:
                e.Value = item.GetTextField03();
                break;
            case TelegramColumn.DESCRIPTION:
                e.Value = item.GetTextField31();
                break;
            case TelegramColumn.STATUS_DESCRIPTION:
                e.Value = item.GetTextField32();
                break;
        }
    }

    /// <summary>
    /// Cell editing is always cancelled.
    /// </summary>
    private void TelegramDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
        e.Cancel = true;
    }

    /// <summary>
    /// Ignores header clicks (row -1) and rows outside the visible count. No modifier uses the
    /// primary mode flags, Ctrl alone the secondary ones, any other combination does nothing. Flags
    /// are tested in order details, map, information, and only the first set one acts. Example:
    /// ShowMap plus ShowInformation opens only the maps.
    /// </summary>
    private void TelegramDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.RowIndex >= this.telegramCollection.GetCount())
        {
            return;
        }

        ChannelFlags actions = ChannelFlags.None;
        if (Control.ModifierKeys == Keys.None)
        {
            actions = this.plugin.GetConfigStorage().GetPrimaryMode();
        }
        else if (Control.ModifierKeys == Keys.Control)
        {
            actions = this.plugin.GetConfigStorage().GetSecondaryMode();
        }

        if ((actions & ChannelFlags.ShowDetails) == ChannelFlags.ShowDetails)
        {
            this.ShowTelegramDetailsDialog(e.RowIndex);
            return;
        }
        if ((actions & ChannelFlags.ShowMap) == ChannelFlags.ShowMap)
        {
            _ = this.ShowLocationMaps(e.RowIndex);
            return;
        }
        if ((actions & ChannelFlags.ShowInformation) == ChannelFlags.ShowInformation)
        {
            _ = this.ShowTelegramDetails(e.RowIndex);
        }
    }

    /// <summary>
    /// A right click on any header opens the column chooser at the mouse position.
    /// </summary>
    private void TelegramDataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            this.contextMenuBSWheader.Show(Control.MousePosition);
        }
    }

    /// <summary>
    /// A right click on a cell opens the row menu; its items act on SelectedRows.
    /// </summary>
    private void TelegramDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            this.contextMenuStrip.Show(Control.MousePosition);
        }
    }

    /// <summary>
    /// Removes from the end so indexes not yet visited stay valid, and disposes each removed item.
    /// </summary>
    private static void ClearMenuItems(ToolStripItemCollection items)
    {
        for (int i = items.Count - 1; i >= 0; i--)
        {
            ToolStripItem item = items[i];
            items.RemoveAt(i);
            item.Dispose();
        }
    }

    /// <summary>
    /// Rebuilt on every opening: one item per ColumnDefs entry, checked when its channel view is
    /// enabled and tagged with it. The designer's ItemClicked handler toggles the tagged view and
    /// reapplies the columns. The designer-made item is disposed on the first opening.
    /// </summary>
    private void ContextMenuBSWheader_Opening(object sender, CancelEventArgs e)
    {
        ClearMenuItems(this.contextMenuBSWheader.Items);
        for (int i = 0; i < ColumnDefs.Length; i++)
        {
            var columnItem = new ToolStripMenuItem(ColumnDefs[i].Name)
            {
                Tag = this.configuration.GetChannelViews()[i],
                Checked = this.configuration.GetChannelViews()[i].IsEnabled()
            };
            this.contextMenuBSWheader.Items.Add(columnItem);
        }
    }

    /// <summary>
    /// The default button is No. On Yes it removes all stored telegrams, including those hidden by
    /// the search filter.
    /// </summary>
    private void ClearQueueToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (System.Windows.Forms.DialogResult.Yes == BosMonMessageBox.Show("Should the queue be cleared?", "Clear queue", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
        {
            this.telegramCollection.RemoveRange(0, this.telegramCollection.GetTotalCount());
        }
    }

    /// <summary>
    /// Items other than the delete ones are made visible only for exactly one selected row, so
    /// SelectedRows[0] is the target. For SDS telegrams the simple dialog is addressed to the
    /// telegram's address; for other telegrams the general dialog is prefilled with text field 23,
    /// the TEXT column's field.
    /// </summary>
    private void TelegramDataGridView_ContextMenuStrip_Click(object sender, ToolStripItemClickedEventArgs e)
    {
        if (e.ClickedItem == this.deleteSelectedTelegramToolStripMenuItem || e.ClickedItem == this.deleteSelectedTelegramsToolStripMenuItem)
        {
            this.DeleteSelectedTelegrams();
            return;
        }
        if (e.ClickedItem == this.openTelegramDetailsToolStripMenuItem)
        {
            this.ShowTelegramDetailsDialog(this.telegramsDataGrid.SelectedRows[0].Index);
            return;
        }
        if (e.ClickedItem == this.openLocationToolStripMenuItem)
        {
            if (!this.ShowLocationMaps(this.telegramsDataGrid.SelectedRows[0].Index))
            {
                BosMonMessageBox.Show("No map window is available.");
            }
        }
        else if (e.ClickedItem == this.openInformationToolStripMenuItem)
        {
            if (!this.ShowTelegramDetails(this.telegramsDataGrid.SelectedRows[0].Index))
            {
                BosMonMessageBox.Show("No information window is available.");
            }
        }
        else if (e.ClickedItem == this.sendSDStoTetraPortToolStripMenuItem)
        {
            ITelegram telegram = this.telegramCollection.GetVisibleItems()[this.telegramsDataGrid.SelectedRows[0].Index].GetTelegram();
            if (telegram is SdsTelegram)
            {
                using (var sdsMessageDlg = new SimpleSendSdsDlg(new string[] { telegram.Address }))
                {
                    sdsMessageDlg.ShowDialog();
                }
            }
            else
            {
                using (var sendSdsDlg = new SendSdsDlg(null, this.telegramCollection.GetVisibleItems()[this.telegramsDataGrid.SelectedRows[0].Index].GetTextField23()))
                {
                    sendSdsDlg.ShowDialog();
                }
            }
        }
    }

    /// <summary>
    /// The template comes from the clicked item's Tag; a null template or a non-SDS telegram sends
    /// nothing. The default SDS port is requested before these checks. The message goes to the
    /// telegram's address through a wait dialog.
    /// </summary>
    private async void SendSDSTemplateToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        ITetraPort sdsPort = TetraInputPlugin.RequireSdsDefaultPort();
        var template = (SdsTemplate)e.ClickedItem.Tag;
        ITelegram telegram = this.telegramCollection.GetVisibleItems()[this.telegramsDataGrid.SelectedRows[0].Index].GetTelegram();
        if (template != null && telegram is SdsTelegram)
        {
            await TetraUIPlugin.SendMessageWithWaitDialogAsync(sdsPort.Sds, telegram.Address, template.MessageType, template.Text);
        }
    }

    /// <summary>
    /// Hides every item, then shows them by selection count. One row: delete and details always;
    /// information and location only when such windows exist, location also needing a location
    /// extension; send only when TETRA ports exist; templates are rebuilt and shown only for SDS
    /// telegrams, and only once a template is added. Several rows: bulk delete only. No selection:
    /// nothing.
    /// </summary>
    private void TelegramDataGridView_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
        ITelegramForm[] informationForms = MiscWindowsPlugin.GetInstance().TelegramInformationForms;
        IMapForm[] mapForms = MiscWindowsPlugin.GetInstance().MapsForms;

        this.sendSDSTemplateToolStripMenuItem.Visible = false;
        this.sendSDStoTetraPortToolStripMenuItem.Visible = false;
        this.openLocationToolStripMenuItem.Visible = false;
        this.deleteSelectedTelegramToolStripMenuItem.Visible = this.openTelegramDetailsToolStripMenuItem.Visible = this.openInformationToolStripMenuItem.Visible = false;
        this.deleteSelectedTelegramsToolStripMenuItem.Visible = false;

        if (this.telegramsDataGrid.SelectedRows.Count == 1)
        {
            this.deleteSelectedTelegramToolStripMenuItem.Visible = true;
            this.openTelegramDetailsToolStripMenuItem.Visible = true;
            this.openInformationToolStripMenuItem.Visible = informationForms != null && informationForms.Length != 0;
            this.openLocationToolStripMenuItem.Visible = mapForms != null && mapForms.Length != 0 &&
                this.telegramCollection.GetVisibleItems()[this.telegramsDataGrid.SelectedRows[0].Index].GetTelegram().Extensions[TelegramInformationPlugin.TelegramLocationIndex] is ILocation;

            ITetraPort[] ports = TetraInputPlugin.Ports;
            if (ports == null || ports.Length == 0)
            {
                return;
            }

            this.sendSDStoTetraPortToolStripMenuItem.Visible = true;
            var templates = TetraInputPlugin.SdsTemplates;
            ClearMenuItems(this.sendSDSTemplateToolStripMenuItem.DropDownItems);
            if (templates == null || !(this.telegramCollection.GetVisibleItems()[this.telegramsDataGrid.SelectedRows[0].Index].GetTelegram() is SdsTelegram))
            {
                return;
            }

            foreach (SdsTemplate template in templates)
            {
                var templateItem = new ToolStripMenuItem(template.ShortDescription) { Tag = template };
                this.sendSDSTemplateToolStripMenuItem.DropDownItems.Add(templateItem);
                this.sendSDSTemplateToolStripMenuItem.Visible = true;
            }
        }
        else if (this.telegramsDataGrid.SelectedRows.Count > 1)
        {
            this.deleteSelectedTelegramsToolStripMenuItem.Visible = true;
        }
    }

    /// <summary>
    /// Saves a changed width into the column's channel view only after setup and before shutdown,
    /// so neither startup nor closing overwrite saved widths. Rows are resized because wrapped text
    /// height depends on column width.
    /// </summary>
    private void TelegramsDataGrid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (!this.shutingDown && this.initialized)
        {
            this.configuration.GetChannelViews()[e.Column.Index].SetSecondaryValue(e.Column.Width);
        }
        this.telegramsDataGrid.AutoResizeRows();
    }

    /// <summary>
    /// Runs the full resize left pending by UpdateItem once, on the first scroll afterward.
    /// </summary>
    private void TelegramsDataGrid_Scroll(object sender, ScrollEventArgs e)
    {
        if (this.scrolling)
        {
            this.scrolling = false;
            this.telegramsDataGrid.AutoResizeRows();
        }
    }

    /// <summary>
    /// Raised through the form's FormDeleting event; removes this window's section from the config
    /// storage.
    /// </summary>
    private void BtnDelete_Click(object sender, EventArgs e)
    {
        this.plugin.GetConfigStorage().RemoveSection(this.configuration);
    }

    /// <summary>
    /// Hides the search box, drops the filter so all stored telegrams are visible again, and
    /// restores the caption.
    /// </summary>
    private void SearchBox_CloseClick(object sender, EventArgs e)
    {
        this.searchBox.Visible = false;
        this.searchMode = SearchMode.NONE;
        this.telegramsDataGrid.SuspendLayout();
        this.telegramCollection.ApplyFilter(null);
        this.telegramsDataGrid.RowCount = this.telegramCollection.GetCount();
        this.telegramsDataGrid.ResumeLayout();
        this.Filter();
    }

    /// <summary>
    /// Reaches the form before the grid because KeyPreview is on. Ctrl+F opens the search in TOPIC
    /// mode with empty text, which the designer's SearchTextChanged handler then applies as a
    /// filter.
    /// </summary>
    private void DataGridView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.Control && e.KeyCode == System.Windows.Forms.Keys.F)
        {
            this.searchMode = SearchMode.TOPIC;
            this.searchBox.Visible = true;
            this.searchBox.Topic = "Hit to search";
            this.searchBox.SearchText = string.Empty;
            this.searchBox.Focus();
            this.Filter();
            e.Handled = true;
        }
    }

    /// <summary>
    /// The link panel appears only when no configured source exists, so it opens the settings on
    /// the Sources page.
    /// </summary>
    private void LinkLabel_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        this.ShowSettings("Sources");
    }

    /// <summary>
    /// Acts once: only on the first restore from minimized and only when the form loaded while the
    /// main window was minimized; the state is recorded on every resize.
    /// </summary>
    private void MainFrmStateChanged(object sender, EventArgs e)
    {
        //This is a workaround to fix the datagridview which does not suspend auto row resizing when the mdichild is minimized

        if (this.suspendScrollingAfterMainFrmMinimization && this.lastMainFrmSate == FormWindowState.Minimized && mainFrm.WindowState != FormWindowState.Minimized)
        {
            this.telegramsDataGrid.Height -= 1;
            this.telegramsDataGrid.Height += 1;
            this.telegramsDataGrid.Refresh();
            this.suspendScrollingAfterMainFrmMinimization = false;
        }

        this.lastMainFrmSate = this.mainFrm.WindowState;
    }

    /// <summary>
    /// Resumes the grid layout suspended on a system close once the form is visible and not
    /// minimized, for example after a cancelled close.
    /// </summary>
    private void BosMonMdiForm_Resize(object sender, EventArgs e)
    {
        if (this.WindowState != FormWindowState.Minimized && suspended)
        {
            this.telegramsDataGrid.ResumeLayout();
            this.suspended = false;
        }
    }

    /// <summary>
    /// Delete removes the selected rows. Enter opens details only for exactly one selected row, but
    /// is marked handled either way, so the grid does not move to the next row.
    /// </summary>
    private void TelegramDataGridView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == System.Windows.Forms.Keys.Delete)
        {
            this.DeleteSelectedTelegrams();
            e.Handled = true;
        }
        else
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                if (this.telegramsDataGrid.SelectedRows.Count == 1)
                {
                    this.ShowTelegramDetailsDialog(this.telegramsDataGrid.SelectedRows[0].Index);
                }
                e.Handled = true;
            }
        }
    }

    #endregion Administration Functions

    /// <summary>
    /// NONE while the search box is hidden; TOPIC after Ctrl+F, when search text filters the
    /// collection.
    /// </summary>
    private enum SearchMode
    {
        NONE,
        TOPIC
    }

    /// <summary>
    /// Values must equal each entry's position in ColumnDefs and GetChannelViews(), since grid
    /// column indexes are cast to this type.
    /// </summary>
    private enum TelegramColumn
    {
        INDEX = 0,
        TIMESTAMP = 1,
        TYPE = 2,
        ADDRESS = 3,
        ADDRESSEE = 4,
        SENDER = 5,
        SOURCE_01 = 6,
        SOURCE_02 = 7,
        SOURCE_03 = 8,
        SOURCE_04 = 9,
        SOURCE_05 = 10,
        SOURCE_06 = 11,
        SOURCE_07 = 12,
        SOURCE_08 = 13,
        SOURCE_09 = 14,
        SOURCE_10 = 15,
        POCSAG_ADDRESS = 16,
        POCSAG_FUNCTIONBITS = 17,
        VEHICLE_STATUS = 18,
        VEHICLE_STATUS_DESCRIPTION = 19,
        TEXT = 20,
        VEHICLE_INFORMATIONS = 21,
        VEHICLE_LOCATIONS = 22,
        VEHICLE_DESTINATIONS = 23,
        VEHICLE_OPERATORS = 24,
        SDS_STATUS = 25,
        SDS_STATUS_DESCRIPTION = 26,
        SDS_TYPE = 27,
        ISSI = 28,
        GSSI = 29,
        DESCRIPTION = 30,
        STATUS_DESCRIPTION = 31
    }

    /// <summary>
    /// Signatures used to re-dispatch the description plugin handlers onto the UI thread with
    /// BeginInvoke.
    /// </summary>
    private delegate void DescriptionsActionHandler(object sender, DescriptionsActionEventArgs e);

    private delegate void DescriptionModifiedHandler(object sender, DescriptionsModifiedEventArgs e);
}
