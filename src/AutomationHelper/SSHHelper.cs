/*
 * Opens a password-authenticated SSH session through SshStream and closes it again; Disconnect
 * accepts null, so callers may pass a session that never opened.
 */
using System;
using Tamir.SharpSsh;

namespace AutomationHelper
{
    public static class SSHHelper
    {
        #region [Connect Methods]

        public static SshStream Connect(String machineName, String username, String password)
        {
            return new SshStream(machineName, username, password);
        }

        public static void Disconnect(SshStream ssh)
        {
            if (ssh != null)
                ssh.Close();
        }

        #endregion [Connect Methods]
    }
}
