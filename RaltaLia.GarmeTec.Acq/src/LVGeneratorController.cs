/*
 * Builds generator-module commands and queues them on a shared data receiver. OpenGeneratorCtrl
 * registers this controller with the receiver and queues a config-read command. CloseGeneratorCtrl
 * queues a stop-read command. RefreshGeneratorCtrl queues a 13-byte data request, and ConvertData
 * turns 13 reply bytes into seven numbers. Every setter stores one setting and then calls
 * SetInitControl, which re-encodes all settings into two packets and appends both to the
 * receiver's pool.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	public class LVGeneratorController : LVEmsInstrumentController
	{
		/// <summary>
		/// Fixes the instrument kind to the generator and keeps the receiver that every command of
		/// this class is queued on; nothing checks it, so a null receiver fails at the first queued
		/// command.
		/// </summary>
		public LVGeneratorController(LVAcqEmsDaiDataReceiver dr)
		{
			this.instrument = LVEmsGlobal.Instrument.Generator;
			this.dataReceiver = dr;
		}

		public bool OpenGeneratorCtrl()
		{
			// Registration and the opened flag both happen before the read-config command is
			// queued, so GeneratorCtrlOpened reads true even when AddCommand9063 returns false.
			this.dataReceiver.SetGeneratorCtrlController(this);
			this.generatorCtrlOpened = true;
			return this.dataReceiver.AddCommand9063(new LVEmsCommand
			{
				name = LVEmsGlobal.Commands.read_config_cmd,
				command = new byte[]
				{
					14
				},
				length = 0,
				module = LVEmsGlobal.Module.Generator
			}, LVEmsGlobal.PoolAdding.ADD_AT_END);
		}

		public bool CloseGeneratorCtrl()
		{
			// The flag is cleared first, and the controller stays registered with the receiver,
			// since nothing here undoes SetGeneratorCtrlController.
			this.generatorCtrlOpened = false;
			return this.dataReceiver.AddCommand9063(new LVEmsCommand
			{
				name = LVEmsGlobal.Commands.stop_read_cmd,
				command = new byte[]
				{
					15
				},
				length = 0,
				module = LVEmsGlobal.Module.Generator
			}, LVEmsGlobal.PoolAdding.ADD_AT_END);
		}

		/// <summary>
		/// Every setter below follows this pattern: store the value, then resend the whole
		/// configuration. Three settings changed in a row therefore queue six packets, and setters
		/// run whether or not the controller is opened.
		/// </summary>
		public void SetGeneratorCtrlType(LVEmsGeneratorCtrl.FunctionType type)
		{
			this.generatorCtrlType = type;
			this.SetInitControl();
		}

		public LVEmsGeneratorCtrl.FunctionType GetGeneratorCtrlType()
		{
			return this.generatorCtrlType;
		}

		public void SetGeneratorCtrlPower(bool power)
		{
			this.generatorCtrlPower = power;
			this.SetInitControl();
		}

		public bool GetGeneratorCtrlPower()
		{
			return this.generatorCtrlPower;
		}

		/// <summary>
		/// Nominal voltage acts only as a scale: SetInitControl multiplies the live-bus,
		/// voltage-difference and dead-bus percentages by it, so changing it changes three encoded
		/// values at once.
		/// </summary>
		public void SetGeneratorCtrlNominalVoltage(float nominalVoltage)
		{
			this.generatorCtrlNominalVoltage = nominalVoltage;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlLiveBusVoltageThreshold(float liveBusVoltageThreshold)
		{
			this.generatorCtrlLiveBusVoltageThreshold = liveBusVoltageThreshold;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlVoltageDifference(float voltageDifference)
		{
			this.generatorCtrlVoltageDifference = voltageDifference;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlFrequencyDifference(float frequencyDifference)
		{
			this.generatorCtrlFrequencyDifference = frequencyDifference;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlPhaseDifference(float phaseDifference)
		{
			this.generatorCtrlPhaseDifference = phaseDifference;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlCBOperateTime(float cbOperateTime)
		{
			this.generatorCtrlCBOperateTime = cbOperateTime;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlRelayOutput(LVEmsGeneratorCtrl.RelayOutputEnum relayOutput)
		{
			this.generatorCtrlRelayOutput = relayOutput;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlDeadBusVoltageThreshold(float deadBusVoltageThreshold)
		{
			this.generatorCtrlDeadBusVoltageThreshold = deadBusVoltageThreshold;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlDeadTime(float deadTime)
		{
			this.generatorCtrlDeadTime = deadTime;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlGeneratorVoltageCommand(float generatorVoltageCommand)
		{
			this.generatorCtrlGeneratorVoltageCommand = generatorVoltageCommand;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlVoltageDroop(float voltageDroop)
		{
			this.generatorCtrlVoltageDroop = voltageDroop;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlControlMode(LVEmsGeneratorCtrl.ControlModeEnum controlMode)
		{
			this.generatorCtrlControlMode = controlMode;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlFiringAngle(float firingAngle)
		{
			this.generatorCtrlFiringAngle = firingAngle;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlMinFiringAngleLimit(float minFiringAngleLimit)
		{
			this.generatorCtrlMinFiringAngleLimit = minFiringAngleLimit;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlMaxFiringAngleLimit(float maxFiringAngleLimit)
		{
			this.generatorCtrlMaxFiringAngleLimit = maxFiringAngleLimit;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlVoltageKp(float voltageKp)
		{
			this.generatorCtrlVoltageKp = voltageKp;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlVoltageKi(float voltageKi)
		{
			this.generatorCtrlVoltageKi = voltageKi;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlSpeedCommand(float speedCommand)
		{
			this.generatorCtrlSpeedCommand = speedCommand;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlSpeedDroop(float speedDroop)
		{
			this.generatorCtrlSpeedDroop = speedDroop;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlAcceleration(float acceleration)
		{
			this.generatorCtrlAcceleration = acceleration;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlKp(float kp)
		{
			this.generatorCtrlKp = kp;
			this.SetInitControl();
		}

		public void SetGeneratorCtrlKd(float kd)
		{
			this.generatorCtrlKd = kd;
			this.SetInitControl();
		}

		public bool GeneratorCtrlOpened
		{
			get
			{
				return this.generatorCtrlOpened;
			}
		}

		public void RefreshGeneratorCtrl(LVEmsGlobal.PoolAdding poolAdding)
		{
			// Queues the data request at whatever pool position the caller passes, rather than
			// always at the end.
			this.AskGeneratorCtrlData(poolAdding);
		}

		private bool AskGeneratorCtrlData(LVEmsGlobal.PoolAdding poolAdding)
		{
			// The request carries no payload; length 13 matches bytes 0 through 12, which
			// ConvertData reads.
			return this.dataReceiver.AddCommand9063(new LVEmsCommand
			{
				name = LVEmsGlobal.Commands.get_data_cmd,
				command = new byte[0],
				length = 13,
				module = LVEmsGlobal.Module.Generator
			}, poolAdding);
		}

		public void ConvertData(byte[] data, float[] realData)
		{
			// Byte 0 is copied as is, and bytes 1 to 12 are read as six pairs, first byte times
			// 256 plus second byte. So data needs at least 13 bytes and realData at least 7, for
			// example data[1]=1 and data[2]=44 give 300. Pairs range from 0 to 65535 and are never
			// read as signed.
			realData[0] = (float)data[0];
			realData[1] = (float)(data[1] * 256 + data[2]);
			realData[2] = (float)(data[3] * 256 + data[4]);
			realData[3] = (float)(data[5] * 256 + data[6]);
			realData[4] = (float)(data[7] * 256 + data[8]);
			realData[5] = (float)(data[9] * 256 + data[10]);
			realData[6] = (float)(data[11] * 256 + data[12]);
		}

		/// <summary>
		/// Rebuilds both configuration packets from the current fields and queues each at the end
		/// of the pool; the returned value is the second queue result.
		/// </summary>
		public bool SetInitControl()
		{
			byte b = 0;
			// Byte 0 is the function type value plus 30, so a type value of 2 gives 32. Byte 1 is
			// 0 here and 16 in the second packet.
			this.initCtrl[0] = (byte)(this.generatorCtrlType + 30);
			this.initCtrl[1] = 0;
			// ACNetwork plus one is shifted into the bits from bit 5 up, and the power flag goes
			// in bit 0: a network value of 1 with power on gives (2 << 5) | 1 = 65.
			this.initCtrl[3] = (byte)(((int)(this.dataReceiver.ACNetwork + 1) << 5) | (this.generatorCtrlPower ? 1 : 0));
			// Byte 4 is cleared first because the flags below are OR-ed or added into the reused
			// array, and a previous call's bits would otherwise remain.
			this.initCtrl[4] = 0;
			// At most one relay bit (64 or 128) gets set because the relay output holds one value;
			// closed-loop mode adds 32, which overlaps neither.
			if (this.generatorCtrlRelayOutput == LVEmsGeneratorCtrl.RelayOutputEnum.BUS_VOLTAGE_TO_PULSES)
			{
				this.initCtrl[4] |= 64;
			}
			if (this.generatorCtrlRelayOutput == LVEmsGeneratorCtrl.RelayOutputEnum.GENERATOR_VOLTAGE_TO_PULSES)
			{
				this.initCtrl[4] |= 128;
			}
			if (this.generatorCtrlControlMode == LVEmsGeneratorCtrl.ControlModeEnum.CLOSED_LOOP)
			{
				this.initCtrl[4] += 32;
			}
			// Percent thresholds become volts before encoding: the default 90 percent of 208 gives
			// 187.2, and the dead-bus default of 10 percent gives 20.8.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlLiveBusVoltageThreshold * this.generatorCtrlNominalVoltage / 100f, ref this.initCtrl[5], ref this.initCtrl[6]);
			// Where the scratch b is the first output, that output is overwritten by the next call
			// and only the second byte reaches the packet. The default voltage difference gives 5
			// * 208 / 100 = 10.4.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlVoltageDifference * this.generatorCtrlNominalVoltage / 100f, ref b, ref this.initCtrl[7]);
			// Fixed scales apply here: frequency difference 0.2 times 100 gives 20, breaker time
			// 0.05 times 100 gives 5 and dead time 1 times 10 gives 10.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlFrequencyDifference * 100f, ref b, ref this.initCtrl[8]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlPhaseDifference, ref b, ref this.initCtrl[9]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlCBOperateTime * 100f, ref b, ref this.initCtrl[10]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlDeadBusVoltageThreshold * this.generatorCtrlNominalVoltage / 100f, ref this.initCtrl[11], ref this.initCtrl[12]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlDeadTime * 10f, ref b, ref this.initCtrl[13]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlSpeedCommand, ref this.initCtrl[14], ref this.initCtrl[15]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlSpeedDroop, ref b, ref this.initCtrl[16]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlAcceleration, ref b, ref this.initCtrl[17]);
			// Gains are multiplied by 512, so default Kp 20 gives 10240 and Kd 40 gives 20480;
			// below, voltage command 208 times 10 gives 2080.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlKp * 512f, ref this.initCtrl[18], ref this.initCtrl[19]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlKd * 512f, ref this.initCtrl[20], ref this.initCtrl[21]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlGeneratorVoltageCommand * 10f, ref this.initCtrl[22], ref this.initCtrl[23]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlVoltageDroop, ref this.initCtrl[24], ref this.initCtrl[25]);
			// Angles map 0 to 180 onto 0 to 4095, so the default 120 gives 2730 and the minimum
			// limit 40 gives 910.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlFiringAngle / 180f * 4095f, ref this.initCtrl[26], ref this.initCtrl[27]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlMinFiringAngleLimit / 180f * 4095f, ref this.initCtrl[28], ref this.initCtrl[29]);
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlMaxFiringAngleLimit / 180f * 4095f, ref this.initCtrl[30], ref this.initCtrl[31]);
			// The first packet is queued before the second is built, so both reach the end of the
			// pool in this order.
			this.dataReceiver.AddCommand9063(new LVEmsCommand
			{
				name = LVEmsGlobal.Commands.set_init_config_cmd,
				command = this.initCtrl,
				length = 0,
				module = LVEmsGlobal.Module.Generator
			}, LVEmsGlobal.PoolAdding.ADD_AT_END);
			// The second packet repeats bytes 0 and 3 of the first, sets byte 1 to 16 and carries
			// only the voltage gains.
			this.initCtrlPkt2[0] = (byte)(this.generatorCtrlType + 30);
			this.initCtrlPkt2[1] = 16;
			this.initCtrlPkt2[3] = (byte)(((int)(this.dataReceiver.ACNetwork + 1) << 5) | (this.generatorCtrlPower ? 1 : 0));
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlVoltageKp * 512f, ref this.initCtrlPkt2[4], ref this.initCtrlPkt2[5]);
			// Ki maps 0 to 200 onto 0 to 32767, so the default 20 gives 3276.7. Voltage Kp above
			// uses the same 512 scale as Kp and Kd, so 5 gives 2560.
			Utils.ConvertFloatInTwoBytes(this.generatorCtrlVoltageKi / 200f * 32767f, ref this.initCtrlPkt2[6], ref this.initCtrlPkt2[7]);
			return this.dataReceiver.AddCommand9063(new LVEmsCommand
			{
				name = LVEmsGlobal.Commands.set_init_config_cmd,
				command = this.initCtrlPkt2,
				length = 0,
				module = LVEmsGlobal.Module.Generator
			}, LVEmsGlobal.PoolAdding.ADD_AT_END);
		}

		/// <summary>
		/// No initializer here or on the relay output, so both start at their enum's zero value.
		/// </summary>
		private LVEmsGeneratorCtrl.FunctionType generatorCtrlType;

		/// <summary>
		/// Reflects only Open and Close calls, not any reply from the module.
		/// </summary>
		private bool generatorCtrlOpened = false;

		private bool generatorCtrlPower = false;

		private LVEmsGeneratorCtrl.RelayOutputEnum generatorCtrlRelayOutput;

		/// <summary>
		/// These defaults are what SetInitControl sends for every setting that no setter has
		/// changed yet.
		/// </summary>
		private float generatorCtrlNominalVoltage = 208f;

		private float generatorCtrlLiveBusVoltageThreshold = 90f;

		private float generatorCtrlVoltageDifference = 5f;

		private float generatorCtrlFrequencyDifference = 0.2f;

		private float generatorCtrlPhaseDifference = 20f;

		private float generatorCtrlCBOperateTime = 0.05f;

		private float generatorCtrlDeadBusVoltageThreshold = 10f;

		private float generatorCtrlDeadTime = 1f;

		private LVEmsGeneratorCtrl.ControlModeEnum generatorCtrlControlMode = LVEmsGeneratorCtrl.ControlModeEnum.CLOSED_LOOP;

		private float generatorCtrlGeneratorVoltageCommand = 208f;

		private float generatorCtrlVoltageDroop = 5f;

		private float generatorCtrlFiringAngle = 120f;

		private float generatorCtrlMinFiringAngleLimit = 40f;

		private float generatorCtrlMaxFiringAngleLimit = 120f;

		private float generatorCtrlVoltageKp = 5f;

		private float generatorCtrlVoltageKi = 20f;

		private float generatorCtrlSpeedCommand = 1800f;

		private float generatorCtrlSpeedDroop = 5f;

		private float generatorCtrlAcceleration = 30f;

		private float generatorCtrlKp = 20f;

		private float generatorCtrlKd = 40f;
	}
}
