/*
 * Names the scope parameter codes 0 through 4 as int values, written out so that reordering
 * members keeps each number.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    internal enum ScopeParam : int
    {
        [ComVisible(true)]
        ExternalTrig = 0,
        [ComVisible(true)]
        NbChannels = 1,
        [ComVisible(true)]
        TimeBase = 2,
        [ComVisible(true)]
        TimeBaseList = 3,
        [ComVisible(true)]
        AmplitudeList = 4,
    }
}
