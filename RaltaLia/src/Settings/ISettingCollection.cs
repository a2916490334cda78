/*
 * Contract for a collection of expandable settings: add, remove by instance or id, and push parent
 * links to members.
 */
using RaltaLia.Settings;

namespace RaltaLia.Settings
{
    interface ISettingCollection
    {
        void Add(ExpandableSetting setting);
        bool RemoveWithID(string id);
        bool Remove(ExpandableSetting setting);
        void PropagateSettingParent();
    }
}
