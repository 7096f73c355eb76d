/*
 * A fixed dialog with a checkable list and OK and Cancel buttons that close it, when shown
 * modally, with the matching DialogResult. The caller assigns SrvLib and then calls LoadUsers to
 * fill the list.
 */
namespace VelnoVik
{
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    // Lists the users of BUSERACTLIST as "name=id" for checking, with OK and Cancel.
    public partial class frmUnAutUsers : Form
    {
        public GlbLibSrv SrvLib;
        public CheckedListBox chkDestUserList;
        private Button btnOk;
        private Button btnCancel;

        public frmUnAutUsers()
        {
            this.InitializeComponent();
        }

        public void LoadUsers()
        {
            // Clearing first lets LoadUsers run again without duplicate entries, and GROUP BY
            // gives one entry for each distinct BUSER and BNCHID pair.
            chkDestUserList.Items.Clear();
            DataTable users = SrvLib.GetDataTable("SELECT BUSER, BNCHID FROM BUSERACTLIST GROUP BY BUSER, BNCHID ORDER BY BUSER");
            if (SrvLib.KayıtVarmi(users))
            {
                foreach (DataRow row in users.Rows)
                {
                    chkDestUserList.Items.Add(row["BUSER"] + "=" + row["BNCHID"]);
                }
            }
        }

        private void InitializeComponent()
        {
            this.chkDestUserList = new CheckedListBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.chkDestUserList.CheckOnClick = true;
            this.chkDestUserList.Location = new Point(12, 12);
            this.chkDestUserList.Name = "chkDestUserList";
            this.chkDestUserList.Size = new Size(296, 274);
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(152, 296);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 26);
            this.btnOk.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(233, 296);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 26);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(320, 334);
            this.Controls.Add(this.chkDestUserList);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "frmUnAutUsers";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "frmUnAutUsers";
            this.ResumeLayout(false);
        }
    }
}
