/*
 * Walks the members of one module type by increasing index and asks each through AcqWrapped for
 * its 32 functionality keys, stopping at the first member whose query fails. Each found member
 * becomes one LVEmsFunctionality. Its functionality slots list every index j whose hash of the
 * serial number, formatted with j, equals one of the keys. The static fields are overwritten by
 * each member read, so the getters return the firmware version, form factor and serial number of
 * the last member found.
 */
using System.Collections.Generic;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.LorvaNo;

namespace RaltaLia.GarmeTec.Acq
{
    class ModuleFunctionality
    {
        /// <summary>
        /// Stay at 0 and the empty string until a member is read successfully in
        /// GetModuleFunctionality.
        /// </summary>
        public static int firmwareVersion = 0;
        public static string serialNumber = "";
        public static byte factor = 0;

        public static List<LVEmsFunctionality> GetModuleFunctionality(LVEmsGlobal.Module moduleType)
        {
            List<LVEmsFunctionality>  functionalityList = new List<LVEmsFunctionality>();
            bool result = true;
            int memberIndex = 0;

            // moduleInList is passed to GetFunctionality, and moduleInListSN is how many serial
            // indices j are tried. For module types outside the switch both stay 0, so no index is
            // tried and every slot stays −1.
            int moduleInList = 0, moduleInListSN = 0;

            switch (moduleType)
            {
                case LVEmsGlobal.Module.Module9063:
                    moduleInList = 9063;
                    moduleInListSN = 18;
                    break;
                case LVEmsGlobal.Module.Module8960:
                    moduleInList = 8960;
                    moduleInListSN = 7;
                    break;

            }

            // Runs at least once; if member 0 already fails, the returned list is empty.
            // memberIndex advances after failures too, but the loop ends on the first one.
            while (result)
            {
                AcqWrapped acq = new AcqWrapped((int)moduleType, memberIndex, 1000);
                LVEmsFunctionality moduleSettings = new LVEmsFunctionality();
                moduleSettings.memberIndex = memberIndex;

                result = acq.GetFunctionality(moduleSettings.keys, moduleInList);

                if (result)
                {
                    acq.GetModuleSerialNumber(ref moduleSettings.serialNumber);
                    int i;

                    // Unmatched slots keep −1, so the matched j values sit at the front in
                    // ascending order, followed by −1 entries.
                    for (i = 0; i < 32; i++)
                    {
                        moduleSettings.functionality[i] = -1; //Invalidate all values
                    }

                    int functionalityIndex = 0;
                    for (int j = 0; j < moduleInListSN; j++)
                    {
                        uint serialNumberFormatedToInt32 = Utils.formatSerialToUInt32(moduleSettings.ExtractSerialNumber(),j);
                        // Each key is compared separately, so a j that equals more than one key is
                        // recorded once per match.
                        for (int k = 0; k < 32; k++)
                            if (moduleSettings.keys[k] == Utils.hash32shiftmult(serialNumberFormatedToInt32))
                            {
                                moduleSettings.functionality[functionalityIndex] = j;
                                functionalityIndex++;
                            }
                    }
                    functionalityList.Add(moduleSettings);

                    if (moduleType == LVEmsGlobal.Module.Module9063)
                    {
                        acq.ReadFirmwareVersion(5, 16, 129);
                        firmwareVersion = (int)acq.GetFirmwareVersion();
                        factor = acq.Get9063FormFactor(17);
                    }
                    else if (moduleType == LVEmsGlobal.Module.Module8960)
                    {
                        acq.ReadFirmwareVersion(3, 2, 131);
                        firmwareVersion = (int)acq.GetFirmwareVersion();
                        factor = acq.Get8960FormFactor(21);
                    }

                    // Replaces the static serial number with this member's.
                    acq.GetModuleSerialNumber(ref serialNumber);
                }
                memberIndex++;
                // Disposed on every pass, including the failing pass that ends the loop.
                acq.Dispose();
            }
            return functionalityList;
        }

        public static int GetFirmwareVersion()
        {
            return firmwareVersion;
        }

        public static string GetSerialNumber()
        {
            return serialNumber;
        }

        public static byte GetFactor()
        {
            return factor;
        }
    }
}
