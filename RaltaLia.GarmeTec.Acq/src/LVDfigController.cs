/*
 * Holds the DFIG settings and turns them into commands queued on the data receiver. Each setter
 * stores one value and immediately calls SetInitControl. SetInitControl encodes the whole
 * configuration into the inherited initCtrl and initCtrlPkt2 buffers as two CONTROL packets and
 * queues them in order at the back. OpenDfig registers this controller with the receiver before
 * queueing its type command, and CloseDfig queues the closing command. RefreshDfig queues a data
 * request at the front, and ConvertData decodes reply bytes into floats.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    public class LVDfigController : LVEmsInstrumentController
	{
        LVEmsDfig.FunctionType              dfigType;
		/// <summary>
		/// Reported by DfigOpened; OpenDfig sets it and CloseDfig clears it whether or not queueing
		/// succeeds.
		/// </summary>
		bool								dfigOpened = false;	
		bool                                dfigPower;
		LVEmsDfig.SpeedControlEnum          dfigSpeedControl;
		int                                 dfigSpeedCommand = 1000;
		float                               dfigSpeedKp = 25.0f;
		float                               dfigSpeedKi = 25.0f;
		float                               dfigIq = 3.0f;
		float                               dfigFluxKp = 1.0f;
		float                               dfigFluxKi = 2.0f;
		float                               dfigTorqueKp = 1.0f;
		float                               dfigTorqueKi = 2.0f;
		float                               dfigReactiveKp = 5.0f;
		float                               dfigReactiveKi = 15.0f;
		/// <summary>
		/// Base for the percentage fields: the live-bus, voltage-difference and dead-bus values are
		/// sent as percent of this voltage.
		/// </summary>
		float                               dfigNominalVoltage = 208;
		LVEmsDfig.RelayOutputEnum           dfigRelayOutput;
		float                               dfigLiveBusVoltageThreshold = 90;
		float                               dfigVoltageDifference = 5;
		float                               dfigFrequencyDifference = 0.2f;
		float                               dfigPhaseDifference = 20;
		float                               dfigCBOperateTime = 0.05f;
		float                               dfigDeadBusVoltageThreshold = 10;
		float                               dfigDeadTime = 1;

        /// <summary>
        /// Wind-turbine inputs, combined into the speed field only when the type is WindTurbine.
        /// </summary>
        float dfigTipSpeed = 8;
        float dfigTurbineDiameter = 1.15f;
        float dfigTotalGearRatio = 12;

		/// <summary>
		/// Every command built here goes through this receiver, so it must be set before any other
		/// member is used.
		/// </summary>
		public LVDfigController(LVAcqEmsDaiDataReceiver dr)
		{
			instrument = LVEmsGlobal.Instrument.DFIG;
			dataReceiver = dr;			
		}

		//----------------------------------------------------
		// OpenDfig
		//
		// This function does the following:
		//   1. Set this controller as the active controller
		//----------------------------------------------------
		public bool OpenDfig()
		{
			// Registers with the receiver before queueing the type command.
			dataReceiver.SetDfigController(this);
			
			dfigOpened = true;
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.INSTRUMENT_SET_DFIG_TYPE;
			cmd.command = new byte[1];
			// Literal payload byte. The simulator in this program acknowledges this command
			// without any effect.
			cmd.command[0] = 18;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.MULTIFUNCTION;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.BACK);
		}

		//----------------------------------------------------
		// CloseDfig
		//----------------------------------------------------
		public bool CloseDfig()
		{
			// Marks the controller closed before queueing, and does not unregister it from the
			// receiver.
			dfigOpened = false;
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.GET_DFIG_CONTROL;
			cmd.command = new byte[1];
			cmd.command[0] = 19;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.MULTIFUNCTION;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.BACK);
		}

		//----------------------------------------------------
		// DfigOpened
		//----------------------------------------------------
		public bool DfigOpened
		{
			get { return dfigOpened; }
		}

		//----------------------------------------------------
		// SetDfigType
		//----------------------------------------------------
		public void SetDfigType(LVEmsDfig.FunctionType type)
		{
			// Like every setter below, this stores the value and then rebuilds and queues both
			// CONTROL packets, so changing N settings queues 2N packets.
			dfigType = type;
			SetInitControl();
		}

		//----------------------------------------------------
		// GetDfigType
		//----------------------------------------------------
		public LVEmsDfig.FunctionType GetDfigType()
		{
			return dfigType;
		}

		//----------------------------------------------------
		// SetDfigNominalVoltage
		//----------------------------------------------------
		public void SetDfigNominalVoltage(float nominalVoltage)
		{
			dfigNominalVoltage = nominalVoltage;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigPower
		//----------------------------------------------------
		public void SetDfigPower(bool power)
		{
			dfigPower = power;
			SetInitControl();
		}

		//----------------------------------------------------
		// GetDfigPower
		//----------------------------------------------------
		public bool GetDfigPower()
		{
			return dfigPower;
		}

		//----------------------------------------------------
		// SetDfigLiveBusVoltageThreshold
		//----------------------------------------------------
		public void SetDfigLiveBusVoltageThreshold(float liveBusVoltageThreshold)
		{
			dfigLiveBusVoltageThreshold = liveBusVoltageThreshold;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigVoltageDifference
		//----------------------------------------------------
		public void SetDfigVoltageDifference(float voltageDifference)
		{
			dfigVoltageDifference = voltageDifference;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigFrequencyDifference
		//----------------------------------------------------
		public void SetDfigFrequencyDifference(float frequencyDifference)
		{
			dfigFrequencyDifference = frequencyDifference;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigPhaseDifference
		//----------------------------------------------------
		public void SetDfigPhaseDifference(float phaseDifference)
		{
			dfigPhaseDifference = phaseDifference;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigCBOperateTime
		//----------------------------------------------------
		public void SetDfigCBOperateTime(float cbOperateTime)
		{
			dfigCBOperateTime = cbOperateTime;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigRelayOutput
		//----------------------------------------------------
		public void SetDfigRelayOutput(LVEmsDfig.RelayOutputEnum relayOutput)
		{
			dfigRelayOutput = relayOutput;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigDeadBusVoltageThreshold
		//----------------------------------------------------
		public void SetDfigDeadBusVoltageThreshold(float deadBusVoltageThreshold)
		{
			dfigDeadBusVoltageThreshold = deadBusVoltageThreshold;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigDeadTime
		//----------------------------------------------------
		public void SetDfigDeadTime(float deadTime)
		{
			dfigDeadTime = deadTime;
			SetInitControl();
		}

        //----------------------------------------------------
        // SetDfigTipSpeed
        //----------------------------------------------------
		public void SetDfigTipSpeed(float value)
		{
			dfigTipSpeed = value;
            SetInitControl();
		}

        //----------------------------------------------------
        // SetDfigTurbineDiameter
        //----------------------------------------------------
        public void SetDfigTurbineDiameter(float value)
        {
            dfigTurbineDiameter = value;
            SetInitControl();
        }

        //----------------------------------------------------
        // SetDfigTotalGearRatio
        //----------------------------------------------------
        public void SetDfigTotalGearRatio(float value)
        {
            dfigTotalGearRatio = value;
            SetInitControl();
        }

		//----------------------------------------------------
		// GetDfigSpeedControl
		//----------------------------------------------------
		public LVEmsDfig.SpeedControlEnum GetDfigSpeedControl()
		{
			return dfigSpeedControl;
		}

		//----------------------------------------------------
		// SetDfigSpeedControl
		//----------------------------------------------------
		public void SetDfigSpeedControl(LVEmsDfig.SpeedControlEnum value)
		{
			dfigSpeedControl = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigSpeedCommand
		//----------------------------------------------------
		public void SetDfigSpeedCommand(int value)
		{
			dfigSpeedCommand = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigSpeedKp
		//----------------------------------------------------
		public void SetDfigSpeedKp(float value)
		{
			dfigSpeedKp = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigSpeedKi
		//----------------------------------------------------
		public void SetDfigSpeedKi(float value)
		{
			dfigSpeedKi = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigIq
		//----------------------------------------------------
		public void SetDfigIq(float value)
		{
			dfigIq = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigFluxKp
		//----------------------------------------------------
		public void SetDfigFluxKp(float value)
		{
			dfigFluxKp = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigFluxKi
		//----------------------------------------------------
		public void SetDfigFluxKi(float value)
		{
			dfigFluxKi = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigTorqueKp
		//----------------------------------------------------
		public void SetDfigTorqueKp(float value)
		{
			dfigTorqueKp = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigTorqueKi
		//----------------------------------------------------
		public void SetDfigTorqueKi(float value)
		{
			dfigTorqueKi = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigReactiveKp
		//----------------------------------------------------
		public void SetDfigReactiveKp(float value)
		{
			dfigReactiveKp = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// SetDfigReactiveKi
		//----------------------------------------------------
		public void SetDfigReactiveKi(float value)
		{
			dfigReactiveKi = value;
			SetInitControl();
		}

		//----------------------------------------------------
		// RefreshDfig
		//----------------------------------------------------
		public void RefreshDfig()
		{
			// The result of queueing is discarded.
			AskDfigData();
		}

		//----------------------------------------------------
		// AskDfigData
		//----------------------------------------------------
		bool AskDfigData()
		{
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.GET_DFIG_DATA;
			cmd.command = new byte[0];
			cmd.length = 13;
			cmd.module = LVEmsGlobal.Module.MULTIFUNCTION;
			// Queued at FRONT, whereas every other command here uses BACK; it carries an empty
			// payload with length 13.
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.FRONT);
		}

		//----------------------------------------------------
		// ConvertData
		//----------------------------------------------------
		public void ConvertData(byte[] data, float[] realData)
		{
			// Bytes 0–2 pass through as single values. Pairs 3–4, 5–6, 7–8 and 9–10 are big-endian
			// 16-bit values, so 1 and 44 give 300. The input needs at least 11 bytes and the
			// output at least 7 slots.
			realData[0] = data[0];
			realData[1] = data[1];
			realData[2] = data[2];
			realData[3] = data[3]*256 + data[4];
			realData[4] = data[5]*256 + data[6];
			realData[5] = data[7]*256 + data[8];
			realData[6] = data[9]*256 + data[10];
		}

		//----------------------------------------------------
		// SetInitControl
		//----------------------------------------------------
		public bool SetInitControl()
		{
			float conversion = 0;
			byte temp = 0;
		
			// Type code goes in byte 0; a type outside these three leaves the previous code in
			// place.
			switch (dfigType)
			{
				case LVEmsDfig.FunctionType.Motor: initCtrl[0] = 34; break;
				case LVEmsDfig.FunctionType.WindTurbine: initCtrl[0] = 35; break;
                case LVEmsDfig.FunctionType.Generator: initCtrl[0] = 36; break;
			}

			// Byte 1 tells the packets apart: 0 here and 16 in the second packet.
			initCtrl[1] = 0;

			// Byte 3 packs network, loop mode and power as (ACNetwork+1)*32, plus 2 for a closed
			// speed loop, plus 1 for power on. For example, ACNetwork value 1, closed and powered
			// gives 64+2+1 = 67.
			initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1)*32);
			initCtrl[3] += (byte)((dfigSpeedControl == LVEmsDfig.SpeedControlEnum.Close) ? 2 : 0);
			initCtrl[3] += (byte)((dfigPower == true) ? 1 : 0);

			initCtrl[4] = 0;
			// Byte 4 is 64 for over-current, 128 for frequency, and 0 for anything else.
			if (dfigRelayOutput == LVEmsDfig.RelayOutputEnum.OverCurrent)
				initCtrl[4] = 64;
			if (dfigRelayOutput == LVEmsDfig.RelayOutputEnum.Frequency)
				initCtrl[4] = 128;


			// Percent of nominal voltage: 90% of 208 gives 187.2, split over bytes 5 and 6.
			conversion = dfigLiveBusVoltageThreshold * dfigNominalVoltage / 100;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[5], ref initCtrl[6]);

			conversion = dfigVoltageDifference * dfigNominalVoltage / 100;
			// Only the second output byte is kept; the first lands in temp, which each following
			// single-byte field overwrites. With the defaults: 5% of 208 = 10.4, 0.2*100 = 20,
			// phase 20, and 0.05*100 = 5.
			Utils.ConvertFloatInTwoBytes(conversion, ref temp, ref initCtrl[7]);

			conversion = dfigFrequencyDifference * 100;
			Utils.ConvertFloatInTwoBytes(conversion, ref temp, ref initCtrl[8]);

			conversion = dfigPhaseDifference;
			Utils.ConvertFloatInTwoBytes(conversion, ref temp, ref initCtrl[9]);

			conversion = dfigCBOperateTime * 100;
			Utils.ConvertFloatInTwoBytes(conversion, ref temp, ref initCtrl[10]);

			// With the defaults, 10% of 208 = 20.8 goes in bytes 11–12, and dead time 1*10 = 10
			// goes in byte 13.
			conversion = dfigDeadBusVoltageThreshold * dfigNominalVoltage / 100;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[11], ref initCtrl[12]);

			conversion = dfigDeadTime * 10;
			Utils.ConvertFloatInTwoBytes(conversion, ref temp, ref initCtrl[13]);

			// Speed reference: Motor sends the magnitude of the speed command and Generator the
			// signed value. WindTurbine derives it as 8*60*12/1.15/π*10 ≈ 15943 with the defaults.
			// If no case matches, conversion still holds the dead-time value.
			switch (dfigType)
			{
				case LVEmsDfig.FunctionType.Motor: conversion = System.Math.Abs(dfigSpeedCommand); break;
				case LVEmsDfig.FunctionType.WindTurbine: conversion = dfigTipSpeed * 60 * dfigTotalGearRatio / dfigTurbineDiameter / 3.1415927f*10; break;
                case LVEmsDfig.FunctionType.Generator: conversion = dfigSpeedCommand; break;
			}
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[14], ref initCtrl[15]);

			// All three types send Iq*10, so 3.0 gives 30.
			switch (dfigType)
			{
				case LVEmsDfig.FunctionType.Motor:
				case LVEmsDfig.FunctionType.WindTurbine:
				case LVEmsDfig.FunctionType.Generator:
					conversion = dfigIq * 10; break;
			}			
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[16], ref initCtrl[17]);

			// Proportional gains are scaled by 512 and integral gains by 32767/200. Flux Kp 1
			// gives 512, flux Ki 2 gives 327.67, speed Kp 25 gives 12800, and speed Ki 25 gives
			// about 4095.9.
			conversion = dfigFluxKp * 512;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[18], ref initCtrl[19]);

			conversion = dfigFluxKi / 200 * 32767;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[20], ref initCtrl[21]);

			conversion = dfigTorqueKp * 512;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[22], ref initCtrl[23]);

			conversion = dfigTorqueKi / 200 * 32767;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[24], ref initCtrl[25]);

            conversion = dfigSpeedKp * 512;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[26], ref initCtrl[27]);

			conversion = dfigSpeedKi / 200 * 32767;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrl[28], ref initCtrl[29]);

			// The first packet is queued before the second is built, so they are queued in order.
			// Its queueing result is ignored; only the second's is returned.
			LVEmsCommand cmd2 = new LVEmsCommand();
			cmd2.name = LVEmsGlobal.Commands.CONTROL;
			cmd2.command = initCtrl;
			cmd2.length = 0;
			cmd2.module = LVEmsGlobal.Module.MULTIFUNCTION;
			dataReceiver.AddCommand9063(cmd2, LVEmsGlobal.PoolAdding.BACK);

			switch (dfigType)
			{
				case LVEmsDfig.FunctionType.Motor: initCtrlPkt2[0] = 34; break;
				case LVEmsDfig.FunctionType.WindTurbine: initCtrlPkt2[0] = 35; break;
                case LVEmsDfig.FunctionType.Generator: initCtrlPkt2[0] = 36; break;
			}

			// The second packet repeats the type code and the byte 3 flags, marks itself with 16
			// in byte 1, and carries the reactive-power gains.
			initCtrlPkt2[1] = (byte)16;
			initCtrlPkt2[3] = (byte)(((int)dataReceiver.ACNetwork + 1)*32);
			initCtrlPkt2[3] += (byte)((dfigSpeedControl == LVEmsDfig.SpeedControlEnum.Close) ? 2 : 0);
			initCtrlPkt2[3] += (byte)((dfigPower == true) ? 1 : 0);

			// With the defaults, 5*512 = 2560 and 15/200*32767 ≈ 2457.5.
			conversion = dfigReactiveKp*512;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrlPkt2[4], ref initCtrlPkt2[5]);
			
			conversion = dfigReactiveKi/200*32767;
			Utils.ConvertFloatInTwoBytes(conversion, ref initCtrlPkt2[6], ref initCtrlPkt2[7]);
			
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.CONTROL;
			cmd.command = initCtrlPkt2;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.MULTIFUNCTION;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.BACK);
		}
	}
}
