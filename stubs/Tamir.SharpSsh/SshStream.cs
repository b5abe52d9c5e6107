// Stand-in for SharpSSH's SshStream: SharpSSH is served by no package registry, so this small
// replacement does the real SSH work through SSH.NET.
using Renci.SshNet;

namespace Tamir.SharpSsh
{
    public class SshStream
    {
        private readonly SshClient client;
        private readonly ShellStream shell;

        // Logs in with the password on the host's port 22 and opens a shell.
        public SshStream(string host, string username, string password)
        {
            client = new SshClient(host, 22, username, password);
            client.Connect();
            shell = client.CreateShellStream("dumb", 80, 24, 0, 0, 1024);
        }

        public void Close()
        {
            shell.Dispose();
            client.Dispose();
        }
    }
}
