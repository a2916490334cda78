/*
 * Declares a void delegate that takes Types, a known instrument name string and a channel URI
 * string.
 */
using System;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;


using System.Windows.Forms;

using System.Runtime.Remoting.Messaging;

namespace RaltaLia
{
    internal delegate void RemoteInstrumentObjectGrabber(Type[] types, string knownInstrumentName, string channelUri);
}
