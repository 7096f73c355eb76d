using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace VelnoVik {
	public partial class Form1 : Form {

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void RefreshPageData(object o, EventArgs p) {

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

			now = EqFtG0sf1H6AdvTdahq();
			// The stamp is built by stripping two separator strings out of now.ToString() and
			// appending a suffix, so its shape follows the machine's date format; two exports in
			// the same second get the same stamp.
			fileStamp = (String)iSpvxtYKRZexPYALcJH(JmGWShYkMk1lk4nVi9y(JmGWShYkMk1lk4nVi9y(now.ToString(), ciXb39YyLDClP9YONZ1(4388), ""), ciXb39YyLDClP9YONZ1(12960), ""), ciXb39YyLDClP9YONZ1(30962));

			firstTable = (DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, ciXb39YyLDClP9YONZ1(31000));
			// Each table is released in finally even when script generation throws, but an
			// exception still ends the whole export before any file is written.
			try {
				Ei51eUcyrFNf4iPs73j(firstTable, ciXb39YyLDClP9YONZ1(7568));
				firstLines = SqlHelper_.GenerateInsert(firstTable, null, null, null);
				// Inserts are joined with no separator added, so each line must already carry its
				// own terminator for the script to run.
				for(firstIndex = 0; (firstIndex < ((ICollection)(firstLines)).Count); firstIndex = (firstIndex + 1)) {
					firstScript = (String)(firstScript + firstLines[firstIndex]);
				}
				// Only the first script gets the two wrapping pieces around its inserts; the
				// second and third scripts are written as the bare concatenated lines.
				firstScript = (String)c3vyn0JClrQLMDCdLRC(SsrGi3dQ5vPTtoDpmnO(), ciXb39YyLDClP9YONZ1(31060), SsrGi3dQ5vPTtoDpmnO(), firstScript);
			} finally {
				if(firstTable != null) {
					QHZxOeJsDZqZ2JfJ3pf(firstTable);
				}
			}

			secondTable = (DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, ciXb39YyLDClP9YONZ1(31136));
			try {
				Ei51eUcyrFNf4iPs73j(secondTable, ciXb39YyLDClP9YONZ1(17160));
				secondLines = SqlHelper_.GenerateInsert(secondTable, null, null, null);
				for(secondIndex = 0; (secondIndex < ((ICollection)(secondLines)).Count); secondIndex = (secondIndex + 1)) {
					secondScript = (String)(secondScript + secondLines[secondIndex]);
				}
			} finally {
				if(secondTable != null) {
					QHZxOeJsDZqZ2JfJ3pf(secondTable);
				}
			}

			thirdTable = (DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, ciXb39YyLDClP9YONZ1(31190));
			try {
				Ei51eUcyrFNf4iPs73j(thirdTable, ciXb39YyLDClP9YONZ1(17668));
				thirdLines = SqlHelper_.GenerateInsert(thirdTable, null, null, null);
				for(thirdIndex = 0; (thirdIndex < ((ICollection)(thirdLines)).Count); thirdIndex = (thirdIndex + 1)) {
					thirdScript = (String)(thirdScript + thirdLines[thirdIndex]);
				}
			} finally {
				if(thirdTable != null) {
					QHZxOeJsDZqZ2JfJ3pf(thirdTable);
				}
			}

			// The backup folder is created on demand so the three file writes below cannot fail
			// for a missing directory.
			if(!XKrfKYYtDEDeL0m2Nxe(iSpvxtYKRZexPYALcJH(ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31252)))) {
				WhkBuSYojy7ZRaWRTI8(iSpvxtYKRZexPYALcJH(ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31252)));
			}

			// Files are written in the order first, third, second; each name combines a fixed part
			// with the shared stamp so the set can be matched later.
			McIW6NssRjw5MklZIta(IlXPe1CcAiPtwglDobn(ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31272), fileStamp), firstScript);
			McIW6NssRjw5MklZIta(IlXPe1CcAiPtwglDobn(ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31320), fileStamp), thirdScript);
			McIW6NssRjw5MklZIta(IlXPe1CcAiPtwglDobn(ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31370), fileStamp), secondScript);
			dYnxYkJHjuQfLEaVpuf(IlXPe1CcAiPtwglDobn(ciXb39YyLDClP9YONZ1(31412), ogZr7PYNRtHjOG4dX71(), ciXb39YyLDClP9YONZ1(31454)));
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ImportFile(object o, EventArgs p) {
			string script;

			try {
				OpenFileDialog fileDialog = new OpenFileDialog();
				try {
					// Only an OK result with a non-empty file name runs anything; cancelling
					// leaves the database untouched.
					if(JWRrd5dPAi9Ek8flAxS(fileDialog) == System.Windows.Forms.DialogResult.OK) {
						if(!neSut0cAil116HRVvKA(UJZAHVdEwSgcyxKbuqE(fileDialog))) {
							script = (string)pyoNUws8nHxoRJyXB41(UJZAHVdEwSgcyxKbuqE(fileDialog));
							// The whole file is sent as one script with no parameters, so its
							// contents run exactly as typed.
							ngb4JTJwVqIVOLeTuB9(libraryServer, script, null);
							dYnxYkJHjuQfLEaVpuf(ciXb39YyLDClP9YONZ1(31520));
						}
					}
				} finally {
					if(fileDialog != null) {
						QHZxOeJsDZqZ2JfJ3pf(fileDialog);
					}
				}
			} catch(Exception ex) {
				// Any failure, from the dialog, the read or the script, is shown to the user
				// instead of propagating.
				dYnxYkJHjuQfLEaVpuf(iSpvxtYKRZexPYALcJH(ciXb39YyLDClP9YONZ1(31558), qihqwdshxoSvXF49ycx(ex)));
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void EditSettings(object o, EventArgs p) {
			frmurlgenetor settingsForm;
			settingsForm = new frmurlgenetor();
			try {
				yjMLaEsShfqqXZFFI53(settingsForm, System.Windows.Forms.FormStartPosition.CenterScreen);

				Ahwv76JmnVuhqninMtM(settingsForm.edtapikey, sJEmVxsa8kuTsHQTjYI(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31622)));

				Ahwv76JmnVuhqninMtM(settingsForm.edttdsip, sJEmVxsa8kuTsHQTjYI(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31644)));

				Ahwv76JmnVuhqninMtM(settingsForm.edtcompany, sJEmVxsa8kuTsHQTjYI(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31680)));

				// The settings form gets the live server object, so anything it does with it acts
				// on the same connection.
				settingsForm.SrvLib = libraryServer;

				// Settings are written back only on OK; a cancelled dialog leaves all three stored
				// values unchanged.
				if(tYi4rosCDHcHPt0TBy6(settingsForm) == System.Windows.Forms.DialogResult.OK) {
					IntH94cZfcjgRTmscld(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31622), lrIuuyYbYgRyZdQ08UO(settingsForm.edtapikey));
					IntH94cZfcjgRTmscld(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31644), lrIuuyYbYgRyZdQ08UO(settingsForm.edttdsip));
					IntH94cZfcjgRTmscld(libraryServer, ciXb39YyLDClP9YONZ1(2002), ciXb39YyLDClP9YONZ1(31680), lrIuuyYbYgRyZdQ08UO(settingsForm.edtcompany));
				}
			} finally {
				if(settingsForm != null) {
					QHZxOeJsDZqZ2JfJ3pf(settingsForm);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnFormShown(object o, EventArgs p) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SearchPages(object o, EventArgs p) {

			DataTable searchTable;

			// An empty search box ends the search before any query runs.
			if (Oq96Xuc4yn1C56wFHIG(lrIuuyYbYgRyZdQ08UO(pathBox)) == 0) {
				return;
			}
			// Single quotes are doubled because the typed text is spliced into the SQL text
			// itself.
			searchTable = (DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, IlXPe1CcAiPtwglDobn(ciXb39YyLDClP9YONZ1(31708), ((string)lrIuuyYbYgRyZdQ08UO(pathBox)).Replace("'", "''"), ciXb39YyLDClP9YONZ1(84)));
			try {
				ArrayList parameters = new ArrayList();
				PlEJVACzZWHTu1iTWTF(parameters);

				// The same typed text is also passed as a parameter for the follow-up call.
				PDo4wucJ4X3ocYc3P86(libraryServer, parameters, ciXb39YyLDClP9YONZ1(31808), lrIuuyYbYgRyZdQ08UO(pathBox));

				// When this check on the search table returns true the method stops and the grid
				// keeps its previous contents.
				if(uRcPsAcOHJ8LLsuwtFL(libraryServer, searchTable)) {
					return;
				}
				qSDaEdccknd8KY0QEKH(libraryServer, ciXb39YyLDClP9YONZ1(17474), parameters);

				detailTable = (DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, ciXb39YyLDClP9YONZ1(21224));

				gMic7FJAiXdLXFgj2BR(auditGrid, detailTable);

			} finally {
				if (searchTable != null) {
					QHZxOeJsDZqZ2JfJ3pf(searchTable);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPageCellClick(object o, DataGridViewCellEventArgs p) {

			ArrayList parameters;
			string selectedKey;

				// The key is read from a named column of the clicked row; a header click or an
				// empty cell can throw here.
				selectedKey = XdPxbfs0V7TMx8xwv7C(hrxltfs3bytZKPpBi10(BgNUg9sFYjH5e20gvPF(aZPxvdCPqYWIDcu5fpv(LP1SwpCO6mAeCYLmH2I(auditGrid), u8G3uCca5GCT3NCnfgL(p))), ciXb39YyLDClP9YONZ1(31824))).ToString();
				parameters = new ArrayList();
				PlEJVACzZWHTu1iTWTF(parameters);
				PDo4wucJ4X3ocYc3P86(libraryServer, parameters, ciXb39YyLDClP9YONZ1(30954), selectedKey);
				ngb4JTJwVqIVOLeTuB9(libraryServer, ciXb39YyLDClP9YONZ1(31844), parameters);
				detailTable = (System.Data.DataTable)nlf8q7JUaxTiPWrReEu(libraryServer, ciXb39YyLDClP9YONZ1(21224));
				gMic7FJAiXdLXFgj2BR(auditGrid, detailTable);

			}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void UpdateNextButtonState(object o, EventArgs p) {
			// The next button is disabled only on the tab at index 2, the third tab.
			aIkP38sqeryK6Mb2tpd(nextButton, !(qcwHR7CrCBS3SKFSSFw(detailTabs) == 2));
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPlaceholderLoad(object o, EventArgs p) {

		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPlaceholderShown(object o, EventArgs p) {

		}
	}
}
