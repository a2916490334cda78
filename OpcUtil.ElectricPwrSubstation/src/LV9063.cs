using LV9063DLL;
using System.Diagnostics;

namespace OpcUtil.ElectricPwrSubstation {

    public class LV9063 {

        /// <summary>
        /// Created only in InitDevice, so the other methods need InitDevice to have run first.
        /// </summary>
        private LV9063EntryPoint dll;
        /// <summary>
        /// Last result returned by the wrapper. Acquisition runs only while this equals
        /// Everything_is_OK, so one failure stops all later GetData calls until InitDevice runs
        /// again.
        /// </summary>
        private LV9063EntryPoint.ErrorCode errorCode;

        /// <summary>
        /// NB_PACKETS * 32 = 256 samples per channel, which is the fixed bound of both
        /// de-interleaving loops.
        /// </summary>
        private const int NB_PACKETS = 8;
        private const int NB_INPUTS = 8;
        private const int NB_ANALOG_INPUTS = 8;

        public double E1 { get; set; }
        public double I1 { get; set; }
        public double E2 { get; set; }
        public double I2 { get; set; }
        public double E3 { get; set; }
        public double I3 { get; set; }
        public double E4 { get; set; }
        public double I4 { get; set; }
        public double P1 { get; set; }
        public double P2 { get; set; }
        public double P3 { get; set; }
        public double P4 { get; set; }
        /// <summary>
        /// RMS of the eight analog inputs, filled by GetDataAnalogInputs in the order of the
        /// SetInput slots 0 to 7. It stays null if that acquisition is skipped.
        /// </summary>
        public double[] AI { get; set; }
        /// <summary>
        /// -1 until InitDeviceId finds an analog input above its threshold, then that input's
        /// index, from 0 to 7.
        /// </summary>
        public int DeviceId { get; set; }

        public void InitDevice(int moduleIndex) {
            dll = new LV9063EntryPoint();
            errorCode = dll.InitDevice(moduleIndex);
            if (errorCode == LV9063EntryPoint.ErrorCode.Everything_is_OK) {
                // InitDeviceId switches the acquisition table to the analog inputs. InitParameters
                // must follow it to restore the power channels that GetData reads.
                InitDeviceId();
                InitParameters();
            }
        }

        public void CloseDevice() {
            dll.CloseDevice();
        }

        public void GetData() {
            // 8 packets × 8 inputs × 32 = 2048 floats, that is, 256 frames of 8 interleaved
            // channel values.
            float[] data = new float[NB_PACKETS * NB_INPUTS * 32];

            if (errorCode == LV9063EntryPoint.ErrorCode.Everything_is_OK) {

                // A failure is stored in errorCode and the method returns, so the properties keep
                // their values from the last good read.
                errorCode = dll.AcquireData(data, true);
                if (errorCode != LV9063EntryPoint.ErrorCode.Everything_is_OK) {
                    return;
                }

                // from linear to matrix
                float[] E1 = new float[NB_PACKETS * 32];
                float[] I1 = new float[NB_PACKETS * 32];
                float[] E2 = new float[NB_PACKETS * 32];
                float[] I2 = new float[NB_PACKETS * 32];
                float[] E3 = new float[NB_PACKETS * 32];
                float[] I3 = new float[NB_PACKETS * 32];
                float[] E4 = new float[NB_PACKETS * 32];
                float[] I4 = new float[NB_PACKETS * 32];

                // Frame i holds slots 0 to 7 at data[i*8] to data[i*8+7]. For example, i = 3 gives
                // E1[3] = data[24] and I4[3] = data[31]. The slot order matches the SetInput calls
                // in InitParameters.
                for (int i = 0; i < 256; i++) {
                    E1[i] = data[i * NB_INPUTS];
                    I1[i] = data[i * NB_INPUTS + 1];
                    E2[i] = data[i * NB_INPUTS + 2];
                    I2[i] = data[i * NB_INPUTS + 3];
                    E3[i] = data[i * NB_INPUTS + 4];
                    I3[i] = data[i * NB_INPUTS + 5];
                    E4[i] = data[i * NB_INPUTS + 6];
                    I4[i] = data[i * NB_INPUTS + 7];
                }

                this.E1 = dll.GetRMSValue(E1);
                this.I1 = dll.GetRMSValue(I1);
                this.E2 = dll.GetRMSValue(E2);
                this.I2 = dll.GetRMSValue(I2);
                this.E3 = dll.GetRMSValue(E3);
                this.I3 = dll.GetRMSValue(I3);
                this.E4 = dll.GetRMSValue(E4);
                this.I4 = dll.GetRMSValue(I4);
                // Each active power value is computed from the matching voltage and current sample
                // arrays of the same frames.
                this.P1 = dll.GetPQSThreePhaseValue(LV9063EntryPoint.PQS.Active, E1, I1);
                this.P2 = dll.GetPQSThreePhaseValue(LV9063EntryPoint.PQS.Active, E2, I2);
                this.P3 = dll.GetPQSThreePhaseValue(LV9063EntryPoint.PQS.Active, E3, I3);
                this.P4 = dll.GetPQSThreePhaseValue(LV9063EntryPoint.PQS.Active, E4, I4);
            }
        }

        public void WriteErrorMessageInEventViewer() {

            // Set error message
            string errorMessage = "";
            // Only four codes get a tailored message, and three of them include DeviceId. Any
            // other code, including Everything_is_OK, falls to default and is logged by its enum
            // name.
            switch (errorCode) {

                case LV9063EntryPoint.ErrorCode.DACI_Does_Not_Support_OPCServer:
                    errorMessage = "The DACI (Device ID "
                        + DeviceId
                        + ") doesn't support the OPC Server feature.";
                    break;

                case LV9063EntryPoint.ErrorCode.Cannot_nitialize_Communication:
                    errorMessage = "Could not connect to DACI.";
                    break;

                case LV9063EntryPoint.ErrorCode.TCPIP_NOT_CONCEDED:
                    errorMessage = "The DACI (Device ID "
                        + DeviceId
                        + ") doesn't have the rights to use the \"9069-90: SDK\" function set.";
                    break;

                case LV9063EntryPoint.ErrorCode.TCPIP_REC:
                    errorMessage = "Communication with the DACI (Device ID "
                        + DeviceId
                        + ") failed.";
                    break;

                default:
                    errorMessage = "ErrorCode : " + errorCode.ToString();
                    break;
            }

            // Written as a Warning under a fixed source name, whatever the code.
            EventLog eventLog = new EventLog();
            eventLog.Source = "OPC Server 9063 - Error";
            eventLog.WriteEntry(errorMessage, EventLogEntryType.Warning);
        }

        public LV9063EntryPoint.ErrorCode ErrorCode {
            get { return errorCode; }
        }

        /// <summary>
        /// Static, so one flag is shared by all instances. It starts as true.
        /// </summary>
        private static bool errorDisplayed = true;
        public static bool ErrorDisplayed {
            get { return errorDisplayed; }
            set { errorDisplayed = value; }
        }

        private void InitParameters() {

            // Power part
            dll.SetNbInputs(NB_INPUTS);
            dll.SetNbPackets(NB_PACKETS);
            dll.SetInput(0, LV9063EntryPoint.Input.Voltage1);
            dll.SetInput(1, LV9063EntryPoint.Input.Current1);
            dll.SetInput(2, LV9063EntryPoint.Input.Voltage2);
            dll.SetInput(3, LV9063EntryPoint.Input.Current2);
            dll.SetInput(4, LV9063EntryPoint.Input.Voltage3);
            dll.SetInput(5, LV9063EntryPoint.Input.Current3);
            dll.SetInput(6, LV9063EntryPoint.Input.Voltage4);
            dll.SetInput(7, LV9063EntryPoint.Input.Current4);
            dll.SetInputRangeE(LV9063EntryPoint.Input.Voltage1, LV9063EntryPoint.InputRange.Hi);
            dll.SetInputRangeI(LV9063EntryPoint.Input.Current1, LV9063EntryPoint.InputRange.Lo);
            dll.SetInputRangeE(LV9063EntryPoint.Input.Voltage2, LV9063EntryPoint.InputRange.Hi);
            dll.SetInputRangeI(LV9063EntryPoint.Input.Current2, LV9063EntryPoint.InputRange.Lo);
            dll.SetInputRangeE(LV9063EntryPoint.Input.Voltage3, LV9063EntryPoint.InputRange.Hi);
            dll.SetInputRangeI(LV9063EntryPoint.Input.Current3, LV9063EntryPoint.InputRange.Lo);
            dll.SetInputRangeE(LV9063EntryPoint.Input.Voltage4, LV9063EntryPoint.InputRange.Hi);
            dll.SetInputRangeI(LV9063EntryPoint.Input.Current4, LV9063EntryPoint.InputRange.Lo);
            // The relay table is sent after all ranges are set, and the acquisition table after
            // the sampling frequency, so each send carries the full configuration.
            dll.SendRelayTable();
            dll.SetSamplingFreq(7680);
            dll.SendAcqTable();
        }

        private void InitDeviceId() {

            // Stays -1 if no input crosses the threshold or if the acquisition did not run.
            DeviceId = -1;

            // The input 9 is connected to the analog output 1 of the DACI
            SetAnalogOuput1(1);

            // Samples the analog inputs while output 1 is on, then turns the output off again.
            GetDataAnalogInputs();

            SetAnalogOuput1(0);

            // Search DACI Id
            for (int i = 0; i < AI.Length; i++) {
                // The first index whose RMS exceeds 8 wins. For example, AI = {0.1, 0.2, 9.5, 9.7,
                // …} gives DeviceId = 2.
                if (AI[i] > 8) {
                    DeviceId = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Configures only output channel 0 as a DC function with value 4095. startStop (1 or 0)
        /// turns it on or off, and SendAnalogOutputsTable pushes the settings to the device.
        /// </summary>
        private void SetAnalogOuput1(int startStop) {
            // Set only analog output 1

            dll.SetAnalogOutputAmplitude(0, 0);

            dll.SetAnalogOutputFrequency(0, 0.01F);

            dll.SetAnalogOutputFunction(0, LV9063EntryPoint.FunctionType.DC);

            dll.SetAnalogOutputWaveform(0, LV9063EntryPoint.Waveform.Harmonic);

            dll.SetAnalogOutputValue(0, 4095);

            dll.SetAnalogOutputStartStop(0, startStop);

            dll.SendAnalogOutputsTable();
        }

        public void GetDataAnalogInputs() {
            // Sets input parameters
            dll.SetNbInputs(NB_INPUTS);
            dll.SetNbPackets(NB_PACKETS);

            // Analog inputs are chanel from 8 to 16
            dll.SetInput(0, LV9063EntryPoint.Input.AnalogInput1); // Current 5
            dll.SetInput(1, LV9063EntryPoint.Input.AnalogInput2); // Current 6
            dll.SetInput(2, LV9063EntryPoint.Input.AnalogInput3); // Current 7
            dll.SetInput(3, LV9063EntryPoint.Input.AnalogInput4); // Current 8
            dll.SetInput(4, LV9063EntryPoint.Input.AnalogInput5); // Voltage 5
            dll.SetInput(5, LV9063EntryPoint.Input.AnalogInput6); // Voltage 6
            dll.SetInput(6, LV9063EntryPoint.Input.AnalogInput7); // Voltage 7
            dll.SetInput(7, LV9063EntryPoint.Input.AnalogInput8); // Voltage 8
            dll.SetSamplingFreq(7680);
            dll.SendAcqTable();

            float[] data = new float[NB_PACKETS * NB_INPUTS * 32];

            // Skipped when a previous call failed, in which case AI keeps its earlier value.
            if (errorCode == LV9063EntryPoint.ErrorCode.Everything_is_OK) {

                errorCode = dll.AcquireData(data, true);

                // from linear to matrix
                float[] E1 = new float[NB_PACKETS * 32];
                float[] I1 = new float[NB_PACKETS * 32];
                float[] E2 = new float[NB_PACKETS * 32];
                float[] I2 = new float[NB_PACKETS * 32];
                float[] E3 = new float[NB_PACKETS * 32];
                float[] I3 = new float[NB_PACKETS * 32];
                float[] E4 = new float[NB_PACKETS * 32];
                float[] I4 = new float[NB_PACKETS * 32];

                for (int i = 0; i < 256; i++) {
                    E1[i] = data[i * NB_INPUTS];
                    I1[i] = data[i * NB_INPUTS + 1];
                    E2[i] = data[i * NB_INPUTS + 2];
                    I2[i] = data[i * NB_INPUTS + 3];
                    E3[i] = data[i * NB_INPUTS + 4];
                    I3[i] = data[i * NB_INPUTS + 5];
                    E4[i] = data[i * NB_INPUTS + 6];
                    I4[i] = data[i * NB_INPUTS + 7];
                }

                // A new array is assigned on each successful pass, so readers holding the old
                // reference keep the old values.
                AI = new double[NB_ANALOG_INPUTS];
                AI[0] = dll.GetRMSValue(E1);
                AI[1] = dll.GetRMSValue(I1);
                AI[2] = dll.GetRMSValue(E2);
                AI[3] = dll.GetRMSValue(I2);
                AI[4] = dll.GetRMSValue(E3);
                AI[5] = dll.GetRMSValue(I3);
                AI[6] = dll.GetRMSValue(E4);
                AI[7] = dll.GetRMSValue(I4);
            }
        }
    }
}
