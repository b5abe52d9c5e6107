/*
 * Starts an external program, waits for it to exit and returns what it wrote to standard output,
 * turning backslashes in its path into the platform's separator.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace AutomationHelper
{
    public static class ProcessHelper
    {
        #region [Execute Method]

        public static void Execute(String processLocation, String workingDirectory, String arguments, out String output)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(processLocation.Replace('\\', Path.DirectorySeparatorChar), arguments);
            startInfo.WorkingDirectory = workingDirectory;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process process = Process.Start(startInfo))
            {
                // Reading all output before waiting keeps the call from hanging when the child
                // fills the redirected pipe.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        #endregion [Execute Method]
    }
}
