/*
 * Contract for a setting node that can translate itself, raise shallow or deep refresh events,
 * look up a property descriptor by id, and get or set its parent setting.
 */
using System;
using RaltaLia.Settings;
using System.ComponentModel;

namespace RaltaLia.Settings
{
    interface ISetting
    {
        event EventHandler RefreshNotification;
        event EventHandler DeepRefreshNotification;

        void Translate();
        void SendRefreshNotification();
        void SendDeepRefreshNotification();

        PropertyDescriptor GetModifier(string id);

        void SetMySettingParent(ISetting parent);
        ISetting GetMySettingParent();
    }
}
