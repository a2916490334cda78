/*
 * Declares an empty internal class with no members in the RaltaLia.Windows.Forms namespace.
 */
#region Imports


#endregion Imports

namespace RaltaLia.Windows.Forms
{
    internal class NAMESPACE
    {
    }
}
