/*
 * Opens the main window the way Program does, pointed at the test database from StandIn, and
 * drives its private fields and handlers through reflection. Each test gets a fresh window from
 * the constructor and closes it in Dispose, while the shared database and the Log/Log.txt file
 * carry state between steps. Modal dialogs are answered by queuing Answer before the call that
 * opens them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataAccess;
using VelnoVik;
using Xunit;

// Runs the main window as Program starts it, against a database of its own.
[Collection("db")]
public class WindowTests : IDisposable
{
    private readonly Form1 form;
    private readonly GlbLibSrv lib;

    public WindowTests(StandIn standIn)
    {
        // Settings are reset and the server and database names written before Form1 is built, so
        // the window created next can find them; WindowOpensWithReasonCodes checks that it
        // connected to that database.
        lib = standIn.Connect();
        StandIn.ResetSettings();
        DataSetConfigStore store = new DataSetConfigStore();
        store.WriteEncryptedValue("OTOMATIK", "SERVERNAME", lib.ServerName);
        store.WriteEncryptedValue("OTOMATIK", "DATABASENAME", lib.DatabaseName);
        form = new Form1();
        form.Show();
        // Pumps pending messages so that load-time handlers have run before any test reads
        // controls.
        Application.DoEvents();
    }

    public void Dispose()
    {
        form.Close();
        form.Dispose();
    }

    // Answers the next modal dialog from inside its message loop.
    internal static void Answer(Action<Form> answer)
    {
        // Polls every 50 ms; a Tick still fires while ShowDialog runs its own loop on this thread,
        // so the dialog can be filled in while the caller is blocked.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (o, e) =>
        {
            // Takes the last open modal form; until one exists the tick returns and tries again on
            // the next tick.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (dialog == null)
                return;
            // The timer is disposed before answering, so each call answers one dialog only.
            timer.Dispose();
            answer(dialog);
        };
        timer.Start();
    }

    private T Get<T>(string name)
    {
        // An unknown field name makes GetField return null and the call throw; a wrong T fails the
        // cast.
        return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    private void Call(string handler)
    {
        // The handler must take (object, EventArgs); any exception it throws comes back wrapped in
        // TargetInvocationException.
        typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
    }

    [Fact]
    public void WindowOpensWithReasonCodes()
    {
        ComboBox codes = Get<ComboBox>("categoryCombo");
        Assert.Equal(28, codes.Items.Count);
        Assert.Equal(28, Get<Dictionary<int, string>>("codeMessages").Count);
        Assert.Equal(lib.DatabaseName, Get<GlbLibSrv>("libraryServer").DatabaseName);
        Assert.Equal("Відмінено замовником", Get<TextBox>("codeBox").Text);
    }

    [Fact]
    public void PickingACodeShowsItsText()
    {
        // Clearing the log first means the Contains check sees only what this selection wrote.
        File.Delete(LogFile());
        // Setting SelectedIndex raises the selection handler synchronously, so the asserts below
        // see its result.
        Get<ComboBox>("categoryCombo").SelectedIndex = 2;
        Assert.Equal("Замовлення пізнє", Get<TextBox>("codeBox").Text);
        Assert.Equal(302, Get<AppSettings.UserSession>("currentUser").Code);
        // No layout is loaded yet, so the rest of the load fails, and says so in the log.
        Assert.Contains("LoadSelectedCode:", File.ReadAllText(LogFile()));
    }

    private static string LogFile()
    {
        return Path.Combine(Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Log")).FullName, "Log.txt");
    }

    [Fact]
    public void LayoutRowsLoadAndAreWrittenBack()
    {
        // A row under layid 8 lets the test show that saving layout 0 leaves other layouts
        // untouched.
        lib.RunCommand("INSERT INTO mob_tb_layoutsv2 (layid, linha, descricao) VALUES (0, 1, 'one'); INSERT INTO mob_tb_layoutsv2 (layid, linha, descricao) VALUES (0, 2, 'two'); " +
                       "INSERT INTO mob_tb_layoutsv2 (layid, linha, descricao) VALUES (8, 1, 'other')", null);
        Call("MarkDataLoaded");
        Call("LoadLayoutRows");
        Assert.Equal(1, Get<TabControl>("mainTabs").SelectedIndex);
        DataTable rows = Get<DataTable>("currentTable");
        Assert.Same(rows, Get<DataGridView>("recordGrid").DataSource);
        Assert.Equal(2, rows.Rows.Count);
        rows.Rows[1]["descricao"] = "changed";
        // Values follow the loaded table's column order: layid, linha, descricao.
        rows.Rows.Add(0, 3, "added");
        string log = LogFile();
        // Deleting the log after loading means a log file found after saving can only come from
        // the save; the assert message prints its text.
        File.Delete(log);
        Call("SaveLayoutRows");
        // Ordered by linha, the stored rows must read one, changed (edited) and added (new).
        Assert.Equal("one,changed,added", string.Join(",", lib.GetDataTable("select descricao from mob_tb_layoutsv2 where layid = 0 order by linha").Rows.Cast<DataRow>().Select(r => r[0])));
        Assert.Equal("other", lib.GetScalarValue("select descricao from mob_tb_layoutsv2 where layid = 8"));
        Assert.False(File.Exists(log), File.Exists(log) ? File.ReadAllText(log) : "");
        // Deleting works on the row the sorted grid shows; the stored layout's rewrite is hidden.
        DataGridView grid = Get<DataGridView>("recordGrid");
        grid.Sort(grid.Columns["descricao"], System.ComponentModel.ListSortDirection.Ascending);
        grid.CurrentCell = grid.Rows[0].Cells[0];
        // Sorted ascending, grid row 0 is "added" while table row 0 is "one"; the next assert
        // shows "added" was the row removed.
        Assert.Throws<TargetInvocationException>(() => Call("DeleteLayoutRow"));
        Assert.Equal("one,changed", string.Join(",", rows.Rows.Cast<DataRow>().Select(r => r["descricao"])));
    }

    [Fact]
    public void AuditHeaderClickDoesNothing()
    {
        // A row index of -1 stands for the column header.
        typeof(Form1).GetMethod("OnPageCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, new DataGridViewCellEventArgs(0, -1) });
        Assert.Null(Get<DataGridView>("auditGrid").DataSource);
    }

    [Fact]
    public void OptionsTabOpensWithNoStoredOptions()
    {
        // Selecting tab 2 raises the options tab's load with nothing stored.
        Get<TabControlExtender>("tabExtender").SelectedIndex = 2;
        Assert.Equal(0, Get<ComboBox>("deviceComboBox").SelectedIndex);
    }

    [Fact]
    public void ConnectionDialogSavesWhatGetSystemIniReads()
    {
        // The connection must work before the dialog opens.
        Assert.True(Get<GlbLibSrv>("libraryServer").Connectdb());
        Answer(d =>
        {
            ConnectionDialog(d).DatabaseBox.Text = "Chosen";
            // The quote checks that the password survives saving and reading back.
            ConnectionDialog(d).PasswordBox.Text = "new'pass";
            ConnectionDialog(d).OkButton.PerformClick();
        });
        // Answer is queued first because this call blocks until the dialog closes.
        DialogResult result = (DialogResult)typeof(Form1).GetMethod("ShowConnectionDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
        Assert.Equal(DialogResult.OK, result);
        // A fresh GlbLibSrv reads the saved file, not the window's state.
        GlbLibSrv restarted = new GlbLibSrv { ProgramPath = Application.StartupPath + "/" };
        restarted.GetSystemIni();
        // The user stays "sa" because the dialog left it unchanged.
        Assert.Equal((lib.ServerName, "Chosen", "sa", "new'pass"), (restarted.ServerName, restarted.DatabaseName, restarted.Sqluser, restarted.Sqlpass));
    }

    private static Microsoft.Data.ConnectionUI.DataConnectionDialog ConnectionDialog(Form dialog)
    {
        return (Microsoft.Data.ConnectionUI.DataConnectionDialog)dialog;
    }

    [Fact]
    public void DestinationsFollowTheFilter()
    {
        Get<CheckedListBox>("SelectionList").Items.AddRange(new object[] { "North=1", "South=2", "Southeast=3" });
        TextBox filter = Get<TextBox>("filterBox");
        CheckedListBox dest = Get<CheckedListBox>("destCheckList");
        // "South" matches South=2 and Southeast=3 but not North=1; clearing the filter restores
        // all three.
        filter.Text = "South";
        Assert.Equal(new[] { "South=2", "Southeast=3" }, dest.Items.Cast<string>());
        filter.Text = "";
        Assert.Equal(3, dest.Items.Count);
    }

    [Fact]
    public void StepsMoveBetweenTabs()
    {
        TabControl steps = Get<TabControl>("mainTabs");
        SplitContainer splitter = Get<SplitContainer>("mainSplitter");
        steps.SelectedIndex = 1;
        // From step 1 the toggle leaves the first panel shown; after moving to step 2 the same
        // toggle collapses it.
        Call("ToggleSplitterPanel");
        Assert.False(splitter.Panel1Collapsed);
        Call("ShowFeatureTab");
        Call("ToggleSplitterPanel");
        Assert.Equal(2, steps.SelectedIndex);
        Assert.True(splitter.Panel1Collapsed);
        Call("SelectPreviousTab");
        Assert.Equal(1, steps.SelectedIndex);
        TabControl details = Get<TabControl>("detailTabs");
        details.SelectedIndex = 2;
        // Detail tab 2 disables Next and tab 0 enables it again.
        Call("UpdateNextButtonState");
        Assert.False(Get<Button>("nextButton").Enabled);
        details.SelectedIndex = 0;
        Call("UpdateNextButtonState");
        Assert.True(Get<Button>("nextButton").Enabled);
        ComboBox address = Get<ComboBox>("addressCombo");
        address.Items.AddRange(new object[] { "a", "b", "c" });
        // With three items the load selects index 2, the last one.
        Call("OnComboLoad");
        Assert.Equal(2, address.SelectedIndex);
    }
}
