/*
 * Declares the COM-visible contract of a controller that extends IController with connection
 * handling, many void setters, Send and Ask operations that return a bool, and a few getters.
 * Every member carries its own ComVisible(true) attribute. The interface holds no state and fixes
 * only signatures, so nothing here enforces an order between setter calls and the Send calls.
 */
using Microsoft.Win32;


using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    internal interface IMWDaiController : IController
    {
        [ComVisible(true)]
        void Connect();
        [ComVisible(true)]
        void Disconnect();

        /// <summary>
        /// Connection state is a method here, whereas IRefrigController exposes it as a read-only
        /// Connected property.
        /// </summary>
        [ComVisible(true)]
        bool IsConnected();

        [ComVisible(true)]
        void SetRFPower(bool value);
        [ComVisible(true)]
        void SetVcoModulation(bool value);
        [ComVisible(true)]
        void SetPinModulation(bool value);
        [ComVisible(true)]
        void SetVCOSource(bool value);
        [ComVisible(true)]
        void SetStartScopeAcq(bool value);
        [ComVisible(true)]
        void SetGNDin4(bool value);
        [ComVisible(true)]
        void SetADC1Gain(byte value);
        [ComVisible(true)]
        void SetADC1Source(byte value);
        [ComVisible(true)]
        void SetADC1Filter(byte value);
        [ComVisible(true)]
        void SetADC2Gain(byte value);
        [ComVisible(true)]
        void SetADC2Source(byte value);
        [ComVisible(true)]
        void SetADC2Filter(byte value);
        [ComVisible(true)]
        void SetADC3Gain(byte value);
        [ComVisible(true)]
        void SetADC3Source(byte value);
        [ComVisible(true)]
        void SetADC3Filter(byte value);
        [ComVisible(true)]
        void SetADC4Gain(byte value);
        /// <summary>
        /// GetADC4Gain is the only read-back among the ADC gain, source and filter members; ADC1 to
        /// ADC3 have setters only.
        /// </summary>
        [ComVisible(true)]
        byte GetADC4Gain();
        [ComVisible(true)]
        void SetADC4Source(byte value);
        [ComVisible(true)]
        void SetADC4Filter(byte value);
        [ComVisible(true)]
        void SetThermistorValue(float value);
        [ComVisible(true)]
        void SetScopeCh1Input(int value);
        [ComVisible(true)]
        void SetScopeCh2Input(int value);
        [ComVisible(true)]
        void SetScopeTrigLevel(float value);
        [ComVisible(true)]
        void SetScopeTrigSlope(int value);
        [ComVisible(true)]
        void SetScopeTrigSource(int value);

        /// <summary>
        /// Unlike the void Set members, the Send and Ask members report a bool per call, so callers
        /// can check each one.
        /// </summary>
        [ComVisible(true)]
        bool SendScopeTrig();
        [ComVisible(true)]
        bool SendScopeTimeBase(int value);
        [ComVisible(true)]
        bool SendScopeSrc();
        [ComVisible(true)]
        bool SendCtrlReg();

        [ComVisible(true)]
        bool SendSWRCF(float data);

        [ComVisible(true)]
        bool SendADC1Command();
        [ComVisible(true)]
        bool SendADC2Command();
        [ComVisible(true)]
        bool SendADC3Command();
        [ComVisible(true)]
        bool SendADC4Command();

        /// <summary>
        /// SendThermistorValue is the one Send member that returns void, so it gives the caller no
        /// per-call result.
        /// </summary>
        [ComVisible(true)]
        void SendThermistorValue();

        [ComVisible(true)]
        bool AskPowerMeterData();
        [ComVisible(true)]
        bool AskAmmeterData();
        [ComVisible(true)]
        bool AskSWRMeterData();
        [ComVisible(true)]
        bool AskVoltmeterData();
        [ComVisible(true)]
        bool AskScopeData();
        [ComVisible(true)]
        bool AskFirmwareRevision();
        [ComVisible(true)]
        bool AskSWRFilterOut();

        [ComVisible(true)]
        bool SendACSource();

        /// <summary>
        /// The AC gain and AC factor for the power meter each come as a float setter and getter
        /// pair.
        /// </summary>
        [ComVisible(true)]
        void SetPowerMeterACGain(float gain);
        [ComVisible(true)]
        float GetPowerMeterACGain();
        [ComVisible(true)]
        void SetPowerMeterACFact(float factor);
        [ComVisible(true)]
        float GetPowerMeterACFact();
        /// <summary>
        /// The byte count is passed apart from the array, next to a target address.
        /// </summary>
        [ComVisible(true)]
        bool SendToDAC(byte[] data, int nbrBytes, int addr);
        [ComVisible(true)]
        bool SendVCOFreq(float data);
        [ComVisible(true)]
        bool AskFreq();
        /// <summary>
        /// Two results come back through the ref parameters instead of a return value.
        /// </summary>
        [ComVisible(true)]
        void GetFirmwareRevision(ref int model, ref int revNumber);
        [ComVisible(true)]
        bool PollScopeAcq();

        /// <summary>
        /// The Ampli60dB flag is the other setter in this interface with a matching getter.
        /// </summary>
        [ComVisible(true)]
        void SetAmpli60dB(bool value);
        [ComVisible(true)]
        bool GetAmpli60dB();
    }
}
