using System;
using System.Windows.Forms;

namespace MoneyCounter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Mono ends the program on an exception in a click, losing what is not saved; show it and go on, as on Windows.
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message);
            Application.Run(new MainForm());
        }
    }
}
