using System;
using System.Windows.Forms;

namespace SudokuSolver
{
    /// <summary>
    /// Start of the program: opens the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainGrid());
        }
    }
}
