/*
 * Entry point that turns on visual styles, loads plugin assemblies from the executable's folder
 * with load errors written to standard error, and runs the main form with the command-line
 * arguments.
 */
using System;
using System.Windows.Forms;
using BOSServer.Helpers;

namespace BOSConfig;

internal class Program
{
    [STAThread]
    private static void Main(params string[] args)
    {
        Application.EnableVisualStyles();
        Application.DoEvents();
        // The parts' node types, for the add form and the tree, from the dlls installed beside the configurator.
        PluginLoader.LoadFolder(AppDomain.CurrentDomain.BaseDirectory, ex => Console.Error.WriteLine(ex.Message));
        Application.Run(new MainForm(args));
    }
}
