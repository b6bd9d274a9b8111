using System;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
