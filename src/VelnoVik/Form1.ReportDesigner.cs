/*
 * Static helpers on the Form1 partial class, each wrapping one framework or library call. The
 * calls cover Stimulsoft designer settings, file paths, WebClient downloads, HtmlAgilityPack
 * parsing, bitmap pixels, WinForms controls, the data connection dialog, SQL connection strings,
 * data tables and grids, and the GlbLibSrv data helper. Most parameters and results are typed
 * object and cast inside, so passing the wrong type compiles but throws InvalidCastException at
 * the cast. Results from one helper are meant to be passed into another, such as
 * GetMainMenuService into SetShowFileReportNew, or GetControls into GetArrangedElementCount.
 * NoInlining on every method keeps each one a separate call, so the JIT never folds it into its
 * caller.
 */
using System;
using System.Windows.Forms;

namespace VelnoVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs Bootstrap.Bootstrapper.Prepare with no arguments and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void StartBootstrap()
        {
            Bootstrap.Bootstrapper.Prepare();
        }

        /// <summary>
        /// Subscribes the delegate to a static event, so the handler is process-wide and stays
        /// attached until removed. Calling this twice attaches it twice, and it then runs twice per
        /// save. An object that is not a StiSavingObjectEventHandler throws before subscribing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddSavingReportHandler(object o)
        {
            Stimulsoft.Report.Design.StiDesigner.SavingReport += (Stimulsoft.Report.Design.StiSavingObjectEventHandler)o;
        }

        /// <summary>
        /// DontAskSaveReport is a static property, so the value is shared by every designer in the
        /// process rather than one instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDontAskSaveReport(bool o)
        {
            Stimulsoft.Report.Design.StiDesigner.DontAskSaveReport = o;
        }

        /// <summary>
        /// Returned as object so callers can hand it to SetShowFileReportNew and
        /// SetShowFileReportOpen, which cast it back to StiMainMenuService.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetMainMenuService()
        {
            return Stimulsoft.Report.Design.StiMainMenuService.GetService();
        }

        /// <summary>
        /// o must be a StiMainMenuService, normally the one from GetMainMenuService; any other
        /// object throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetShowFileReportNew(object o, bool p)
        {
            ((Stimulsoft.Report.Design.StiMainMenuService)o).ShowFileReportNew = p;
        }

        /// <summary>
        /// Same cast rule as SetShowFileReportNew; this toggles the open entry instead of the new
        /// entry.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetShowFileReportOpen(object o, bool p)
        {
            ((Stimulsoft.Report.Design.StiMainMenuService)o).ShowFileReportOpen = p;
        }

        /// <summary>
        /// Returns a constant, but because inlining is blocked the JIT cannot fold it, so a branch
        /// on it is still decided by a call at run time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }

        /// <summary>
        /// Counterpart of AlwaysTrue, with the same non-inlined behaviour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Returns the folder of the running executable with no trailing separator. Appending
        /// "\Reports" through ConcatStrings therefore gives "&lt;startup&gt;\Reports"; appending
        /// "Reports" would glue the name onto the folder name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetStartupPath()
        {
            return System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// Forwards the integer to StringConstants.IntConverter.Get and returns whatever that
        /// produces, boxed as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConvertIntToObject(int o)
        {
            return StringConstants.IntConverter.Get(o);
        }

        /// <summary>
        /// Both arguments are cast to string, and C# concatenation treats null as empty, so (null,
        /// "a") gives "a". A non-string argument throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object o, object p)
        {
            return (string)o + (string)p;
        }

        /// <summary>
        /// Directory.Exists returns false instead of throwing for null, empty or malformed paths
        /// and for folders the process may not see.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object o)
        {
            return System.IO.Directory.Exists((string)o);
        }

        /// <summary>
        /// CreateDirectory also creates every missing parent folder and does nothing if the folder
        /// already exists. The DirectoryInfo it returns is passed back as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateDirectoryPath(object o)
        {
            return System.IO.Directory.CreateDirectory((string)o);
        }

        /// <summary>
        /// Works for any Control subclass because Text is declared on Control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetControlText(object o)
        {
            return ((System.Windows.Forms.Control)o).Text;
        }

        /// <summary>
        /// string.Replace swaps every ordinal, case-sensitive match. For example, ("a-b-c", "-",
        /// "") gives "abc". An empty p throws ArgumentException, and a null v removes the matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object o, object p, object v)
        {
            return ((string)o).Replace((string)p, (string)v);
        }

        /// <summary>
        /// DownloadString blocks the calling thread until the whole response is read, so on the UI
        /// thread the form stops repainting meanwhile. Network or HTTP errors surface as
        /// WebException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DownloadPageText(object o, object p)
        {
            return ((System.Net.WebClient)o).DownloadString((string)p);
        }

        /// <summary>
        /// Parses the text into the given document, replacing its tree; HtmlAgilityPack accepts
        /// malformed markup instead of throwing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void LoadHtmlDocument(object o, object p)
        {
            ((HtmlAgilityPack.HtmlDocument)o).LoadHtml((string)p);
        }

        /// <summary>
        /// The root node returned here is the usual starting point for the SelectSingleHtmlNode and
        /// SelectHtmlNodes XPath queries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDocumentNode(object o)
        {
            return ((HtmlAgilityPack.HtmlDocument)o).DocumentNode;
        }

        /// <summary>
        /// SelectSingleNode returns null when the XPath matches nothing, so callers must check
        /// before passing the result to GetInnerHtml.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SelectSingleHtmlNode(object o, object p)
        {
            return ((HtmlAgilityPack.HtmlNode)o).SelectSingleNode((string)p);
        }

        /// <summary>
        /// HtmlAgilityPack returns null, not an empty collection, when nothing matches, so
        /// enumerating the result unchecked throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SelectHtmlNodes(object o, object p)
        {
            return ((HtmlAgilityPack.HtmlNode)o).SelectNodes((string)p);
        }

        /// <summary>
        /// InnerHtml is the markup between the node's own tags, excluding the tags themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetInnerHtml(object o)
        {
            return ((HtmlAgilityPack.HtmlNode)o).InnerHtml;
        }

        /// <summary>
        /// p must be a char[]; each character is a separate delimiter. Adjacent delimiters produce
        /// empty entries, so "a,,b" split on ',' gives "a", "" and "b".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SplitText(object o, object p)
        {
            return ((string)o).Split((char[])p);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatFourStrings(object o, object p, object v, object w)
        {
            return (string)o + (string)p + (string)v + (string)w;
        }

        /// <summary>
        /// Saves the resource at address p to local path v, blocking the caller until the transfer
        /// ends. Failures surface as WebException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DownloadFileToPath(object o, object p, object v)
        {
            ((System.Net.WebClient)o).DownloadFile((string)p, (string)v);
        }

        /// <summary>
        /// Returns false once the enumerator has passed the last element. The first call moves onto
        /// the first element, so an empty source gives false immediately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool MoveNextEnumerator(object o)
        {
            return ((System.Collections.IEnumerator)o).MoveNext();
        }

        /// <summary>
        /// An object that does not implement IDisposable throws InvalidCastException, and null
        /// throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object o)
        {
            ((System.IDisposable)o).Dispose();
        }

        /// <summary>
        /// Only forwards to LockBits; there is no try/finally here, so matching it with
        /// UnlockBitmapData is left to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void LockBitmapData(object o)
        {
            ((LockBitmap)o).LockBits();
        }

        /// <summary>
        /// x and y are passed to LockBitmap.GetPixel unchanged, so valid ranges are whatever that
        /// type enforces. The loops are normally bounded by GetBitmapWidth and GetBitmapHeight.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetBitmapPixel(object o, int x, int y)
        {
            return ((LockBitmap)o).GetPixel(x, y);
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison: two nulls count as equal, while null and "" count as
        /// different.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsDifferentText(object o, object p)
        {
            return (string)o != (string)p;
        }

        /// <summary>
        /// Writes through LockBitmap with the same coordinate rules as GetBitmapPixel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBitmapPixel(object o, int x, int y, System.Drawing.Color color)
        {
            ((LockBitmap)o).SetPixel(x, y, color);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetBitmapWidth(object o)
        {
            return ((LockBitmap)o).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetBitmapHeight(object o)
        {
            return ((LockBitmap)o).Height;
        }

        /// <summary>
        /// Releases what LockBitmapData locked; this wrapper has no guard against unlocking twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UnlockBitmapData(object o)
        {
            ((LockBitmap)o).UnlockBits();
        }

        /// <summary>
        /// Color.Black is a named color, so Color.Equals treats it as different from
        /// MakeColorFromArgb(255, 0, 0, 0). Compare pixels against it with ToArgb instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetBlackColor()
        {
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Argument order is alpha, red, green, blue, and each must be 0 to 255 or FromArgb throws
        /// ArgumentException. For example, (255, 0, 0, 0) is opaque black.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color MakeColorFromArgb(int o, int p, int v, int w)
        {
            return System.Drawing.Color.FromArgb(o, p, v, w);
        }

        /// <summary>
        /// BackColor is an ambient property, so a control that never set it reports its parent's
        /// color.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetControlBackColor(object o)
        {
            return ((System.Windows.Forms.Control)o).BackColor;
        }

        /// <summary>
        /// Despite its name, this sets no control property; it passes the same three arguments
        /// unchanged to ReplaceColorInBitmap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlColors(object o, System.Drawing.Color p, System.Drawing.Color v) { ReplaceColorInBitmap(o, p, v); }

        /// <summary>
        /// p must be an Image or null; null clears the picture box.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPictureBoxImage(object o, object p) {((System.Windows.Forms.PictureBox)o).Image = ((System.Drawing.Image)(p)); }

        /// <summary>
        /// StiLicense.Key is static, so the string applies to every Stimulsoft component in the
        /// process.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetLicenseKey(object o) {Stimulsoft.Base.StiLicense.Key = ((string)(o)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTabAppearance(object o, System.Windows.Forms.TabAppearance p) {((System.Windows.Forms.TabControl)o).Appearance = ((System.Windows.Forms.TabAppearance)(p)); }

        /// <summary>
        /// The width of ItemSize applies to every tab only when SizeMode is Fixed, which
        /// SetTabSizeMode sets.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTabItemSize(object o, System.Drawing.Size p) {((System.Windows.Forms.TabControl)o).ItemSize = ((System.Drawing.Size)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTabSizeMode(object o, System.Windows.Forms.TabSizeMode p) {((System.Windows.Forms.TabControl)o).SizeMode = ((System.Windows.Forms.TabSizeMode)(p)); }

        /// <summary>
        /// Casts o to GlbLibSrv and returns its GetSystemIni result. This and the following
        /// GlbLibSrv helpers fail with InvalidCastException for any other type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckSystemIni(object o) { return ((GlbLibSrv)o).GetSystemIni(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ConnectToDatabase(object o) { return ((GlbLibSrv)o).Connectdb(); }

        /// <summary>
        /// p is the table name passed unchanged to TabloVarmi.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TableExists(object o, object p) { return ((GlbLibSrv)o).TabloVarmi((string)p); }

        /// <summary>
        /// v must be an ArrayList or null; RunCommand's result is returned as object without
        /// inspection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object RunDatabaseCommand(object o, object p, object v) { return ((GlbLibSrv)o).RunCommand((string)p, (System.Collections.ArrayList)v); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddDataColumn(object o, object p, object v, object w) { ((GlbLibSrv)o).AddColumn((string)p, (string)v, (string)w); }

        /// <summary>
        /// p must be a ComboBox, and v is the string ComboDoldur receives with it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void FillComboBox(object o, object p, object v) { ((GlbLibSrv)o).ComboDoldur((System.Windows.Forms.ComboBox)p, (string)v); }

        /// <summary>
        /// Modal and blocking; with the default single button the result is DialogResult.OK.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessage(object o) { return System.Windows.Forms.MessageBox.Show((string)o); }

        /// <summary>
        /// Application.Exit closes the message loops and returns, so code after the call in the
        /// caller still runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ExitApplication() {System.Windows.Forms.Application.Exit(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LoadDataTable(object o, object p) { return ((GlbLibSrv)o).GetDataTable((string)p); }

        /// <summary>
        /// Setting this to false before SetGridDataSource keeps the grid to its designed columns;
        /// setting it afterwards does not remove columns already generated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGridAutoGenerateColumns(object o, bool p) {((System.Windows.Forms.DataGridView)o).AutoGenerateColumns = ((bool)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGridDataSource(object o, object p) {((System.Windows.Forms.DataGridView)o).DataSource = ((object)(p)); }

        /// <summary>
        /// Returns the SQL Server descriptor from the connection UI library, boxed as object for
        /// passing on to the dialog setup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSqlDataSourceType() { return Microsoft.Data.ConnectionUI.DataSource.SqlDataSource; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlText(object o, object p) {((System.Windows.Forms.Control)o).Text = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormControlBox(object o, bool p) {((System.Windows.Forms.Form)o).ControlBox = ((bool)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFormIcon(object o) {return ((System.Windows.Forms.Form)o).Icon; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormIcon(object o, object p) {((System.Windows.Forms.Form)o).Icon = ((System.Drawing.Icon)(p)); }

        /// <summary>
        /// This and the next four setters write a caption string onto a DataConnectionDialog, so o
        /// must be that dialog type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogAcceptButtonText(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).AcceptButtonText = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogCancelButtonText(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).CancelButtonText = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogTestConnectionButton(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).TestConnectionButton = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogChangeDataSourceButton(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).ChangeDataSourceButton = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogAdvancedButton(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).AdvancedButton = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormBorderStyle(object o, System.Windows.Forms.FormBorderStyle p) {((System.Windows.Forms.Form)o).FormBorderStyle = ((System.Windows.Forms.FormBorderStyle)(p)); }

        /// <summary>
        /// Reads the string from any DbConnection subclass without opening the connection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDbConnectionString(object o) {return ((System.Data.Common.DbConnection)o).ConnectionString; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDialogConnectionString(object o, object p) {((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).ConnectionString = ((string)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetControls(object o) {return ((System.Windows.Forms.Control)o).Controls; }

        /// <summary>
        /// ControlCollection derives from ArrangedElementCollection, so GetControls' result fits
        /// here. The count covers direct children only, not nested controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetArrangedElementCount(object o) {return ((System.Windows.Forms.Layout.ArrangedElementCollection)o).Count; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormShowIcon(object o, bool p) {((System.Windows.Forms.Form)o).ShowIcon = ((bool)(p)); }

        /// <summary>
        /// Shows the dialog modally; the chosen string is read afterwards through
        /// GetDialogConnectionString, normally only when the result is OK.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowDataConnectionDialog(object o) { return Microsoft.Data.ConnectionUI.DataConnectionDialog.Show((Microsoft.Data.ConnectionUI.DataConnectionDialog)o); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDialogConnectionString(object o) { return ((Microsoft.Data.ConnectionUI.DataConnectionDialog)o).ConnectionString; }

        /// <summary>
        /// Parses p into the builder and throws ArgumentException for malformed text. The SQL
        /// getters below need the builder to be a SqlConnectionStringBuilder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetConnectionStringValue(object o, object p) { ((System.Data.Common.DbConnectionStringBuilder)o).ConnectionString = ((string)(p)); }

        /// <summary>
        /// For "Data Source=srv;Initial Catalog=db", this returns "srv", and GetInitialCatalog
        /// returns "db". Keywords missing from the string come back as empty strings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSqlBuilderDataSource(object o) {return ((System.Data.SqlClient.SqlConnectionStringBuilder)o).DataSource; }

        /// <summary>
        /// Forwards the three strings, in order, to DataSetConfigStore.WriteEncryptedValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SaveConfiguration(object o, object p, object v, object w) {((DataAccess.DataSetConfigStore)o).WriteEncryptedValue(((string)(p)), ((string)(v)), ((string)(w))); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetInitialCatalog(object o) {return ((System.Data.SqlClient.SqlConnectionStringBuilder)o).InitialCatalog; }

        /// <summary>
        /// Empty when the connection string has no User ID, as with integrated security.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUserId(object o) {return ((System.Data.SqlClient.SqlConnectionStringBuilder)o).UserID; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPassword(object o) {return ((System.Data.SqlClient.SqlConnectionStringBuilder)o).Password; }

        /// <summary>
        /// Returns the ComboBox.ObjectCollection that AddComboBoxItem expects as its first
        /// argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetComboBoxItems(object o) {return ((System.Windows.Forms.ComboBox)o).Items; }

        /// <summary>
        /// Returns the zero-based index of the new item; in a sorted combo box that is its sorted
        /// position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int AddComboBoxItem(object o, object p) { return ((System.Windows.Forms.ComboBox.ObjectCollection)o).Add(((object)(p))); }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSelectedComboItem(object o) {return ((System.Windows.Forms.ComboBox)o).SelectedItem; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetKeyValueValue(object o) {return ((AppSettings.UserSession)o).Value; }

        /// <summary>
        /// Returns -1 when no tab is selected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetSelectedTabIndex(object o) {return ((System.Windows.Forms.TabControl)o).SelectedIndex; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetKeyValueKey(object o) {return ((AppSettings.UserSession)o).Key; }

        /// <summary>
        /// o is the message text and p the title bar caption; the result tells which button closed
        /// the box.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessageWithOptions(object o, object p, System.Windows.Forms.MessageBoxButtons v, System.Windows.Forms.MessageBoxIcon w) { return System.Windows.Forms.MessageBox.Show((string)o, (string)p, v, w); }

        /// <summary>
        /// -1 clears the selection, and other out-of-range values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetListSelectedIndex(object o, int p) {((System.Windows.Forms.ListControl)o).SelectedIndex = ((int)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object o, object p, object v) {return (string)o + (string)p + (string)v; }

        /// <summary>
        /// Disabling a container also disables every child control inside it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlEnabled(object o, bool p) {((System.Windows.Forms.Control)o).Enabled = p; }

        /// <summary>
        /// CheckedListBox.ObjectCollection derives from ListBox.ObjectCollection, so this result
        /// can go to ClearListItems and AddListItem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCheckedListItems(object o) {return ((System.Windows.Forms.CheckedListBox)o).Items; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearListItems(object o) {((System.Windows.Forms.ListBox.ObjectCollection)o).Clear(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int AddListItem(object o, object p) { return ((System.Windows.Forms.ListBox.ObjectCollection)o).Add(((object)(p))); }

        /// <summary>
        /// Ordinal and case-sensitive; an empty p gives true, and a null p throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringContains(object o, object p) { return ((string)o).Contains((string)p); }

        /// <summary>
        /// The row takes the table's columns but is not added; it joins the table only through
        /// Rows.Add.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateNewRow(object o) {return ((System.Data.DataTable)o).NewRow(); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSelectedValue(object o) {return ((System.Windows.Forms.ListControl)o).SelectedValue; }

        /// <summary>
        /// Null gives 0 and DBNull throws InvalidCastException. Fractions round to the nearest even
        /// number, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ConvertToInt(object o) { return System.Convert.ToInt32((object)o); }

        /// <summary>
        /// Null elements in the array count as empty strings, but a null array throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStringArray(object o) { return string.Concat((string[])o); }

        /// <summary>
        /// Returns a DataRow array that is empty, not null, when the filter expression matches
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SelectDataRows(object o, object p) {return ((System.Data.DataTable)o).Select(((string)(p))); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDataTableRows(object o) {return ((System.Data.DataTable)o).Rows; }

        /// <summary>
        /// Returns -1 when the row is not part of this collection, such as a row from NewRow that
        /// was never added.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetDataRowIndex(object o, object p) { return ((System.Data.DataRowCollection)o).IndexOf((System.Data.DataRow)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetGridRows(object o) {return ((System.Windows.Forms.DataGridView)o).Rows; }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for indexes outside 0 to Count - 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetGridRowAt(object o, int p) {return ((System.Windows.Forms.DataGridViewRowCollection)o)[p]; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGridBandSelected(object o, bool p) {((System.Windows.Forms.DataGridViewBand)o).Selected = ((bool)(p)); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetGridSelectedRows(object o) {return ((System.Windows.Forms.DataGridView)o).SelectedRows; }

        /// <summary>
        /// Items follow selection order, not grid order, so entry 0 is not necessarily the topmost
        /// selected row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSelectedGridRowAt(object o, int p) {return ((System.Windows.Forms.DataGridViewSelectedRowCollection)o)[p]; }

        /// <summary>
        /// Gives the row's position in the grid, which SetGridFirstDisplayedRowIndex can scroll to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetGridBandIndex(object o) { return ((System.Windows.Forms.DataGridViewBand)o).Index; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGridFirstDisplayedRowIndex(object o, int p) {((System.Windows.Forms.DataGridView)o).FirstDisplayedScrollingRowIndex = ((int)(p)); }

        /// <summary>
        /// Throws ArgumentException for an unknown column name, and the value may be DBNull.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDataRowValue(object o, object p) {return ((System.Data.DataRow)o)[((string)(p))]; }

        /// <summary>
        /// Reads the Add flag from a UserAutModel passed as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsAddAllowed(object o) { return ((Form1.UserAutModel)o).Add; }

        /// <summary>
        /// p is the item index and v the new checked state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCheckedListItemChecked(object o, int p, bool v) {((System.Windows.Forms.CheckedListBox)o).SetItemChecked(p, v); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsDeleteAllowed(object o) { return ((Form1.UserAutModel)o).Delete; }
    }
}
