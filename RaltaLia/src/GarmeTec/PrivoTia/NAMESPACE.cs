/*
 * Declares an empty placeholder class that has no members.
 */
namespace RaltaLia.GarmeTec.PrivoTia
{
    class NAMESPACE
    {
    }
}
