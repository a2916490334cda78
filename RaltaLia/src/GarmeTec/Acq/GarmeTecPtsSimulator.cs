/*
 * Simulates an acquisition server in software: commands passed to WriteAcq update configuration
 * fields or generate sample data, and ReadAcq copies the resulting bytes out by endpoint. For
 * scope-style requests, Generate9063Inputs builds one waveform per configured input from the
 * sixteen param slots and packs them into the shared signals list, which ReadAcq later copies into
 * the caller's buffer. Thyristor, synchroscope and 8960 behaviour is handed to helper simulators,
 * and the first two receive init commands and serve reads only after an Open command has selected
 * one of them. A separate four-byte ReadAcq reports the simulated 8540 speed or torque set by the
 * 8540 commands. Waveform time is counted from construction, so successive captures carry on the
 * same signals.
 */
using System;
using System.Collections;

using System.Threading;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	internal class GarmeTecPtsSimulator:GarmeTecPtsServer
	{
        private String serialNumber = "";
        /// <summary>
        /// Sixteen signal slots: Generate9063Inputs gives slots 0–3 ±800 or ±80 limits, slots 4–7
        /// ±40 or ±4, and slots 8–15 the inputAI range arrays; InitParameters fills their waveform
        /// settings.
        /// </summary>
        private RaltaLia.Acq.LVEmsSignal[] param = new RaltaLia.Acq.LVEmsSignal[16];
        /// <summary>
        /// Byte stream served by ReadAcq on endpoints 0x81/0x82: either packed 9063 samples or the
        /// list returned by the 8960 simulator, whichever command ran last.
        /// </summary>
        private ArrayList signals;

        Random rnd = new Random();

        public enum ActiveControlEnum
        {
            None = 0,
            Thyristors,
            Synchroscope
        }

        private SimulThyristor simulThyristor = new SimulThyristor();
        private SimulSynchroscope simulSynchroscope = new SimulSynchroscope();
        private Simul8960 simul8960 = new Simul8960();
        /// <summary>
        /// Tick count at construction; Generate9063Inputs subtracts it from the current time to get
        /// the start time of each capture.
        /// </summary>
        private long firstInitTime;

        /// <summary>
        /// Samples per input for one capture, derived from the init table; 0 when no inputs are
        /// configured.
        /// </summary>
        private int nbPoints;

        private byte nbInputs;
        /// <summary>
        /// Input codes from the init table, one per configured input; Generate9063Inputs maps each
        /// code to a param slot.
        /// </summary>
        private byte[] inputs;

        private double samplingFreq;
        /// <summary>
        /// Bit mask, one bit per slot 0–7: a set bit selects the smaller limit for that slot.
        /// </summary>
        private byte range;
        /// <summary>
        /// Code 0–4 selecting the encoder count (180, 360, 512, 1024, 2048) used to scale
        /// encoderValue; other codes fall back to 360.
        /// </summary>
        private byte encoderPPR;


        private bool encoder;
        private bool peakDetect;
        private int nbPtsforPD;
        private float encoderValue;
        /// <summary>
        /// Set by AskScopeHardData and cleared by the next one-byte read on endpoint 0x81, which
        /// then reports trigDetected instead of a constant 1.
        /// </summary>
        private bool trigHard;
        private float trigLevel;
        /// <summary>
        /// Set by GenerateWaveForm when any sample exceeds trigLevel; it is reset at the start of
        /// each waveform, so it reflects only the last channel generated.
        /// </summary>
        private bool trigDetected;
        /// <summary>
        /// Chooses which helper simulator receives init commands and serves endpoint 0x83 reads;
        /// while it is None, both are ignored.
        /// </summary>
        private ActiveControlEnum activeControl;

        // Simulated 8540: its mode, set-points (rpm, N.m) and running direction (0 stopped).
        private bool torqueMode8540;
        private int speed8540;
        private int torque8540;
        private int direction8540;

        /// <summary>
        /// The inherited limit arrays get eight input entries each (raw limits 0 to 0xFFE, analog
        /// range ±10) and two output entries (0 to 0xFFF); inputAIMaxRange and inputAIMinRange
        /// later become the limits of slots 8–15.
        /// </summary>
        public GarmeTecPtsSimulator(int sn)
        {
            this.serialNumber = sn.ToString();
            this.signals = new ArrayList();

            firstInitTime = DateTime.Now.Ticks;

            this.inputs = new byte[16];

            for (int counter = 0; counter < 8; counter++)
            {
                inputHighMax[counter] = 0xFFE;
                inputHighMin[counter] = 0x0;
                inputLowMax[counter] = 0xFFE;
                inputLowMin[counter] = 0x0;
                inputAIMax[counter] = 0xFFE;
                inputAIMin[counter] = 0x0;
                inputAIMaxRange[counter] = 10.0f;
                inputAIMinRange[counter] = -10.0f;
            }

            for (int counter = 0; counter < 2; counter++)
            {
                outputAOMax[counter] = 0xFFF;
                outputAOMin[counter] = 0x0;
            }

            for (int counter = 0; counter < 16; counter++)
            {
                this.param[counter] = new RaltaLia.Acq.LVEmsSignal();
            }
        }

        /// <summary>
        /// Example: constructed with 4 it returns "SIM5"; Convert.ToInt16 throws for a number above
        /// 32767.
        /// </summary>
        public override void GetModuleSerialNumber(ref string sn)
        {
            //add logon number to create unique serial number
            sn = "SIM" + (System.Convert.ToInt16(this.serialNumber) + 1);
        }

        /// <summary>
        /// Endpoint 0x82, or 0x81 with more than one byte, copies signals; 0x81 with one byte
        /// reports the trigger; 0x83 delegates to the active helper; any other endpoint leaves data
        /// untouched, and the method always returns true.
        /// </summary>
        public override bool ReadAcq(int length, byte[] data, byte endPoint)
        {
            if ((endPoint == 0x82) || ((endPoint == 0x81) && (length > 1)))
            {
                if (this.encoder)
                {
                    int j;
                    // Copies at most as many bytes as signals holds; the rest of data keeps its
                    // previous contents.
                    for (j = 0; j < length - 2; j++)
                    {
                        if (j < this.signals.Count)
                        {
                            data[j] = (byte)this.signals[j];
                        }
                    }
                    float max=360;
                    switch (this.encoderPPR)
                    {
                        case 0:
                            max = 180;
                            break;
                        case 1:
                            max = 360;
                            break;
                        case 2:
                            max = 512;
                            break;
                        case 3:
                            max = 1024;
                            break;
                        case 4:
                            max = 2048;
                            break;
                    }
                    // Example: encoderValue 360 with code 1 (max 360) gives 60; adding the 0x8000
                    // offset gives 32828, which splits into high byte 128 and low byte 60.
                    float rawValue = (float)60 * this.encoderValue / max;
                    data[length - 0x1FF] = (byte)((rawValue + 0x8000) / 0x100);
                    data[length - 0x200] = (byte)((rawValue + 0x8000) % 0x100);
                }
                else
                {
                    for (int j = 0; j < length; j++)
                    {
                        if (j < this.signals.Count)
                        {
                            data[j] = (byte)this.signals[j];
                        }
                    }
                }
            }
            else if (endPoint == 0x81)
            {
                if (this.trigHard)
                {
                    // Reports whether the last generated waveform crossed trigLevel, and only once
                    // per hard-trigger request.
                    data[0] = this.trigDetected ? (byte)1 : (byte)0;
                    trigHard = false;
                }
                else
                {
                    // Without a pending hard trigger the read always reports that data is ready.
                    data[0] = 1;
                }

            }
            else if (endPoint == 0x83)
            {
                // With no control opened, the buffer is returned unchanged.
                switch (activeControl)
                {
                    case ActiveControlEnum.Thyristors:
                        data = simulThyristor.ReadData(data);
                        break;
                    case ActiveControlEnum.Synchroscope:
                        data = simulSynchroscope.ReadData(data);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// The 8540's speed and torque as the inverter link reads them (GarmeTecPtsAcq): the
        /// running drive holds the set-point of its mode, the other value is 0.
        /// </summary>
        public override bool ReadAcq(byte[] data)
        {
            // Only the running mode's value is non-zero, signed by direction (0 when stopped);
            // torque is sent multiplied by 100.
            int speed = torqueMode8540 ? 0 : direction8540 * speed8540;
            int torque = torqueMode8540 ? direction8540 * torque8540 * 100 : 0;
            // Big-endian 16-bit values; example: reverse speed 1500 gives -1500, sent as 0xFA then
            // 0x24.
            data[0] = (byte)(speed >> 8);
            data[1] = (byte)speed;
            data[2] = (byte)(torque >> 8);
            data[3] = (byte)torque;
            return true;
        }

        /// <summary>
        /// Updates simulator state from a command; commands that are not listed, and those whose
        /// case holds only break, are ignored, and the method always returns true.
        /// </summary>
        public override bool WriteAcq(LVEmsCommand cmd)
        {
            switch (cmd.name)
            {
                case LVEmsGlobal.Commands.SetSpeedMode8540:
                case LVEmsGlobal.Commands.SetTorqueMode8540:
                    // Only selects the mode; the drive runs only once a Start command has set
                    // direction8540 to non-zero.
                    torqueMode8540 = (cmd.name == LVEmsGlobal.Commands.SetTorqueMode8540);
                    break;
                case LVEmsGlobal.Commands.StartSpeedForward8540:
                case LVEmsGlobal.Commands.StartTorque8540:
                    direction8540 = 1;
                    break;
                case LVEmsGlobal.Commands.StartSpeedReverse8540:
                    direction8540 = -1;
                    break;
                case LVEmsGlobal.Commands.StopSpeed8540:
                case LVEmsGlobal.Commands.StopTorque8540:
                    direction8540 = 0;
                    break;
                case LVEmsGlobal.Commands.Set8540Speed:
                    // Set-points arrive big-endian in the first two command bytes.
                    speed8540 = cmd.command[0] * 256 + cmd.command[1];
                    break;
                case LVEmsGlobal.Commands.Set8540Torque:
                    torque8540 = cmd.command[0] * 256 + cmd.command[1];
                    break;
                case LVEmsGlobal.Commands.SetInitTable:
                    // The stored decimation is one less than the divider actually used. Example:
                    // bytes 0,0 and a period counter of 720 give 72000000 / 719.5 ≈ 100069 samples
                    // per second.
                    int decimation = cmd.command[0] * 256 + cmd.command[1] + 1;
                    int periodCounter = cmd.command[2] * 256 + cmd.command[3];

                    this.samplingFreq = 72000000 / (decimation * periodCounter - 0.5);

                    this.nbInputs = cmd.command[5];

                    if (this.nbInputs != 0)
                    {
                        // command[4] counts 256-sample blocks shared by all inputs; example: 4
                        // blocks over 2 inputs gives 512 points each. The zero check avoids
                        // dividing by zero.
                        this.nbPoints = cmd.command[4] * 256 / this.nbInputs;
                    }
                    else
                    {
                        this.nbPoints = 0;
                    }

                    for (int i = 0; i < nbInputs; i++)
                    {
                        this.inputs[i] = cmd.command[6 + i];
                    }

                    // Bit 0x02 turns on the encoder bytes and bit 0x10 turns on peak detection;
                    // trigLevel is compared with sample counts (0–4094).
                    this.encoder = (cmd.command[23] & 2) != 0;
                    this.peakDetect = (cmd.command[23] & 0x10) != 0;
                    this.trigLevel = cmd.command[24] * 256 + cmd.command[25];
                    this.nbPtsforPD = cmd.command[29] * 256 + cmd.command[30];
                    break;
                case LVEmsGlobal.Commands.SetRelayOrEncoderTable:
                    // The first byte selects the target: 0 sets the range mask, 1 the encoder
                    // code, other values change nothing.
                    if (cmd.command[0] == 0x00)
                    {
                        this.range = cmd.command[1];
                    }
                    else if (cmd.command[0] == 0x01)
                    {
                        this.encoderPPR = cmd.command[1];
                    }
                    break;
                // Same layout as SetInitTable, but the range mask comes from byte 22, and peak
                // detection, trigger level and peak-detect count keep their earlier values.
                case LVEmsGlobal.Commands.SetInitTableForPhasorRef:
                    decimation = cmd.command[0] * 256 + cmd.command[1] + 1;
                    periodCounter = cmd.command[2] * 256 + cmd.command[3];

                    this.samplingFreq = 72000000 / (decimation * periodCounter - 0.5);

                    this.nbInputs = cmd.command[5];

                    if (this.nbInputs != 0)
                    {
                        this.nbPoints = cmd.command[4] * 256 / this.nbInputs;
                    }
                    else
                    {
                        this.nbPoints = 0;
                    }

                    for (int i = 0; i < nbInputs; i++)
                    {
                        this.inputs[i] = cmd.command[6 + i];
                    }

                    this.range = cmd.command[22];
                    this.encoder = (cmd.command[23] & 2) != 0;

                    break;
                case LVEmsGlobal.Commands.AskScopeData:
                    // Waits as long as the capture takes, in ms.
                    System.Threading.Thread.Sleep((int)(this.nbPoints / this.samplingFreq * 1000));
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskScopeHardData:
                    // Marks the next one-byte trigger read to report trigDetected from this
                    // generation.
                    trigHard = true;
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskHarmonicData:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskHarmonicDataAutomatic:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskPhasorRef:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskPhasorData:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskMeteringData:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.AskSeriesCompensationData:
                    Generate9063Inputs();
                    break;
                case LVEmsGlobal.Commands.SetInitControl:
                case LVEmsGlobal.Commands.SetInitThyristor:
                    // Init commands reach a helper only if an Open command has selected it first;
                    // otherwise they are dropped.
                    WriteSimulCommand(cmd);
                    break;
                case LVEmsGlobal.Commands.OpenThyristor:
                    this.activeControl = ActiveControlEnum.Thyristors;
                    break;
                case LVEmsGlobal.Commands.OpenSynchroscope:
                    this.activeControl = ActiveControlEnum.Synchroscope;
                    break;
                case LVEmsGlobal.Commands.SetInit8960:
                case LVEmsGlobal.Commands.Ask8960Data:
                    simul8960.WriteCommand(cmd.command);
                    // The 8960 simulator's output replaces signals, so later endpoint 0x81/0x82
                    // reads return 8960 data until a 9063 generation refills the list.
                    this.signals = simul8960.GetSignals();
                    break;
                case LVEmsGlobal.Commands.Ask8960Switch:
                    //we ask the 8960 to generate new inputs here
                    simul8960.Generate8960Inputs();
                    this.signals = simul8960.GetSignals();
                    break;
                case LVEmsGlobal.Commands.SetOutputTable:
                    break;
                case LVEmsGlobal.Commands.SetLookup8960:
                    break;
                case LVEmsGlobal.Commands.AskScopeInterrupt:
                    break;
                case LVEmsGlobal.Commands.CloseLVDAM:
                    break;
                case LVEmsGlobal.Commands.SetFrictionLookup8960:
                    break;
                case LVEmsGlobal.Commands.Ask8960Speed:
                    break;
                case LVEmsGlobal.Commands.SetFrictionCompensationMode:
                    break;
                case LVEmsGlobal.Commands.SetCopyDefaultFriction:
                    break;
                case LVEmsGlobal.Commands.Start8960:
                    break;
                case LVEmsGlobal.Commands.Close8960:
                    break;
                case LVEmsGlobal.Commands.OverwriteFrictionLUT:
                    break;
                case LVEmsGlobal.Commands.Set8960LanguageAndUnits:
                    break;
                case LVEmsGlobal.Commands.AskChopperData:
                    break;
                case LVEmsGlobal.Commands.AskThyristorData:
                    break;
                case LVEmsGlobal.Commands.WaitingScopeData:
                    break;
                case LVEmsGlobal.Commands.OpenChopper:
                    break;
                case LVEmsGlobal.Commands.CloseChopper:
                    break;
                case LVEmsGlobal.Commands.AskSynchroscopeData:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Forwards the raw command bytes to whichever helper activeControl selects.
        /// </summary>
        private void WriteSimulCommand(LVEmsCommand cmd)
        {
            switch (activeControl)
            {
                case ActiveControlEnum.Thyristors:
                    simulThyristor.WriteCommand(cmd.command);
                    break;
                case ActiveControlEnum.Synchroscope:
                    simulSynchroscope.WriteCommand(cmd.command);
                    break;
            }
        }

        /// <summary>
        /// Copies only the waveform settings into slot i (0–15); max and min are left for
        /// Generate9063Inputs to set from the range mask. The whole param array is then passed to
        /// the synchroscope simulator.
        /// </summary>
        public void InitParameters(int i,RaltaLia.Acq.LVEmsSignal signal)
        {
            param[i].waveForm = signal.waveForm;
            param[i].amplitude = signal.amplitude;
            param[i].frequency = signal.frequency;
            param[i].phase = signal.phase;
            param[i].DC = signal.DC;
            simulSynchroscope.SetSynchroscopeSimParam(param);
        }

        public void SetThyristorSimParam(ArrayList data)
        {
            // Slot 8, the first analog-input slot, supplies the DC value given to the thyristor
            // simulator.
            simulThyristor.SetThyristorSimParam(data, (float)param[8].DC);
        }

        public void InitSourceLoadSwitch(int state)
        {
            simul8960.Set8960SimParam(state);
        }

        public void SetEncoderValue(float value)
        {
            encoderValue = value;
        }

        /// <summary>
        /// Sets the limits of every slot, then generates nbPoints samples for each configured input
        /// starting at the current elapsed time, and stores them in signals as interleaved two-byte
        /// samples.
        /// </summary>
        private void Generate9063Inputs()
        {
            double duration = this.nbPoints / this.samplingFreq;
            ArrayList generatedWaveforms = new ArrayList();

            for (int counter = 0; counter < 4; counter++)
            {
                // Example: range 0x02 gives slot 1 ±80 and slots 0, 2 and 3 ±800.
                param[counter].max = ((this.range & (1 << counter)) == 0) ? 800 : 80;
                param[counter].min = ((this.range & (1 << counter)) == 0) ? -800 : -80;
            }

            for (int counter = 4; counter < 8; counter++)
            {
                // Both branches set the same limits, so the form factor does not change them.
                if(this.FormFactor==LVEmsGlobal.FormFactor.A4)
                {
                    param[counter].max = ((this.range & (1 << counter)) == 0) ? 40 : 4;
                    param[counter].min = ((this.range & (1 << counter)) == 0) ? -40 : -4;
                }
                else
                {
                    param[counter].max = ((this.range & (1 << counter)) == 0) ? 40 : 4;
                    param[counter].min = ((this.range & (1 << counter)) == 0) ? -40 : -4;
                }
            }

            for (int counter = 8; counter < 16; counter++)
            {
                param[counter].max = inputAIMaxRange[counter - 8];
                param[counter].min = inputAIMinRange[counter - 8];
            }

            DateTime now = DateTime.Now;
            double dTime = now.Ticks - firstInitTime;

            // A tick is 100 ns, so dividing by 10.0E6 turns the tick count into seconds since
            // construction.
            dTime /= 10.0E6;

            generatedWaveforms.Clear();
            for (int counter = 0; counter < this.nbInputs; counter++)
            {
                RaltaLia.Acq.LVEmsSignal s;
                // Even codes 0–6 select slots 0–3 (code 2 selects slot 1), odd codes 1–7 select
                // slots 4–7 (code 5 selects slot 6), and any higher code is used directly as the
                // slot index.
                if ((this.inputs[counter] == 0) || (this.inputs[counter] == 2) ||
                    (this.inputs[counter] == 4) || (this.inputs[counter] == 6))
                {
                    // Cloning lets the DC rescaling below change the copy without changing the
                    // stored slot.
                    s = param[this.inputs[counter] / 2].Clone();
                }
                else if ((this.inputs[counter] == 1) || (this.inputs[counter] == 3) ||
                    (this.inputs[counter] == 5) || (this.inputs[counter] == 7))
                {
                    s = param[((this.inputs[counter] - 1) / 2) + 4].Clone();
                }
                else
                {
                    s = param[this.inputs[counter]].Clone();
                    // DC is rescaled from a 20-unit span to the slot's span; example: with limits
                    // ±5, a DC of 10 becomes 5.
                    s.DC = s.DC * (s.max - s.min) / 20.0;
                }

                // Sample values are clamped to 0–4094 before being inverted and packed.
                double scale = 4094;
                if (this.peakDetect)
                {
                    int[] peakFilteredSignal = new int[this.nbPoints];
                    // Generates nbPtsforPD times as many raw samples over nbPtsforPD/2 times the
                    // duration, then reduces each window of 2·nbPtsforPD samples to two values.
                    // Example: 512 points with nbPtsforPD 4 gives 2048 raw samples and 256 windows
                    // of 8.
                    int[] realSignal = GenerateWaveForm(this.nbPoints * nbPtsforPD, (duration * nbPtsforPD) / 2, dTime, s, scale);
                    for (int counter2 = 0; counter2 < this.nbPoints / 2; counter2++)
                    {
                        int minValue = realSignal[nbPtsforPD * 2 * counter2];
                        int maxValue = realSignal[nbPtsforPD * 2 * counter2];
                        for (int counter3 = 1; counter3 < nbPtsforPD * 2; counter3++)
                        {
                            // The comparisons are reversed against the variable names, so the even
                            // index receives the window's largest value and the odd index its
                            // smallest; with an odd nbPoints the last entry stays 0.
                            if (realSignal[nbPtsforPD * 2 * counter2 + counter3] > minValue)
                            {
                                minValue = realSignal[nbPtsforPD * 2 * counter2 + counter3];
                            }
                            if (realSignal[nbPtsforPD * 2 * counter2 + counter3] < maxValue)
                            {
                                maxValue = realSignal[nbPtsforPD * 2 * counter2 + counter3];
                            }
                        }
                        peakFilteredSignal[2 * counter2] = minValue;
                        peakFilteredSignal[2 * counter2 + 1] = maxValue;
                    }
                    generatedWaveforms.Add(peakFilteredSignal);
                }
                else
                {
                    int[] intSignal = GenerateWaveForm(this.nbPoints, duration, dTime, s, scale);
                    generatedWaveforms.Add(intSignal);
                }
            }

            // Output order is point by point, and within each point channel by channel, two bytes
            // per sample, giving nbPoints × nbInputs × 2 bytes.
            this.signals.Clear();
            for (int counter1 = 0; counter1 < this.nbPoints; counter1++)
            {
                for (int counter2 = 0; counter2 < generatedWaveforms.Count; counter2++)
                {
                    // Samples are inverted and sent low byte first; example: 4094 becomes 1, sent
                    // as 1 then 0, and 0 becomes 4095, sent as 0xFF then 0x0F.
                    int iVal = 4095 - ((int[])generatedWaveforms[counter2])[counter1];
                    this.signals.Add((byte)(iVal % 256));
                    this.signals.Add((byte)(iVal / 256));
                }
            }
        }

        /// <summary>
        /// Returns nbrPts samples spaced duration/nbrPts seconds apart, starting at initTime, with
        /// the signal mapped onto 0–scale so that 0 falls mid-scale between s.min and s.max.
        /// </summary>
        private int[] GenerateWaveForm(int nbrPts, double duration,
            double initTime, RaltaLia.Acq.LVEmsSignal s, double scale)
        {
            double angularFrequency = 2 * Math.PI * s.frequency;
            int[] waveform = new int[nbrPts];
            double realWaveAmplitude;

            // The amplitude is taken as an RMS value and converted to a peak: √2 for sine, 1 for
            // square, √3 for triangle; the sawtooth is given a span of 2√3 × RMS, so it peaks at
            // √3 × RMS.
            switch (s.waveForm)
            {
                case RaltaLia.Acq.LVEmsSignal.WaveForm.Sinus:
                    realWaveAmplitude = s.amplitude * Math.Sqrt(2);
                    break;
                case RaltaLia.Acq.LVEmsSignal.WaveForm.Square:
                    realWaveAmplitude = s.amplitude;
                    break;
                case RaltaLia.Acq.LVEmsSignal.WaveForm.Triangle:
                    realWaveAmplitude = s.amplitude * Math.Sqrt(3);
                    break;
                case RaltaLia.Acq.LVEmsSignal.WaveForm.SawTooth:
                    realWaveAmplitude = (s.amplitude * 2) * Math.Sqrt(3);
                    break;
                default:
                    realWaveAmplitude = s.amplitude * Math.Sqrt(2);
                    break;
            }

            double timeInc = initTime;
            // Reset for each waveform, so only the last channel generated decides the trigger.
            trigDetected = false;
            for (int counter = 0; counter < nbrPts; counter++)
            {
                switch (s.waveForm)
                {
                    case RaltaLia.Acq.LVEmsSignal.WaveForm.Sinus:
                        // Example: RMS 100 with no DC on a ±800 slot peaks at 141.42 / 1600 + 0.5
                        // = 0.588, times 4094 ≈ 2409; zero maps to 2047.
                        waveform[counter] = (int)Math.Round((((realWaveAmplitude * Math.Sin(angularFrequency * timeInc + s.phase) + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        break;
                    case RaltaLia.Acq.LVEmsSignal.WaveForm.Square:
                        // IEEERemainder folds the phase into −π..π; the high level is used
                        // strictly inside (0, π), and the low level everywhere else, including
                        // exactly 0 and π.
                        if ((Math.IEEERemainder(angularFrequency * timeInc + s.phase, 2 * Math.PI) > 0) &&
                            (Math.IEEERemainder(angularFrequency * timeInc + s.phase, 2 * Math.PI) < Math.PI))
                        {
                            waveform[counter] = (int)Math.Round((((1 * realWaveAmplitude + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        }
                        else
                        {
                            waveform[counter] = (int)Math.Round((((-1 * realWaveAmplitude + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        }
                        break;
                    case RaltaLia.Acq.LVEmsSignal.WaveForm.Triangle:
                        // Rises linearly from −peak at −π/2 to +peak at π/2, then falls back
                        // towards 0 at ±π through the two outer branches.
                        double iVal = Math.IEEERemainder(angularFrequency * timeInc + s.phase, 2 * Math.PI);
                        if (iVal > -Math.PI / 2 && iVal < Math.PI / 2)
                        {
                            waveform[counter] = (int)Math.Round((((realWaveAmplitude * iVal / Math.PI * 2 + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        }
                        else if (iVal > Math.PI / 2 && iVal < Math.PI)
                        {
                            waveform[counter] = (int)Math.Round((((-realWaveAmplitude * iVal / Math.PI * 2 + 2 * realWaveAmplitude + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        }
                        else
                        {
                            waveform[counter] = (int)Math.Round((((-realWaveAmplitude * iVal / Math.PI * 2 - 2 * realWaveAmplitude + s.DC) / (s.max - s.min)) + 0.5) * scale);
                        }
                        break;
                    case RaltaLia.Acq.LVEmsSignal.WaveForm.SawTooth:
                        // The phase is scaled so that each 2π period adds one full span;
                        // IEEERemainder then wraps the value into ±span/2, giving a rising ramp
                        // that drops back once per period.
                        waveform[counter] = (int)Math.Round(((((Math.IEEERemainder(realWaveAmplitude * (angularFrequency * timeInc + s.phase) / Math.PI / 2, realWaveAmplitude) + s.DC)) / (s.max - s.min)) + 0.5) * scale);
                        break;
                }

                // Clamping keeps values that exceed the slot limits inside 0–scale.
                if (waveform[counter] > scale)
                {
                    waveform[counter] = (int)scale;
                }
                if (waveform[counter] < 0)
                {
                    waveform[counter] = 0;
                }

                // trigLevel is compared in sample counts before the inversion applied when samples
                // are packed.
                if (waveform[counter] > trigLevel)
                {
                    trigDetected = true;
                }

                timeInc = timeInc + (duration / nbrPts);
            }

            return waveform;
        }
	}
}
