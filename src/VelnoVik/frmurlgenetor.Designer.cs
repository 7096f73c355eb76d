namespace VelnoVik
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public partial class frmurlgenetor : Form
    {
        private bool isLoading;

        public GlbLibSrv SrvLib;

        public frmurlgenetor()
        {

            this.InitializeComponent();
        }

        public string Base64Encode(string metin)
        {
            try
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(metin));
            }
            catch
            {

                return metin;
            }
        }

        public string Base64Decode(string sifreliMetin)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(sifreliMetin));
            }
            catch 
            {

                return sifreliMetin;
            }
        }

        private void btnCreateUrl_Click(object o, System.EventArgs p)
        {

            string edt1 = "http://" + edttdsip.Text + "/Serves/Stil/Logo/applogo.png";

            string edt2 = edtcompany.Text;
            string edt3 = edtapikey.Text;

            string linkx = "https://app.quickchart.io/qr?text=" + Base64Encode(edt1) + "&company=" + Base64Encode(edt2) + "&apikey=" + Base64Encode(edt3);

            Clipboard.SetText(linkx);

            MessageBox.Show('\n' + linkx + '\n', "App Lisans Key", MessageBoxButtons.OK);

        }

        private void btnLicenseKey_Click(object o, System.EventArgs p)
        {

            string edt1 = "http://" + edttdsip.Text + "/Serves/Login.ashx";

            string edt2 = edtcompany.Text;
            string edt3 = edtapikey.Text;
            string edt4 = edtACTId.Text;

            string linkx = "http://app.vendor.example/Serves/Postify.ashx?ip=" + Base64Encode(edt1) + "&company=" + Base64Encode(edt2) + "&apikey=" + Base64Encode(edt3) + "&actid=" + Base64Encode(edt4);

            Clipboard.SetText(linkx);

            MessageBox.Show('\n' + linkx + '\n', "App Lisans Key", MessageBoxButtons.OK);
        }

        private void edtACTId_TextChanged(object o, System.EventArgs p)
        {

            btnLicenseKey.Visible = edtACTId.Text.Length > 0;
        }

        private void frmurlgenetor_Load(object o, System.EventArgs p)
        {

            isLoading = true;

            try
            {


                SrvLib.ComboDoldur(cmbUsers, "SELECT BNCHID,BUSER from BUSERACTLIST where COMPANY='" + edtcompany.Text.Replace("'", "''") + "' group by BNCHID,BUSER ORDER BY BNCHID ASC");

                string edtserver = "http://" + edttdsip.Text + "/Serves/Login.ashx";
                string edtComp = edtcompany.Text;
                string edtKey = edtapikey.Text;
                string Edtucid = "";



                DataTable dtGetAct = SrvLib.GetDataTable("SELECT BNCHID,BUSER from BUSERACTLIST where COMPANY='" + edtcompany.Text.Replace("'", "''") + "' group by BNCHID,BUSER ORDER BY BNCHID ASC");



                using (dtGetAct)
                {
                    dtGetAct.Columns.Add("ACTURL");
                    int i1 = 0;
                    while (i1 < dtGetAct.Rows.Count)
                    {

                        Edtucid = dtGetAct.Rows[i1]["BNCHID"].ToString();

                        dtGetAct.Rows[i1]["ACTURL"] = "http://app.vendor.example/Serves/Postify.ashx?ip=" + Base64Encode(edtserver) + "&company=" + Base64Encode(edtComp) + "&apikey=" + Base64Encode(edtKey) + "&actid=" + Base64Encode(Edtucid);

                        i1++;
                    }

                    dataGridView1.DataSource = dtGetAct;

                }


            }

            catch (System.Exception)
            {
                return;
            }
            finally
            {

                isLoading = false;


            }

        }

        private void cmbUsers_SelectedIndexChanged(object o, System.EventArgs p)
        {
            if (!isLoading)
            {
                edtACTId.Text = SrvLib.FieldToInt(cmbUsers.SelectedValue).ToString();
            }

            if (edtACTId.Text == "")
            {

                edtACTId.Text = "";

            }


        }


        private void dataGridView1_CellContentClick(object o, System.Windows.Forms.DataGridViewCellEventArgs p)
        {

        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {

            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.cmbUsers = new System.Windows.Forms.ComboBox();
            this.lblSystem = new System.Windows.Forms.Label();
            this.edtACTId = new System.Windows.Forms.TextBox();
            this.lblActivity = new System.Windows.Forms.Label();
            this.edtcompany = new System.Windows.Forms.TextBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.edtapikey = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.edttdsip = new System.Windows.Forms.TextBox();
            this.btnCreateUrl = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnLicenseKey = new System.Windows.Forms.Button();

            ((ISupportInitialize)this.dataGridView1).BeginInit();



            this.SuspendLayout();
            this.groupBox1.SuspendLayout();



            this.groupBox1.Controls.Add(this.dataGridView1);
            this.groupBox1.Controls.Add(this.cmbUsers);
            this.groupBox1.Controls.Add(this.lblSystem);
            this.groupBox1.Controls.Add(this.edtACTId);
            this.groupBox1.Controls.Add(this.lblActivity);
            this.groupBox1.Controls.Add(this.edtcompany);
            this.groupBox1.Controls.Add(this.lblCompany);
            this.groupBox1.Controls.Add(this.edtapikey);
            this.groupBox1.Controls.Add(this.lblServer);
            this.groupBox1.Controls.Add(this.edttdsip);
            this.groupBox1.Dock = (System.Windows.Forms.DockStyle)System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = (System.Drawing.Point)new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);
            this.groupBox1.Padding = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = (System.Drawing.Size)new System.Drawing.Size(982, 278);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Name = (string)"groupBox1";
            this.lblStatus.Margin = (System.Windows.Forms.Padding)new global::System.Windows.Forms.Padding(4, 0, 4, 0);

            this.lblStatus.Dock = (System.Windows.Forms.DockStyle)System.Windows.Forms.DockStyle.Bottom;
            this.lblStatus.Location = (System.Drawing.Point)new System.Drawing.Point(0, 353);
            this.lblStatus.Size = (System.Drawing.Size)new System.Drawing.Size(0, 19);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Name = (string)"lblStatus";
            this.lblStatus.TabIndex = 2;


            this.btnLicenseKey.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);

            this.btnLicenseKey.DialogResult = (System.Windows.Forms.DialogResult)System.Windows.Forms.DialogResult.OK;
            this.btnLicenseKey.Location = (System.Drawing.Point)new System.Drawing.Point(14, 304);
            this.btnLicenseKey.Name = (string)"btnLicenseKey";
            this.btnLicenseKey.Size = (System.Drawing.Size)new System.Drawing.Size(170, 34);
            this.btnLicenseKey.TabIndex = 3;
            this.btnLicenseKey.Text = (string)"Atık Ekle";
            this.btnLicenseKey.UseVisualStyleBackColor = true;
            this.btnLicenseKey.Visible = false;
            this.btnLicenseKey.Click += (System.EventHandler)this.btnLicenseKey_Click;



            this.btnCreateUrl.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);

            this.btnCreateUrl.DialogResult = (System.Windows.Forms.DialogResult)System.Windows.Forms.DialogResult.OK;
            this.btnCreateUrl.Location = (System.Drawing.Point)new System.Drawing.Point(321, 304);
            this.btnCreateUrl.Name = (string)"btnCreateUrl";
            this.btnCreateUrl.Size = (System.Drawing.Size)new System.Drawing.Size(170, 34);

            this.btnCreateUrl.TabIndex = 1;
            this.btnCreateUrl.Text = (string)"Url Oluştur";
            this.btnCreateUrl.UseVisualStyleBackColor = true;

            this.btnCreateUrl.Click += (System.EventHandler)this.btnCreateUrl_Click;

            this.edtcompany.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);
            this.edtcompany.BorderStyle = (System.Windows.Forms.BorderStyle)System.Windows.Forms.BorderStyle.None;

            this.edtcompany.Font = (System.Drawing.Font)new System.Drawing.Font((string)"Arial", 18f, (System.Drawing.FontStyle)System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)System.Drawing.GraphicsUnit.Point, (byte)162);
            this.edtcompany.Location = (System.Drawing.Point)new System.Drawing.Point(14, 173);
            this.edtcompany.Size = (System.Drawing.Size)new System.Drawing.Size(462, 29);
            this.edtcompany.BackColor = System.Drawing.Color.FromArgb((int)((byte)192), (int)(byte)(255), (int)((byte)192));
            this.edtcompany.Name = (string)"edtCOMPANY";
            this.edtcompany.TabIndex = 25;

            this.edttdsip.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);
            this.edttdsip.BorderStyle = (System.Windows.Forms.BorderStyle)System.Windows.Forms.BorderStyle.None;

            this.edttdsip.Font = (System.Drawing.Font)new System.Drawing.Font((string)"Arial", 18f, (System.Drawing.FontStyle)System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)System.Drawing.GraphicsUnit.Point, (byte)162);
            this.edttdsip.Location = (System.Drawing.Point)new System.Drawing.Point(14, 50);
            this.edttdsip.Size = (System.Drawing.Size)new System.Drawing.Size(462, 29);

            this.edttdsip.BackColor = System.Drawing.Color.FromArgb((int)((byte)192), (int)(byte)(255), (int)((byte)192));
            this.edttdsip.Name = (string)"edttdsip";
            this.edttdsip.TabIndex = 21;
            this.edtapikey.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);
            this.edtapikey.BorderStyle = (System.Windows.Forms.BorderStyle)System.Windows.Forms.BorderStyle.None;

            this.edtapikey.Font = (System.Drawing.Font)new System.Drawing.Font((string)"Arial", 18f, (System.Drawing.FontStyle)System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)System.Drawing.GraphicsUnit.Point, (byte)162);
            this.edtapikey.Location = (System.Drawing.Point)new System.Drawing.Point(14, 113);
            this.edtapikey.Size = (System.Drawing.Size)new System.Drawing.Size(462, 29);

            this.edtapikey.BackColor = System.Drawing.Color.FromArgb((int)((byte)192), (int)(byte)(255), (int)((byte)192));
            this.edtapikey.Name = (string)"edtCode";
            this.edtapikey.TabIndex = 23;
            this.lblSystem.Margin = (System.Windows.Forms.Padding)new global::System.Windows.Forms.Padding(4, 0, 4, 0);

            this.lblSystem.AutoSize = true;
            this.lblSystem.Location = (System.Drawing.Point)new System.Drawing.Point(9, 208);
            this.lblSystem.Name = (string)"lblSystem";
            this.lblSystem.Size = (System.Drawing.Size)new System.Drawing.Size(52, 19);

            this.lblSystem.TabIndex = 28;
            this.lblSystem.Text = (string)"Sistem";

            this.cmbUsers.FormattingEnabled = (bool)true;
            this.cmbUsers.Location = (System.Drawing.Point)new System.Drawing.Point(14, 235);
            this.cmbUsers.Name = (string)"cmbUsers";
            this.cmbUsers.Size = (System.Drawing.Size)new System.Drawing.Size(462, 27);
            this.cmbUsers.DropDownStyle = (System.Windows.Forms.ComboBoxStyle)System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUsers.AccessibleRole = (System.Windows.Forms.AccessibleRole)System.Windows.Forms.AccessibleRole.None;


            this.cmbUsers.TabIndex = 29;
            this.cmbUsers.SelectedIndexChanged += (System.EventHandler)this.cmbUsers_SelectedIndexChanged;
            this.lblActivity.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4, 0, 4, 0);

            this.lblActivity.AutoSize = true;
            this.lblActivity.Location = (System.Drawing.Point)new System.Drawing.Point(9, 145);
            this.lblActivity.Name = (string)"lblActivity";
            this.lblActivity.Size = (System.Drawing.Size)new System.Drawing.Size(69, 19);

            this.lblActivity.TabIndex = 26;
            this.lblActivity.Text = (string)"Actvite";
            this.lblServer.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4, 0, 4, 0);

            this.lblServer.AutoSize = true;
            this.lblServer.Location = (System.Drawing.Point)new System.Drawing.Point(9, 23);
            this.lblServer.Name = (string)"lblServer";

            this.lblServer.Size = (System.Drawing.Size)new System.Drawing.Size(160, 19);

            this.lblServer.TabIndex = 22;
            this.lblServer.Text = (string)"Server Adresi:";
            this.lblCompany.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4, 0, 4, 0);

            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = (System.Drawing.Point)new System.Drawing.Point(9, 84);
            this.lblCompany.Name = (string)"lblCompany";
            this.lblCompany.Size = (System.Drawing.Size)new System.Drawing.Size(58, 19);

            this.lblCompany.TabIndex = 24;
            this.lblCompany.Text = (string)"Şirkte";
            this.edtACTId.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);


            this.edtACTId.BorderStyle = (System.Windows.Forms.BorderStyle)System.Windows.Forms.BorderStyle.None;

            this.edtACTId.Font = (System.Drawing.Font)new System.Drawing.Font((string)"Arial", 18f, (System.Drawing.FontStyle)System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)System.Drawing.GraphicsUnit.Point, (byte)162);
            this.edtACTId.Location = (System.Drawing.Point)new System.Drawing.Point(14, 235);
            this.edtACTId.Name = (string)"edtACTId";
            this.edtACTId.Size = (System.Drawing.Size)new System.Drawing.Size(462, 29);

            this.edtACTId.BackColor = System.Drawing.Color.FromArgb((int)((byte)192), (int)(byte)(255), (int)((byte)192));
            this.edtACTId.Visible = false;
            this.edtACTId.TextChanged += (System.EventHandler)this.edtACTId_TextChanged;

            this.edtACTId.TabIndex = 27;




            this.dataGridView1.ColumnHeadersHeightSizeMode = (System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode)System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = (System.Drawing.Point)new System.Drawing.Point(494, 28);
            this.dataGridView1.Name = (string)"dataGridView1";
            this.dataGridView1.AllowUserToAddRows = (bool)false;
            this.dataGridView1.AllowUserToDeleteRows = (bool)false;
            this.dataGridView1.Size = (System.Drawing.Size)new System.Drawing.Size(481, 234);
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.TabIndex = 30;

            this.dataGridView1.CellContentClick += (System.Windows.Forms.DataGridViewCellEventHandler)this.dataGridView1_CellContentClick;


            this.AutoScaleDimensions = (System.Drawing.SizeF)new System.Drawing.SizeF(9f, 19f);
            this.AutoScaleMode = (System.Windows.Forms.AutoScaleMode)System.Windows.Forms.AutoScaleMode.Font;


            this.ClientSize = (System.Drawing.Size)new System.Drawing.Size(982, 372);
            this.Controls.Add(this.btnLicenseKey);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnCreateUrl);

            this.Controls.Add(this.groupBox1);

            this.Font = (System.Drawing.Font)new System.Drawing.Font((string)"Arial", 12f, (System.Drawing.FontStyle)System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)System.Drawing.GraphicsUnit.Point, (byte)162);
            this.Margin = (System.Windows.Forms.Padding)new System.Windows.Forms.Padding(4);

            this.Name = (string)"frmurlgenetorsify";
            this.Text = (string)"Url Generator";
            this.Load += (System.EventHandler)this.frmurlgenetor_Load;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();


            ((ISupportInitialize)this.dataGridView1).EndInit();

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        Label lblStatus;

        System.Windows.Forms.Button btnLicenseKey;

        System.Windows.Forms.Button btnCreateUrl;

        System.ComponentModel.IContainer components;

        GroupBox groupBox1;

        Label lblActivity;
        Label lblCompany;

        Label lblServer;

        public TextBox edtcompany;
        public TextBox edtapikey;
        public TextBox edttdsip;

        Label lblSystem;

        public TextBox edtACTId;

        ComboBox cmbUsers;

        DataGridView dataGridView1;
    }
}
