/*
 * Declares a disposable factory contract whose instances are created, fetched and disposed by
 * Type. The Multiple variants also take a string instanceId, so one Type can have several
 * instances told apart by that id.
 */
using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    internal interface IRemFactory : IDisposable
    {
        [ComVisible(true)]
        object CreateInstance(Type interfaceType, object[] args);
        [ComVisible(true)]
        object GetInstanceOf(Type type);
        /// <summary>
        /// Disposing needs the same key used to fetch: the Type alone here, and the id plus the
        /// Type in the Multiple variant.
        /// </summary>
        [ComVisible(true)]
        void DisposeInstanceOf(Type type);
        [ComVisible(true)]
        object CreateMultipleInstance(string instanceId, Type interfaceType, object[] args);
        [ComVisible(true)]
        object GetMultipleInstanceOf(string instanceId, Type type);
        [ComVisible(true)]
        void DisposeMultipleInstanceOf(string instanceId, Type type);
    }
}
