/*
 * Declares a comparison of two untyped objects that returns an int.
 */
using System.Windows.Forms;

namespace RaltaLia.Settings
{
    interface IComparator
    {
        int Compare(object a, object b);
    }
}
