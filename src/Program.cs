/*
 * Polls a remote machine until it responds or ten minutes pass, then reports the result through
 * the process exit code. Key=value command-line arguments give the machine, the credentials and
 * whether it runs Linux. A Windows target is probed by running PsService to query its spooler
 * service. A Linux target is probed by opening an SSH connection. Any exception during an attempt
 * counts as not yet active, and each attempt is followed by a one-second pause.
 */
using System;
using Tamir.SharpSsh;
using AutomationHelper;
using System.Threading;

namespace WaitMachineActive
{
    class Program
    {
        #region [Main Method]

        static void Main(string[] args)
        {
            #region [---Initialization---]

            // A missing key throws here, so the process ends before any polling starts.
            string MachineName = GetCommandLineArgument(args, "Machine");
            string Username = GetCommandLineArgument(args, "Username");
            string Password = GetCommandLineArgument(args, "Password");
            // Convert.ToBoolean accepts "true" or "false" in any letter case, and other text
            // throws.
            bool IsLinux = Convert.ToBoolean(GetCommandLineArgument(args, "IsLinux"));
            DateTime StartTime = DateTime.Now;
            bool isMachineActive = false;
            // Seconds, compared against the elapsed TotalSeconds; an attempt that starts just
            // before the limit still runs to completion.
            int TimeOut = 600;

            #endregion [---Initialization---]

            while (!isMachineActive && DateTime.Now.Subtract(StartTime).TotalSeconds < TimeOut)
            {
                #region [---Wait Till the Machine Gets Connected---]

                try
                {
                    if (!IsLinux)
                    {
                        string OutputString = null;
                        string ProcessLocation = String.Format(@"{0}Tools\PsService.exe", System.AppContext.BaseDirectory);
                        string Arguments = string.Format(@"-accepteula \\{0} -u ""{1}"" -p ""{2}""  {3}", MachineName, Username, Password, "query spooler");
                        AutomationHelper.ProcessHelper.Execute(ProcessLocation, String.Empty, Arguments, out OutputString);
                        // The machine counts as active only when the query output contains the
                        // spooler's service-name line.
                        if (!String.IsNullOrEmpty(OutputString) && OutputString.IndexOf("SERVICE_NAME: Spooler") >= 0)
                            isMachineActive = true;
                    }
                    else
                    {
                        SshStream ssh = null;
                        try
                        {
                            if ((ssh = AutomationHelper.SSHHelper.Connect(MachineName, Username, Password)) != null)
                            {
                                isMachineActive = true;
                            }
                        }
                        catch { }
                        finally
                        {
                            // Runs whether or not Connect returned a stream, so ssh can still be
                            // null here.
                            AutomationHelper.SSHHelper.Disconnect(ssh);
                        }

                    }

                }
                catch { }

                Thread.Sleep(1000);
                #endregion [---Wait Till the Machine Gets Connected---]
            }

            #region [---Quit the App---]

            // Exit code 0 means the machine answered; -1 means the timeout expired first.
            if (isMachineActive)
                Environment.Exit(0);
            else
                Environment.Exit(-1);
            #endregion [---Quit the App---]
        }

        #endregion [Main Method]

        #region [Get CommandLine Argument Method]

        private static String GetCommandLineArgument(String[] arguments, String key)
        {
            String value = null;
            bool keyFound = false;
            foreach (String argument in arguments)
            {
                // The key is the text before the first '='. The value is split with a limit of
                // two, so for "Machine=host=1" the key is "Machine" and the value is "host=1".
                String argumentKey = argument.Split('=')[0];
                if (argumentKey.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    keyFound = true;
                    value = argument.Split(new char[] { '=' }, 2)[1];
                    break;
                }

            }
            // The first matching argument wins, and later duplicates are ignored.
            if (!keyFound)
                throw new Exception(String.Format("Key {0} does not exists.", key));
            return value;
        }

        #endregion [Get CommandLine Argument Method]
    }
}
