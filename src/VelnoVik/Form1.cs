/*
 * Defines the main WinForms window and its part that fetches and shows a picture for the item
 * named in addressCombo. The constructor points the shared GlbLibSrv instance at the program
 * folder, reads its settings and builds the message table. DownloadSelectedImage fetches a web
 * page for the addressCombo text, picks the first matching link inside it and saves that file
 * under the program folder. LoadSelectedImage reads the file back from the same path, repaints
 * certain pixels in colorPanel's colour and shows it in logoPicture. The download has to run first
 * for the load to find a file, since both build the path from addressCombo.Text with the same
 * stored prefix and suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppSettings;

namespace VelnoVik {
	public partial class Form1 : Form {

		private CheckedListBox SelectionList = new CheckedListBox();
		//Instancia de las clases
		private GlbLibSrv libraryServer = new GlbLibSrv();
		private UserAutModel authUser;
		private bool dataLoaded;
		private string searchText = "";
		private DataTable currentTable;
		private DataTable gridData;
		private DataTable detailTable = new DataTable();
		private Dictionary<int, string> codeMessages = new Dictionary<int, string>();
		private UserSession currentUser;
		private int selectedIndex;
		private System.ComponentModel.IContainer components;
		private TabControlExtender tabExtender;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private StatusStrip statusStrip1;
		private SplitContainer mainSplitter;
		private CheckedListBox permissionList;
		private TabControl mainTabs;
		private TabPage tabPage3;
		private TableLayoutPanel mainLayoutPanel;
		private ComboBox categoryCombo;
		private Label label1;
		private TabPage tabPage4;
		private TableLayoutPanel aboutLayout;
		private Label label2;
		private DataGridView recordGrid;
		private Button button1;
		private Label label3;
		private Button button2;
		private Label label4;
		private ComboBox addressCombo;
		private Label label5;
		private ComboBox periodCombo;
		private TextBox codeBox;
		private CheckBox enabledCheck;
		private TabPage tabPage5;
		private Button button3;
		private Button button4;
		private Button button5;
		private Button button6;
		private Label featureLabel;
		private Button button7;
		private CheckedListBox destCheckList;
		private Label label7;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem toolStripMenuItem1;
		private Panel panel4;
		private ComboBox filterCombo;
		private TabPage tabPage6;
		private CheckBox debugCheck;
		private CheckBox enableCheckBox;
		private Button button8;
		private TableLayoutPanel tableLayoutPanel3;
		private Panel panel5;
		private TextBox searchBox;
		private Button button9;
		private DataGridView resultGrid;
		private Button button10;
		private Button button11;
		private Label label8;
		private Label label9;
		private CheckBox activeOnlyCheckBox;
		private Panel panel6;
		private PictureBox logoPicture;
		private Panel panel7;
		private Panel colorPanel;
		private Label label10;
		private TextBox filterBox;
		private Panel panel9;
		private Button button12;
		private TextBox pathBox;
		private Label label11;
		private Label label12;
		private ComboBox deviceComboBox;
		private ToolStripSplitButton toolStripSplitButton1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
		private Button button13;
		private ToolStripStatusLabel messageLabel;
		private ToolStrip toolStrip1;
		private ContextMenuStrip contextMenuStrip2;
		private ToolStripMenuItem toolStripMenuItem2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
		private CheckBox activeCheck;
		private Label label13;
		private TextBox startDateTextBox;
		private Button button14;
		private Button button15;
		private Label label14;
		private TextBox hostBox;
		private Label label15;
		private TextBox customerFilterTextBox;
		private ToolStripMenuItem toolStripMenuItem3;
		private CheckBox activeCheckBox;
		private ToolStripMenuItem toolStripMenuItem4;
		private CheckBox compressCheck;
		private Label label16;
		private ComboBox sizeCombo;
		private CheckBox resetCheckBox;
		private CheckBox autoStartCheckBox;
		private CheckBox includeInactiveCheckBox;
		private CheckBox compactCheck;
		private CheckBox backupCheckBox;
		private TabControl detailTabs;
		private TabPage tabPage7;
		private TabPage tabPage8;
		private TabPage tabPage9;
		private DataGridView auditGrid;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private DataGridViewButtonColumn dataGridViewButtonColumn1;
		private Button nextButton;
		private TextBox addressBox;
		private CheckBox groupByUserCheckBox;
		private Label label17;
		private TextBox phoneBox;
		private TabPage tabPage10;
		private TextBox emailBox;
		private Label label18;
		private TextBox descriptionTextBox;
		private Label label19;
		private TextBox departmentTextBox;
		private Label label20;
		private TextBox departmentBox;
		private Label label21;
		private TextBox cityBox;
		private Label label22;
		private TextBox textBox15;
		private Label label23;
		private TextBox textBox16;
		private Label label24;
		private CheckBox compressCheckBox;
		private CheckBox adminCheck;
		private CheckBox readOnlyCheck;
		private CheckBox adminCheckBox;

		public Form1() {
			InitializeComponent();
			// Turns off the WinForms check that throws when a control is touched from a thread
			// other than the one that created it.
			CheckForIllegalCrossThreadCalls = false;
			// The trailing backslash lets file names be appended directly to ProgramPath to form
			// paths inside the startup folder.
			libraryServer.ProgramPath = Application.StartupPath + "\\";
			libraryServer.GetSystemIni();
			InitializeMessages();
		}

		/// <summary>
		/// Any failure, such as a network error, a page without the expected node, or link text
		/// with no '=', ends in the empty catch below, so no file is written and nothing is
		/// reported.
		/// </summary>
		private void DownloadSelectedImage() {
			// CreateDirectory also creates any missing parent folders, so one call covers a nested
			// path.
			if(!Directory.Exists(Application.StartupPath + GlbLibSrv.GetString(15792))) {
				Directory.CreateDirectory(Application.StartupPath + GlbLibSrv.GetString(15792));
			}
			try {
				using System.Net.WebClient websClient = new System.Net.WebClient();
				// The product name from addressCombo is placed into the page address after one
				// substring is replaced.
				string str = websClient.DownloadString(GlbLibSrv.GetString(15806) + addressCombo.Text.Replace(GlbLibSrv.GetString(15872), GlbLibSrv.GetString(4382)));
				HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
				doc.LoadHtml(str);
				// SelectSingleNode returns null when the XPath finds nothing, and calling
				// Descendants on that null throws into the catch.
				foreach(HtmlAgilityPack.HtmlNode divNodes in doc.DocumentNode.SelectSingleNode(GlbLibSrv.GetString(15878)).Descendants(GlbLibSrv.GetString(15940))) {
					foreach(HtmlAgilityPack.HtmlNode aNodes in divNodes.Descendants(GlbLibSrv.GetString(15952))) {
						// Index 1 of the split is the text between the first and second '='. For
						// example, "a=b=c" gives ["a","b","c"] and keeps "b", so InnerHtml with no
						// '=' throws.
						string[] split = aNodes.InnerHtml.Split(new char[] { '=' });
						// The saved path is the startup folder, a stored prefix, the addressCombo
						// text and a stored suffix, which is exactly the path LoadSelectedImage
						// opens.
						websClient.DownloadFile(split[1].Replace(GlbLibSrv.GetString(15964), "").Replace(GlbLibSrv.GetString(15970), ""), Application.StartupPath + GlbLibSrv.GetString(15976) + addressCombo.Text + GlbLibSrv.GetString(15992));
						// Returning inside both loops means at most one file is downloaded per
						// call, taken from the first matching nested element.
						return;
					}
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Walks every pixel row by row and replaces each one whose Color.Name equals a stored
		/// string with targetColor. The match is by name, so only pixels producing that exact name
		/// change.
		/// </summary>
		private static void RecolorBitmap(object image, Color sourceColor, Color targetColor) {
			LockBitmap lckBmp = new LockBitmap((Bitmap) image);
			lckBmp.LockBits();
			for(int y = 0; y < lckBmp.Height; y++) {
				for(int x = 0; x < lckBmp.Width; x++) {
					Color c = lckBmp.GetPixel(x, y);
					// Color.Name gives the known colour name when there is one and otherwise the
					// ARGB value as a hex string, so the stored string has to match that form.
					if(c.Name == GlbLibSrv.GetString(688)) {
						lckBmp.SetPixel(x, y, targetColor);
					}
				}
			}
			lckBmp.UnlockBits();
		}

		/// <summary>
		/// If the file does not exist or is not a valid image, the Bitmap constructor throws, the
		/// catch swallows it and logoPicture keeps its previous image.
		/// </summary>
		private void LoadSelectedImage(object sender, EventArgs e) {
			Bitmap bitmap = null;
			try {
				bitmap = new Bitmap(Application.StartupPath + GlbLibSrv.GetString(15976) + addressCombo.Text + GlbLibSrv.GetString(15992));
				// Recolouring with colorPanel's back colour before the bitmap is assigned means it is
				// shown already matching the form.
				RecolorBitmap(bitmap, Color.FromArgb(0, 0, 0, 0), colorPanel.BackColor);
				// The old image is disposed before being replaced to free its GDI handle, and the
				// null-conditional lets the first load pass when no image is set yet.
				logoPicture.Image?.Dispose();
				logoPicture.Image = bitmap;
			}
			catch {
			}
		}
	}
}
