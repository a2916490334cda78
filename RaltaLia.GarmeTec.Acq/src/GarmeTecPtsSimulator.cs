/*
 * Stands in for the acquisition hardware by answering the same reads and writes as the real server
 * with generated data. WriteAcq decodes setup commands into sampling rate, point count, channel
 * list and range bits. Most other commands rebuild the sample buffer through Generate9063Inputs,
 * which turns the sixteen signal parameters into clamped 12-bit waveforms and interleaves them as
 * inverted byte pairs in the shared signals list. ReadAcq then copies that list, an encoder speed
 * word or a trigger flag into the caller's buffer, chosen by endpoint. Thyristor, synchroscope and
 * source/load behaviour is delegated to helper simulators, and activeControl picks which of the
 * first two is used.
 */
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.Acq
{
	//====================================================
	// Simulator that generates signals based on parameters
	//====================================================
	public class GarmeTecPtsSimulator : GarmeTecPtsServer
	{
		/// <summary>
		/// Chooses which helper simulator receives CONTROL and synchro-mains commands and answers
		/// reads on endpoint 0x83; None, the default value, routes them nowhere.
		/// </summary>
		public enum ActiveControlEnum
		{
			None = 0,
			Thyristors,
			Synchroscope,
		}

		/// <summary>
		/// Byte stream served by ReadAcq, either rebuilt by Generate9063Inputs or replaced by the
		/// list from simul8960, whichever ran last.
		/// </summary>
		System.Collections.ArrayList			signals;
		string									serialNumber = "";
		/// <summary>
		/// One parameter set per logical channel: 0–3 are selected by even input codes, 4–7 by odd
		/// codes, and 8–15 by their own code; min and max are recomputed on every generation.
		/// </summary>
		LVEmsSignal[]		                    param = new LVEmsSignal[16];
		/// <summary>
		/// Reference tick count; waveform time is measured from here, so successive buffers advance
		/// with wall-clock time.
		/// </summary>
		long									firstInitTime;
		System.Random							rnd = new System.Random();
		int										nbPoints;
		byte									nbInputs;
		byte[]									inputs;
		double									samplingFreq;
		/// <summary>
		/// Bit mask where a set bit picks the smaller span: bits 0–3 for channels 0–3, bits 4–7 for
		/// channels 4–7.
		/// </summary>
		byte									range;
		byte									encoderPPR;
		bool									encoder;
		bool									peakDetect;
		int										nbPtsforPD;
		float									encoderValue;
		bool									trigHard;
		float									trigLevel;
		/// <summary>
		/// Set by GenerateWaveForm when any sample exceeds trigLevel, and reported once through
		/// endpoint 0x81 after OPERATEHARD.
		/// </summary>
		bool									trigDetected;
		SimulThyristor							simulThyristor = new SimulThyristor();
		SimulSynchroscope						simulSynchroscope = new SimulSynchroscope();
		ActiveControlEnum						activeControl;
		Simul8960								simul8960 = new Simul8960();

		//----------------------------------------------------
		// Constructor
		//----------------------------------------------------
		public GarmeTecPtsSimulator(int sn)
		:base()
		{
			// Kept as text; GetModuleSerialNumber parses it back and adds one.
			serialNumber = sn.ToString();
			signals = new System.Collections.ArrayList();	
			firstInitTime = System.DateTime.Now.Ticks;			
			inputs = new byte[16];

			// Base-class calibration defaults: eight inputs with raw span 0–4094 and analog range
			// ±10, two outputs spanning 0–4095; the ±10 range later becomes the min and max of
			// parameters 8–15.
			for (int i = 0; i < 8; i++)
			{
				this.inputHighMax[i] = 4094;
				this.inputHighMin[i] = 0;
				this.inputLowMax[i] = 4094;
				this.inputLowMin[i] = 0;
				this.inputAIMax[i] = 4094;
				this.inputAIMin[i] = 0;
				this.inputAIMaxRange[i] = 10.0f;
				this.inputAIMinRange[i] = -10.0f;
			}

			for (int i = 0; i < 2; i++)
			{
				this.outputAOMax[i] = 4095;
				this.outputAOMin[i] = 0;
			}

			for (int i = 0; i < 16; i++)
			{
				param[i] = new LVEmsSignal();
			}
		}

		//---------------------------------------------------
		// GetModuleSerialNumber
		//---------------------------------------------------
		public override void GetModuleSerialNumber(ref string sn)
		{
			// For example, sn 41 yields "SIM42".
			sn = "SIM" + (System.Convert.ToInt16(serialNumber) + 1).ToString();
		}

		//----------------------------------------------------
		// ReadAcq
		//----------------------------------------------------
		public override bool ReadAcq(int length, byte[] data, byte endPoint)
		{
			// Because && binds tighter than ||, endpoint 0x82 always streams the buffer, while
			// 0x81 does so only when length exceeds 1; a one-byte 0x81 read falls through to the
			// trigger branch.
			if (endPoint == 0x82 || endPoint == 0x81 && length > 1)
			{
				if (encoder)
				{
					// In encoder mode the last two bytes are not copied from the buffer; in both
					// modes, bytes beyond the buffer's length are left untouched.
					for (int i = 0; i < length - 2; i++)
					{
						if (i < signals.Count)
							data[i] = (byte)signals[i];
					}
					float ppr = 360;

					// Maps the pulses-per-revolution code set through SETUP_CHAN_MASK; an unknown
					// code keeps 360.
					switch (encoderPPR)
					{
						case 0:
							ppr = 180;
							break;
						case 1:
							ppr = 360;
							break;
						case 2:
							ppr = 512;
							break;
						case 3:
							ppr = 1024;
							break;
						case 4:
							ppr = 2048;
							break;
					}

					// Example: encoderValue 360 with code 1 gives 360*60/360 = 60; offset by 32768
					// this is 32828, written as 128 at length-511 and 60 at length-512.
					float encoderData = encoderValue * 60 / ppr;
					data[length - 511] = (byte)((encoderData + 32768) / 256);
					data[length - 512] = (byte)((encoderData + 32768) % 256);
				}
				else
				{
					for (int i = 0; i < length; i++)
						if (i < signals.Count)
							data[i] = (byte)signals[i];
				}
			}
			else if (endPoint == 0x81)
			{
				// A hardware-triggered acquisition reports trigDetected once and then clears
				// trigHard, so later polls report 1.
				if (trigHard)
				{
					data[0] = (byte)(trigDetected ? 1 : 0);
					trigHard = false;
				}
				else
					data[0] = 1;
			}
			else if (endPoint == 0x83)
			{
				// With no active control, the buffer is left as it came in.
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

			// Every read reports success.
			return true;
		}

		//----------------------------------------------------
		// WriteAcq
		//----------------------------------------------------
		public override bool WriteAcq(LVEmsCommand cmd)
		{
			switch (cmd.name)
			{
				case PrivoTia.LVEmsGlobal.Commands.SETUP_BUF1:
					{
						// Prescale and transfer count are big-endian 16-bit fields, and prescale
						// is stored minus one. Example: bytes 0, 71, 3, 232 give prescale 72 and
						// count 1000, so samplingFreq = 72000000/71999.5 ≈ 1000.007.
						int prescale		= cmd.command[0]*256 + cmd.command[1] + 1;
						int countTransfer	= cmd.command[2]*256 + cmd.command[3];
						samplingFreq = (72000000) / (prescale * countTransfer - 0.5);
						nbInputs = cmd.command[5];
						// Byte 4 gives the total point count in units of 256, shared across the
						// inputs: 8 with four inputs gives 512 points each, and zero inputs give
						// zero points.
						nbPoints = nbInputs > 0 ? (cmd.command[4] * 256) / nbInputs : 0;
						for (int i = 0; i < nbInputs; i++)
							inputs[i] = cmd.command[6+i];
						// Bit 1 of byte 23 enables the encoder word and bit 4 enables peak
						// detection; bytes 24–25 and 29–30 are the big-endian trigger level and
						// the points per peak-detect window.
						encoder = (cmd.command[23] & (1 << 1)) > 0;
						peakDetect = (cmd.command[23] & (1 << 4)) > 0;
						trigLevel = cmd.command[24]*256 + cmd.command[25];
						nbPtsforPD = cmd.command[29]*256 + cmd.command[30];
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SETUP_CHAN_MASK:
					{
						// Byte 0 selects the target: 0 stores the range mask, 1 stores the encoder
						// PPR code, and any other value is ignored.
						if (cmd.command[0] == 0)
							range = cmd.command[1];
						else if (cmd.command[0] == 1)
							encoderPPR = cmd.command[1];
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SETUP_BUF2:
					{
						// Same decoding as SETUP_BUF1, except that the range mask comes from byte
						// 22; peak detection, trigger level and window size keep their earlier
						// values.
						int prescale = cmd.command[0]*256 + cmd.command[1] + 1;
						int countTransfer = cmd.command[2]*256 + cmd.command[3];
						samplingFreq = (72000000) / (prescale * countTransfer - 0.5);
						nbInputs = cmd.command[5];
						nbPoints = nbInputs > 0 ? (cmd.command[4] * 256) / nbInputs : 0;
						for (int i = 0; i < nbInputs; i++)
							inputs[i] = cmd.command[6+i];
						range = cmd.command[22];
						encoder = (cmd.command[23] & (1 << 1)) > 0;
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.OPERATE:
					{
						// Waits about one buffer's duration before generating. The cast truncates
						// nbPoints/samplingFreq to whole seconds before multiplying by 1000, so a
						// 0.512 s buffer gives no wait.
						System.Threading.Thread.Sleep((int)(nbPoints/samplingFreq)*1000);
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.OPERATEHARD:
					{
						// Arms the one-shot trigger report that is read on endpoint 0x81.
						trigHard = true;
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SET_POW_BUS:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SET_DC_REF:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SET_L3_LEVELS:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.STOP:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.ENABLE_ANALOG_CHANNELS:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.SET_ANALOG_OUTPUTS:
					{
						// Liveness
						Generate9063Inputs();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.CONTROL:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_SYNCHRO_MAINS:
					{
						// Forwarded to whichever helper is active; with None the command is
						// dropped.
						WriteSimulCommand(cmd);
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_THYRISTORS_MODEL:
					{
						activeControl = ActiveControlEnum.Thyristors;
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_SYNCHROSCOPE:
					{
						activeControl = ActiveControlEnum.Synchroscope;
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_SOURCE:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_LOAD:
					{
						// The source/load helper's list replaces the buffer until the next
						// Generate9063Inputs call.
						this.simul8960.WriteCommand(cmd.command);
						this.signals = this.simul8960.GetSignals();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.GET_8960_VALUES:
					{
						this.simul8960.Generate8960Inputs();
						this.signals = this.simul8960.GetSignals();
						break;
					}
				case PrivoTia.LVEmsGlobal.Commands.START:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_RESET_ALARMS:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_AC_SOURCE:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_GET_GEN1_STATUS:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_GET_VINV2_STATUS:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_CFI5_OPERATING_MODE:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_OUTPUT_VOLTAGE_REF:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_INVERTER_VOLTAGE_REF:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_PRIME_MOVER_DATA:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_DIODE_BRIDGE_VOLTAGE_REF:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_DC12:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_DC24:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_DC48:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_ACPS:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_INDUCTANCE:
				case PrivoTia.LVEmsGlobal.Commands.SET_SERIAL_NUMBER:
				case PrivoTia.LVEmsGlobal.Commands.INSTRUMENT_SET_DFIG_TYPE:
				case PrivoTia.LVEmsGlobal.Commands.GET_DFIG_CONTROL:
					{
						//does nothing
						break;
					}
			}
			// Every command, recognised or not, is reported as written.
			return true;
		}

		//----------------------------------------------------
		// WriteSimulCommand
		//----------------------------------------------------
		void WriteSimulCommand(LVEmsCommand cmd)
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

		//----------------------------------------------------
		// InitParameters
		//---------------------------------------------------
		public void InitParameters(int i, LVEmsSignal signal)
		{
			// Only the shape fields are copied; min and max are recomputed from the range bits at
			// each generation.
			param[i].waveForm	= signal.waveForm;
			param[i].amplitude	= signal.amplitude;
			param[i].frequency	= signal.frequency;
			param[i].phase		= signal.phase;
			param[i].DC			= signal.DC;
			
			// The whole array is passed after each change, so the synchroscope sees the updated
			// channel.
			simulSynchroscope.SetSynchroscopeSimParam(this.param);
		}

		//----------------------------------------------------
		// SetThyristorSimParam
		//---------------------------------------------------
		public void SetThyristorSimParam(System.Collections.ArrayList data)
		{
			// Uses the DC of parameter 8, the first channel that is indexed directly by its code.
			simulThyristor.SetThyristorSimParam(data, (float)param[8].DC);
		}

		//----------------------------------------------------
		// InitSourceLoadSwitch
		//---------------------------------------------------
		public void InitSourceLoadSwitch(int state)
		{
			simul8960.Set8960SimParam(state);
		}

		//----------------------------------------------------
		// SetEncoderValue
		//----------------------------------------------------
		public void SetEncoderValue(float value)
		{
			encoderValue = value;
		}

		//----------------------------------------------------
		// Generate9063Inputs
		//----------------------------------------------------
		void Generate9063Inputs()
		{
			// Seconds spanned by one buffer, for example 512 points at 1000 Hz gives 0.512 s.
			double intervalTime = (double)nbPoints/samplingFreq;

			// For channels 0–3, a set range bit selects ±80 and a clear bit selects ±800.
			for (int i = 0; i < 4; i++)
			{
				if ((range & (1 << i)) == 0)
				{
					param[i].max = 800;
					param[i].min = -800;
				}
				else
				{
					param[i].max = 80;
					param[i].min = -80;
				}
			}

			// For channels 4–7, a set bit gives ±4 and a clear bit gives ±40, in either form
			// factor.
			for (int i = 4; i < 8; i++)
			{
				if (FormFactor == PrivoTia.LVEmsGlobal.FormFactor.Basic)
				{
					if ((range & (1 << i)) == 0)
					{
						param[i].max = 40;
						param[i].min = -40;
					}
					else
					{
						param[i].max = 4;
						param[i].min = -4;
					}
				}
				else
				{
					if ((range & (1 << i)) == 0)
					{
						param[i].max = 40;
						param[i].min = -40;
					}
					else
					{
						param[i].max = 4;
						param[i].min = -4;
					}
				}
			}

			// Channels 8–15 take the base-class analog range, which is ±10 unless it has been
			// changed.
			for (int i = 8; i < 16; i++)
			{
				param[i].max = inputAIMaxRange[i - 8];
				param[i].min = inputAIMinRange[i - 8];
			}

			// Ticks are 100 ns, so dividing by 10,000,000 gives seconds since construction.
			double newTime = (double)((System.DateTime.Now.Ticks - firstInitTime));
			newTime	/= 10000000;			
	
			// Local list of per-input sample arrays; it shadows the byte-stream field, which is
			// only rebuilt below.
			System.Collections.ArrayList signals = new System.Collections.ArrayList();
			for (int i = 0; i < nbInputs; i++)
			{
				LVEmsSignal p;
				// Even codes 0, 2, 4 and 6 map to parameters 0–3, and odd codes 1, 3, 5 and 7 map
				// to 4–7. Any other code indexes the array directly, and its DC is rescaled by
				// span/20, so a ±10 range gives a factor of 1. Working on clones keeps these edits
				// off the stored parameters.
				if (inputs[i] == 0 || inputs[i] == 2 || inputs[i] == 4 || inputs[i] == 6)
					p = param[inputs[i] / 2].Clone();
				else if (inputs[i] == 1 || inputs[i] == 3 || inputs[i] == 5 || inputs[i] == 7)
					p = param[(inputs[i] -1) / 2 + 4].Clone();
				else
				{
					p = param[inputs[i]].Clone();
					p.DC = p.DC * (p.max - p.min)/20;	// Dac computes this with the range
				}

				// Compute the max signal that can be got
				double scale = 4094;
				int[]				trueData;
				// Peak detection generates nbPtsforPD times as many samples over
				// intervalTime*nbPtsforPD/2, then reduces each window of 2*nbPtsforPD samples to a
				// max and min pair. Example: 4 points with nbPtsforPD 3 generate 12 samples and
				// yield max0, min0, max1, min1 from two 6-sample windows.
				if (peakDetect)
				{
					int[] data = GenerateWaveForm(nbPoints * nbPtsforPD, intervalTime * nbPtsforPD / 2, newTime, p, scale);
					trueData = new int[nbPoints];

					for (int k = 0; k < nbPoints/2; k++)
					{
						int max = data[nbPtsforPD * 2 * k];
						int min = data[nbPtsforPD * 2 * k];

						for (int l = 1; l < nbPtsforPD * 2; l++)
						{
							if (data[nbPtsforPD * 2 * k + l] > max)
								max = data[nbPtsforPD * 2 * k + l];
							if (data[nbPtsforPD * 2 * k + l] < min)
								min = data[nbPtsforPD * 2 * k + l];
						}
						
						trueData[2 * k] = max;
						trueData[2 * k + 1] = min;
					}
				}
				else
					trueData = GenerateWaveForm(nbPoints, intervalTime, newTime, p, scale);

				signals.Add(trueData);
			}

			// Samples are interleaved point by point across inputs. Each is inverted as 4095 minus
			// the value and written low byte first, so 1000 becomes 3095, sent as 23 then 12.
			this.signals.Clear();

			for (int i = 0; i < nbPoints; i++)
			{
				// just to make sure, we have always a every input signal
				for(int j = 0; j < signals.Count; j++)
				{
					int d = 4095 - ((int[])signals[j])[i];
					this.signals.Add((byte)( d % 256));
					this.signals.Add((byte)( d / 256));
				}
			}
		}

		//----------------------------------------------------
		// GenerateWaveForm
		//----------------------------------------------------
		int[] GenerateWaveForm(int nbrPts, double duration, double initTime, LVEmsSignal s, double scale)
		{
			double angularVelocity = 2 * System.Math.PI * s.frequency;
			int[] values = new int[nbrPts];
			double newTime = initTime;

			double signalAmplitude;

			// Amplitude is treated as RMS and scaled to peak by each shape's crest factor. The
			// sawtooth uses twice that factor because its remainder below spans half the modulus
			// on either side of zero.
			switch (s.waveForm)
			{
				case LVEmsSignal.WaveForm.SineWave:
					signalAmplitude = s.amplitude * System.Math.Sqrt(2);
					break;
				case LVEmsSignal.WaveForm.SquareWave:
					signalAmplitude = s.amplitude;
					break;
				case LVEmsSignal.WaveForm.TriangleWave:
					signalAmplitude = s.amplitude * System.Math.Sqrt(3);
					break;
				case LVEmsSignal.WaveForm.SawtoothWave:
					signalAmplitude = s.amplitude * 2 * System.Math.Sqrt(3);
					break;
				default:
					signalAmplitude = s.amplitude * System.Math.Sqrt(2);
					break;
			}

			// Reset on each call, so after Generate9063Inputs it reflects only the last waveform
			// generated.
			trigDetected = false;

			for (int i = 0; i < nbrPts; i++)
			{
				switch (s.waveForm)
				{
					case LVEmsSignal.WaveForm.SineWave:
						// Each sample maps the span min..max onto 0..scale, with zero at
						// mid-scale. With ±800 and a value of 400: (400/1600 + 0.5)*4094 = 3070.5,
						// which Math.Round makes 3070.
						values[i] = (int)System.Math.Round(((signalAmplitude * System.Math.Sin(angularVelocity * newTime + s.phase) + s.DC) / (s.max - s.min) + 0.5) * scale);
						break;
					case LVEmsSignal.WaveForm.SquareWave:
						// High when the phase, wrapped to [-π, π], lies in (0, π); low otherwise.
						if (System.Math.IEEERemainder(angularVelocity * newTime + s.phase, 2 * System.Math.PI) > 0 && System.Math.IEEERemainder(angularVelocity * newTime + s.phase, 2 * System.Math.PI) < System.Math.PI)
							values[i] = (int)System.Math.Round(((signalAmplitude + s.DC) / (s.max - s.min) + 0.5) * scale);					
						else
							values[i] = (int)System.Math.Round(((-signalAmplitude + s.DC) / (s.max - s.min) + 0.5) * scale);
						break;
					case LVEmsSignal.WaveForm.TriangleWave :
						// x is the wrapped phase. The middle segment rises linearly from -peak to
						// +peak, and the outer segments fall back so the ends meet.
						double x = System.Math.IEEERemainder(angularVelocity * newTime + s.phase, 2 * System.Math.PI);
						if (x > -System.Math.PI / 2 && x < System.Math.PI / 2)
							values[i] = (int)System.Math.Round(((signalAmplitude * x / System.Math.PI * 2 + s.DC) / (s.max - s.min) + 0.5) * scale);
						else if (x > System.Math.PI / 2 && x < System.Math.PI)
							values[i] = (int)System.Math.Round(((-signalAmplitude * x / System.Math.PI * 2 + 2 * signalAmplitude + s.DC) / (s.max - s.min) + 0.5) * scale);
						else
							values[i] = (int)System.Math.Round(((-signalAmplitude * x / System.Math.PI * 2 - 2 * signalAmplitude + s.DC) / (s.max - s.min) + 0.5) * scale);
						break;
					case LVEmsSignal.WaveForm.SawtoothWave :
						// The scaled phase is wrapped modulo signalAmplitude, which gives a ramp
						// between plus and minus half of it.
						values[i] = (int)System.Math.Round(((System.Math.IEEERemainder(signalAmplitude * (angularVelocity * newTime + s.phase) / System.Math.PI / 2, signalAmplitude) + s.DC) / (s.max - s.min) + 0.5) * scale);
						break;
				}
				// Values are clamped to 0..scale, and the trigger test uses the clamped value.
				if (values[i] > scale)
					values[i] = (int)scale;
				if (values[i] < 0)
					values[i] = 0;

				if (values[i] > trigLevel)
					trigDetected = true;

				// Samples are spaced evenly, so the array covers duration seconds starting at
				// initTime.
				newTime += duration / nbrPts;
			}
			return values;
		}
	}
}
