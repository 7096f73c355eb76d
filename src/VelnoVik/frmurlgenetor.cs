namespace VelnoVik
{
    using System.Windows.Forms;

    public partial class frmurlgenetor : Form
    {


    }
}
