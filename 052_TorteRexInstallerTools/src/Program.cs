/*
 * Checks each command-line argument as a process name. At the first name with a running process,
 * it shows a stop message and exits with 1; otherwise it returns 0.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TorteRex.InstallerTools
{
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            foreach (var processName in args)
            {
                var runningProcesses = Process.GetProcessesByName(processName);

                if (runningProcesses.Length > 0)
                {
                    // An invisible, topmost owner form keeps the message box in front of other
                    // windows.
                    Form owner = new Form();
                    owner.ShowInTaskbar = false;
                    owner.Opacity = 0;
                    owner.TopMost = true;
                    owner.Load += (s, e) =>
                        {
                            owner.Activate();
                            MessageBox.Show(owner, "Please close the application you want to upgrade and try again.", "Application Running", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            // Closing the form ends Application.Run, so control returns here.
                            owner.Close();
                        };

                    Application.Run(owner);

                    return 1;
                };
            }

            // Also reached when no arguments are given.
            return 0;
        }
    }
}
