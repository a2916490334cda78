/*
 * Command surface of a proxy for the Ems modules. AI settings, units, packages, network and board
 * settings arrive through setters, per-application Stop and Reconnect calls act on named apps, and
 * connection, DAI and module-index members set state. With no access modifier and no ComVisible
 * attributes, the interface is internal by default.
 */
using RaltaLia.GarmeTec.PrivoTia;
using System;

namespace RaltaLia.Instruments
{
    interface IEmsProxy
    {
        /// <summary>
        /// The three AI calls each take their own array, so types, maxima and minima arrive
        /// separately.
        /// </summary>
        void AIChanged(int[] types);
        void AIMaxChanged(float[] max);
        void AIMinChanged(float[] min);
        void UnitsChanged(int unitsType);

        void AvailablePackages(Int32[] packages9063, Int32 packages8960);
        void SetACNetwork(LVEmsGlobal.ACNetwork networkFreq);
        void SetFormFactor(LVEmsGlobal.FormFactor formfactor);
        void SetRevisionBoard(Int32 revisionBoard);
        void ActivateInstrument(String instrument);
        void StopChopper();
        void StopPmsm();
        void StopVelo();
        void StopGeneratorCtrl();
        void StopHomeEnergy();
        void StopThyristor();
        void StopSvc();
        void StopHvdc();
        void StopPWMRectifier();
        void StopSynchroscope();
        void StopStatCom();
        void StopDfig();
        void Stop8960();
        void Stop8540();
        /// <summary>
        /// Velo, Synchroscope and 8540 have Stop calls but no Reconnect counterpart.
        /// </summary>
        void Reconnect8960();
        void ReconnectChopper();
        void ReconnectThyristor();
        void ReconnectHomeEnergy();
        void ReconnectPWMRectifier();
        void ReconnectPmsm();
        void ReconnectGeneratorCtrl();
        void ReconnectHvdc();
        void ReconnectSvc();
        void ReconnectStatCom();
        void ReconnectDfig();
        void SetConnectionState(String serialNumber,LVEmsGlobal.ConnectionState state);
        /// <summary>
        /// Unlike SetConnectionState, this takes no serial number, so callers cannot ask for the
        /// state by serial number.
        /// </summary>
        LVEmsGlobal.ConnectionState GetConnectionState();
        void Set8960NotAvailable();
        void Set8960Available();
        void SetDAIOpened(int moduleIndex);
        void SetDAIClosed();
        void DAISlaveAvailable(Boolean value);
        void SetModuleIndexForScadaStatCom(int index);
        void SetModuleIndexForPMSG(int index);
        void SetModuleIndexForDFIGDual(int index);
        void EnablePmsg(Boolean value);
        void EnableDfigDual(Boolean value);
        void EnableApp(Boolean value);
        int GetIndex();
    }
}
