/*
 * Event handlers on the main form that move data between the library server, local files and the
 * on-screen audit grid. The backup handler turns the rows returned by three queries into insert
 * scripts and writes each one to a time-stamped file under the application folder. The import
 * handler sends a chosen file's whole text back to the server as one command. The settings handler
 * edits three stored values through a dialog. The search and cell-click handlers change server
 * data and then reload the shared detailTable into auditGrid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace VelnoVik {
	public partial class Form1 : Form {

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void BackUpToScripts(object o, EventArgs p) {

			String firstScript, secondScript, thirdScript, fileStamp;
			DateTime now;
			DataTable firstTable;
			List<String> firstLines;
			int firstIndex;
			DataTable secondTable;
			List<String> secondLines;
			int secondIndex;
			DataTable thirdTable;
			List<String> thirdLines;
			int thirdIndex;

			firstScript = "";
			secondScript = "";
			thirdScript = "";

			now = DateTime.Now;
			// The stamp is the current time's culture-dependent text with two lookup strings
			// removed, plus a suffix. Two backups that produce the same stamp write to the same
			// file names, and WriteAllText replaces the earlier files.
			fileStamp = now.ToString().Replace(GlbLibSrv.GetString(4388), "").Replace(GlbLibSrv.GetString(12960), "") + GlbLibSrv.GetString(30962);

			firstTable = libraryServer.GetDataTable(GlbLibSrv.GetString(31000));
			try {
				firstTable.TableName = GlbLibSrv.GetString(7568);
				firstLines = SqlHelper_.GenerateInsert(firstTable, null, null, null);
				// The generated lines are joined with no separator added here, so any line breaks
				// must already be in the lines GenerateInsert returns.
				for(firstIndex = 0; firstIndex < firstLines.Count; firstIndex++) {
					firstScript = firstScript + firstLines[firstIndex];
				}
				// Only the first script gets a header line placed in front of its inserts; the
				// other two scripts hold the inserts alone.
				firstScript = string.Concat(Environment.NewLine, GlbLibSrv.GetString(31060), Environment.NewLine, firstScript);
			} finally {
				if(firstTable != null) {
					firstTable.Dispose();
				}
			}

			secondTable = libraryServer.GetDataTable(GlbLibSrv.GetString(31136));
			try {
				secondTable.TableName = GlbLibSrv.GetString(17160);
				secondLines = SqlHelper_.GenerateInsert(secondTable, null, null, null);
				for(secondIndex = 0; secondIndex < secondLines.Count; secondIndex++) {
					secondScript = secondScript + secondLines[secondIndex];
				}
			} finally {
				if(secondTable != null) {
					secondTable.Dispose();
				}
			}

			// Each table is disposed in its own finally block once its script is built, so at most
			// one table is held at a time.
			thirdTable = libraryServer.GetDataTable(GlbLibSrv.GetString(31190));
			try {
				thirdTable.TableName = GlbLibSrv.GetString(17668);
				thirdLines = SqlHelper_.GenerateInsert(thirdTable, null, null, null);
				for(thirdIndex = 0; thirdIndex < thirdLines.Count; thirdIndex++) {
					thirdScript = thirdScript + thirdLines[thirdIndex];
				}
			} finally {
				if(thirdTable != null) {
					thirdTable.Dispose();
				}
			}

			// The target folder is created before any write, because WriteAllText does not create
			// missing directories.
			if(!Directory.Exists(Application.StartupPath + GlbLibSrv.GetString(31252))) {
				Directory.CreateDirectory(Application.StartupPath + GlbLibSrv.GetString(31252));
			}

			File.WriteAllText(Application.StartupPath + GlbLibSrv.GetString(31272) + fileStamp, firstScript);
			// The third table's script goes to the second file name, and the second table's script
			// goes to the third.
			File.WriteAllText(Application.StartupPath + GlbLibSrv.GetString(31320) + fileStamp, thirdScript);
			File.WriteAllText(Application.StartupPath + GlbLibSrv.GetString(31370) + fileStamp, secondScript);
			MessageBox.Show(GlbLibSrv.GetString(31412) + Application.StartupPath + GlbLibSrv.GetString(31454));
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ImportFile(object o, EventArgs p) {
			string script;

			try {
				OpenFileDialog fileDialog = new OpenFileDialog();
				try {
					if(fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
						if(!string.IsNullOrEmpty(fileDialog.FileName)) {
							// The file is read whole and run as a single command with no
							// parameters. A read error or a failing command ends up in the catch
							// below, and the dialog is disposed first.
							script = File.ReadAllText(fileDialog.FileName);
							libraryServer.RunCommand(script, null);
							MessageBox.Show(GlbLibSrv.GetString(31520));
						}
					}
				} finally {
					if(fileDialog != null) {
						fileDialog.Dispose();
					}
				}
			} catch(Exception ex) {
				MessageBox.Show(GlbLibSrv.GetString(31558) + ex.Message);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EditSettings(object o, EventArgs p) {
			frmurlgenetor settingsForm;
			settingsForm = new frmurlgenetor();
			try {
				settingsForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

				// All three values are read from the same section key, and each value has its own
				// entry key.
				settingsForm.edtapikey.Text = libraryServer.XmlDegerAl(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31622));

				settingsForm.edttdsip.Text = libraryServer.XmlDegerAl(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31644));

				settingsForm.edtcompany.Text = libraryServer.XmlDegerAl(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31680));

				// The dialog receives the library server itself, so the dialog's own code can use
				// it while it is open.
				settingsForm.SrvLib = libraryServer;

				// Values are written back only when the dialog returns OK; any other result
				// discards the edits.
				if(settingsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					libraryServer.XmlDegerYaz(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31622), settingsForm.edtapikey.Text);
					libraryServer.XmlDegerYaz(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31644), settingsForm.edttdsip.Text);
					libraryServer.XmlDegerYaz(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(31680), settingsForm.edtcompany.Text);
				}
			} finally {
				if(settingsForm != null) {
					settingsForm.Dispose();
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnFormShown(object o, EventArgs p) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SearchPages(object o, EventArgs p) {

			DataTable searchTable;

			if (pathBox.Text.Length == 0) {
				return;
			}
			// Single quotes in the path are doubled before the text is placed into the query
			// string.
			searchTable = libraryServer.GetDataTable(GlbLibSrv.GetString(31708) + pathBox.Text.Replace("'", "''") + GlbLibSrv.GetString(84));
			try {
				ArrayList parameters = new ArrayList();

				libraryServer.AddParams(parameters, GlbLibSrv.GetString(31808), pathBox.Text);

				// If KayıtVarmi returns true for the search result, the method returns without
				// inserting and without refreshing the grid.
				if(libraryServer.KayıtVarmi(searchTable)) {
					return;
				}
				libraryServer.InsertTable(GlbLibSrv.GetString(17474), parameters);

				// This reload uses the same query key as the cell-click handler, so both paths
				// show the grid the same way.
				detailTable = libraryServer.GetDataTable(GlbLibSrv.GetString(21224));

				auditGrid.DataSource = detailTable;

			} finally {
				if (searchTable != null) {
					searchTable.Dispose();
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPageCellClick(object o, DataGridViewCellEventArgs p) {

			ArrayList parameters;
			string selectedKey;

				// The key is read from a named column of the clicked row; a header click or a row
				// with no key does nothing.
				if (p.RowIndex < 0 || auditGrid.Rows[p.RowIndex].Cells[GlbLibSrv.GetString(31824)].Value == null)
					return;
				selectedKey = auditGrid.Rows[p.RowIndex].Cells[GlbLibSrv.GetString(31824)].Value.ToString();
				parameters = new ArrayList();
				// The clicked row's key is passed as a parameter, not joined into the command
				// text.
				libraryServer.AddParams(parameters, GlbLibSrv.GetString(30954), selectedKey);
				libraryServer.RunCommand(GlbLibSrv.GetString(31844), parameters);
				detailTable = libraryServer.GetDataTable(GlbLibSrv.GetString(21224));
				auditGrid.DataSource = detailTable;

			}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void UpdateNextButtonState(object o, EventArgs p) {
			// Zero-based index 2 is the third tab, so Next is disabled only there and enabled on
			// every other tab.
			nextButton.Enabled = !(detailTabs.SelectedIndex == 2);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPlaceholderLoad(object o, EventArgs p) {

		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPlaceholderShown(object o, EventArgs p) {

		}
	}
}
