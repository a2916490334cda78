/*
 * Extends IAcqDataProvider with scope parameters that are read and written by ScopeParam key as
 * boxed objects.
 */
using Microsoft.Win32;
using System.Runtime.InteropServices;
using RaltaLia.Acq;

namespace RaltaLia.Acq
{
    internal interface IScopeAcqDataProvider : IAcqDataProvider
    {
        [ComVisible(true)]
        object GetParameter(ScopeParam param);
        [ComVisible(true)]
        object SetParameter(ScopeParam param, object val);
    }
}
