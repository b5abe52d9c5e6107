/*
 * Tests the built WaitMachineActive program end to end by starting it with key=value arguments and
 * checking the exit code, where null means it was still polling after five seconds.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace WaitMachineActive.Tests
{
    public class ProgramTests
    {
        #region [Run Helper]

        // Runs the built program, which finds Tools/ beside itself, from another folder and returns
        // its exit code, or null while it is still polling after 5 seconds.
        private static int? Run(params String[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet") { WorkingDirectory = System.IO.Path.GetTempPath() };
            startInfo.ArgumentList.Add(AppContext.BaseDirectory + "WaitMachineActive.dll");
            foreach (String argument in arguments)
                startInfo.ArgumentList.Add(argument);
            using (Process process = Process.Start(startInfo))
            {
                if (process.WaitForExit(5000))
                    return process.ExitCode;
                process.Kill(true);
                return null;
            }
        }

        #endregion [Run Helper]

        [Fact]
        public void LinuxJobWaitsForTheLogin()
        {
            // With the wrong password the program keeps retrying, so Run times out and returns
            // null.
            Assert.Null(Run("Machine=localhost", "Username=tester", "Password=wrong", "IsLinux=true"));
            // Key casing differs and the password contains an equals sign, yet this run must still
            // end with exit code 0.
            Assert.Equal(0, Run("machine=localhost", "USERNAME=tester", "password=s3cret=x", "IsLinux=True"));
        }

        [Fact]
        public void WindowsJobWaitsForTheServiceControlManager()
        {
            Assert.Null(Run("Machine=localhost", "Username=user", "Password=pass", "IsLinux=false"));
            // Listening on loopback port 445 lets the second run find something answering there;
            // on Unix, binding this low port usually needs elevated rights.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 445);
            listener.Start();
            try
            {
                Assert.Equal(0, Run("Machine=localhost", "Username=user", "Password=pass", "IsLinux=false"));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void MissingKeyEndsAtOnce()
        {
            // A null result also fails here, because null > 0 evaluates to false.
            Assert.True(Run("Machine=localhost", "Username=tester", "IsLinux=true") > 0);
        }
    }
}
