// Stand-in for Microsoft's data connection dialog, which no package registry serves: a small
// Windows Forms dialog that shows a SQL Server connection (server, database, user, password) and
// lets the user change it and answer OK or Cancel.
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI
{
    public class DataConnectionDialog : Form
    {
        public readonly TextBox ServerBox = new TextBox { Name = "ServerBox" };
        public readonly TextBox DatabaseBox = new TextBox { Name = "DatabaseBox" };
        public readonly TextBox UserBox = new TextBox { Name = "UserBox" };
        public readonly TextBox PasswordBox = new TextBox { Name = "PasswordBox", UseSystemPasswordChar = true };
        public readonly Button OkButton = new Button { Name = "OkButton", Text = "OK", DialogResult = DialogResult.OK };
        public readonly Button CancelButton_ = new Button { Name = "CancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };

        public DataConnectionDialog()
        {
            Text = "Connection";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(320, 170);
            string[] labels = { "Server", "Database", "User", "Password" };
            TextBox[] boxes = { ServerBox, DatabaseBox, UserBox, PasswordBox };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + i * 28), AutoSize = true });
                boxes[i].SetBounds(90, 10 + i * 28, 220, 22);
                Controls.Add(boxes[i]);
            }
            OkButton.SetBounds(150, 130, 75, 26);
            CancelButton_.SetBounds(235, 130, 75, 26);
            Controls.Add(OkButton);
            Controls.Add(CancelButton_);
            AcceptButton = OkButton;
            CancelButton = CancelButton_;
        }

        /// <summary>
        /// The library dialog lets the user pick a data source and provider and keeps further
        /// connection properties. This stub knows only a SQL Server server, database, user and
        /// password, so a key such as Integrated Security in a string that is set is lost when the
        /// string is read back.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
                {
                    DataSource = ServerBox.Text, InitialCatalog = DatabaseBox.Text, UserID = UserBox.Text, Password = PasswordBox.Text
                };
                return builder.ConnectionString;
            }
            set
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(value ?? "");
                ServerBox.Text = builder.DataSource;
                DatabaseBox.Text = builder.InitialCatalog;
                UserBox.Text = builder.UserID;
                PasswordBox.Text = builder.Password;
            }
        }

        public static DialogResult Show(DataConnectionDialog dialog)
        {
            return dialog.ShowDialog();
        }
    }
}
