/*
 * Starts the Windows Forms message loop on an STA thread, with TokenKontrol.Form1 as the main
 * window.
 */
using System;
using System.Windows.Forms;

namespace Welvitia.com
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new TokenKontrol.Form1());
        }
    }
}
