using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppSettings;
using Stimulsoft.Report.Design;

namespace VelnoVik {
	public partial class Form1 : Form {

		private CheckedListBox checkedListBoxAux = new CheckedListBox();
		//Instancia de las clases
		private GlbLibSrv glbLibSrv = new GlbLibSrv();
		private UserAutModel userAuthorization;
		private bool isUpdating;
		private string currentText = "";
		private DataTable dataTable1;
		private DataTable dataTable2;
		private DataTable dataTable3 = new DataTable();
		private Dictionary<int, string> itemNames = new Dictionary<int, string>();
		private UserSession userSession;
		private int selectedIndex;
		private System.ComponentModel.IContainer components;
		private TabControlExtender tabControlExtender1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private StatusStrip statusStrip1;
		private SplitContainer splitContainer1;
		private CheckedListBox checkedListBox1;
		private TabControl tabControl1;
		private TabPage tabPage3;
		private TableLayoutPanel tableLayoutPanel1;
		private ComboBox comboBox1;
		private Label label1;
		private TabPage tabPage4;
		private TableLayoutPanel tableLayoutPanel2;
		private Label label2;
		private DataGridView dataGridView1;
		private Button button1;
		private Label label3;
		private Button button2;
		private Label label4;
		private ComboBox comboBox2;
		private Label label5;
		private ComboBox comboBox3;
		private TextBox textBox1;
		private CheckBox checkBox1;
		private TabPage tabPage5;
		private Button button3;
		private Button button4;
		private Button button5;
		private Button button6;
		private Label label6;
		private Button button7;
		private CheckedListBox checkedListBox2;
		private Label label7;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem toolStripMenuItem1;
		private Panel panel4;
		private ComboBox comboBox4;
		private TabPage tabPage6;
		private CheckBox checkBox2;
		private CheckBox checkBox3;
		private Button button8;
		private TableLayoutPanel tableLayoutPanel3;
		private Panel panel5;
		private TextBox textBox2;
		private Button button9;
		private DataGridView dataGridView2;
		private Button button10;
		private Button button11;
		private Label label8;
		private Label label9;
		private CheckBox checkBox4;
		private Panel panel6;
		private PictureBox pictureBox1;
		private Panel panel7;
		private Panel panel8;
		private Label label10;
		private TextBox textBox3;
		private Panel panel9;
		private Button button12;
		private TextBox textBox4;
		private Label label11;
		private Label label12;
		private ComboBox comboBox5;
		private ToolStripSplitButton toolStripSplitButton1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
		private Button button13;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStrip toolStrip1;
		private ContextMenuStrip contextMenuStrip2;
		private ToolStripMenuItem toolStripMenuItem2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
		private CheckBox checkBox5;
		private Label label13;
		private TextBox textBox5;
		private Button button14;
		private Button button15;
		private Label label14;
		private TextBox textBox6;
		private Label label15;
		private TextBox textBox7;
		private ToolStripMenuItem toolStripMenuItem3;
		private CheckBox checkBox6;
		private ToolStripMenuItem toolStripMenuItem4;
		private CheckBox checkBox7;
		private Label label16;
		private ComboBox comboBox6;
		private CheckBox checkBox8;
		private CheckBox checkBox9;
		private CheckBox checkBox10;
		private CheckBox checkBox11;
		private CheckBox checkBox12;
		private TabControl tabControl2;
		private TabPage tabPage7;
		private TabPage tabPage8;
		private TabPage tabPage9;
		private DataGridView dataGridView3;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private DataGridViewButtonColumn dataGridViewButtonColumn1;
		private Button button16;
		private TextBox textBox8;
		private CheckBox checkBox13;
		private Label label17;
		private TextBox textBox9;
		private TabPage tabPage10;
		private TextBox textBox10;
		private Label label18;
		private TextBox textBox11;
		private Label label19;
		private TextBox textBox12;
		private Label label20;
		private TextBox textBox13;
		private Label label21;
		private TextBox textBox14;
		private Label label22;
		private TextBox textBox15;
		private Label label23;
		private TextBox textBox16;
		private Label label24;
		private CheckBox checkBox14;
		private CheckBox checkBox15;
		private CheckBox checkBox16;
		private CheckBox checkBox17;

		public Form1() {
			InitializeComponent();
			// SavingReport is static, so SaveReport handles saves from any designer in the
			// process.
			StiDesigner.SavingReport += new StiSavingObjectEventHandler(SaveReport);
			CheckForIllegalCrossThreadCalls = false;
		}

		private void DownloadSelectedImage() {
			// Creates the folder before any download so a save into it has a place to go.
			if(!Directory.Exists(Application.StartupPath + ciXb39YyLDClP9YONZ1(15792))) {
				Directory.CreateDirectory(Application.StartupPath + ciXb39YyLDClP9YONZ1(15792));
			}
			try {
				System.Net.WebClient websClient = new System.Net.WebClient();
				// The product name from comboBox2 is placed into the page address after one
				// substring is replaced.
				string str = websClient.DownloadString(ciXb39YyLDClP9YONZ1(15806) + comboBox2.Text.Replace(ciXb39YyLDClP9YONZ1(15872), ciXb39YyLDClP9YONZ1(4382)));
				HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
				doc.LoadHtml(str);
				// If the XPath matches nothing, SelectSingleNode returns null and this line
				// throws. The catch below then ends the method without a file.
				foreach(HtmlAgilityPack.HtmlNode divNodes in doc.DocumentNode.SelectSingleNode(ciXb39YyLDClP9YONZ1(15878)).Descendants(ciXb39YyLDClP9YONZ1(15940))) {
					foreach(HtmlAgilityPack.HtmlNode aNodes in divNodes.Descendants(ciXb39YyLDClP9YONZ1(15952))) {
						// Keeps the text after the first '='. With no '=' in the inner HTML,
						// split[1] throws and no file is saved.
						string[] split = aNodes.InnerHtml.Split(new char[] { '=' });
						// The target path is built from the same pieces LoadSelectedImage reads
						// from, so both must change together.
						websClient.DownloadFile(split[1].Replace(ciXb39YyLDClP9YONZ1(15964), "").Replace(ciXb39YyLDClP9YONZ1(15970), ""), Application.StartupPath + ciXb39YyLDClP9YONZ1(15976) + comboBox2.Text + ciXb39YyLDClP9YONZ1(15992));
						// Only the first matching element is downloaded, and returning here leaves
						// both loops.
						return;
					}
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Every pixel is visited row by row. A pixel is matched by comparing its Color.Name with a
		/// fixed name, and each match is overwritten with targetColor. The bitmap passed in is
		/// changed in place, so the caller sees the result in the same object.
		/// </summary>
		private static void RecolorBitmap(object image, Color sourceColor, Color targetColor) {
			LockBitmap lckBmp = new LockBitmap((Bitmap) image);
			lckBmp.LockBits();
			for(int y = 0; y < lckBmp.Height; y++) {
				for(int x = 0; x < lckBmp.Width; x++) {
					Color c = lckBmp.GetPixel(x, y);
					if(c.Name == ciXb39YyLDClP9YONZ1(688)) {
						lckBmp.SetPixel(x, y, targetColor);
					}
				}
			}
			// Runs once after the whole loop, so every read and write happens while the bitmap is
			// locked.
			lckBmp.UnlockBits();
		}

		/// <summary>
		/// Shows the picture saved by DownloadSelectedImage. If the file is missing or unreadable,
		/// the picture box keeps its previous image.
		/// </summary>
		private void LoadSelectedImage(object sender, EventArgs e) {
			Bitmap bitmap = null;
			try {
				bitmap = new Bitmap(Application.StartupPath + ciXb39YyLDClP9YONZ1(15976) + comboBox2.Text + ciXb39YyLDClP9YONZ1(15992));
				// Recolouring with panel8's back colour before the bitmap is assigned means it is
				// shown already matching the form.
				RecolorBitmap(bitmap, Color.FromArgb(0, 0, 0, 0), panel8.BackColor);
				pictureBox1.Image = bitmap;
			}
			catch {
			}
		}
	}
}
