using System.Management;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Connection to the WMI service of a machine.
    /// </summary>
    internal class ProcessConnection
    {
        /// <summary>
        /// Options of a WMI connection made with the rights of the current user.
        /// </summary>
        public static ConnectionOptions ProcessConnectionOptions()
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.Authentication = AuthenticationLevel.Default;
            options.EnablePrivileges = true;
            return options;
        }

        /// <summary>
        /// The WMI namespace path (e.g. \root\CIMV2) on the machine named machineName.
        /// </summary>
        public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
        {
            return new ManagementScope(@"\\" + machineName + path, options);
        }
    }
}
