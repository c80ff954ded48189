using System;
using System.Windows.Forms;

namespace BOSConfig;

internal class Program
{
    [STAThread]
    private static void Main(params string[] args)
    {
        Application.EnableVisualStyles();
        Application.DoEvents();
        Application.Run(new MainForm(args));
    }
}
