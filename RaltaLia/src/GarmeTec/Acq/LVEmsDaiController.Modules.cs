/*
 * Presents one facade over many device sub-controllers and three data receivers. Most methods pass
 * their arguments unchanged to the pmsm, generator, dfig, synchroscope, chopper, thyristor and
 * other controllers, or to dataReceiver, data8960Receiver and data8540Receiver, which serve the
 * 9063, 8960 and 8540 modules. In this part the class keeps two pieces of its own state:
 * connectionMode and the openingError list. InitModules initialises the receivers in a fixed order
 * and derives connectionMode from what they report. Lifecycle calls such as Disconnect, Dispose
 * and AddBuffer fan out to all three receivers, and the validation helpers read several
 * sub-controllers together to spot conflicting settings.
 */
using System;
using System.Management;
using RaltaLia.Acq;
using LVEmsGlobal = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal;
using LVEms8960 = RaltaLia.GarmeTec.PrivoTia.LVEms8960;

namespace RaltaLia.GarmeTec.Acq
{
	internal partial class LVEmsDaiController : MarshalByRefObject, RaltaLia.GarmeTec.PrivoTia.IEmsDaiController, IController, IBufferController

    {
         /// <summary>
         /// The PMSM setters below forward each value unchanged to pmsmController. Nothing here
         /// checks ranges or enum values, so any limits on ramps, gains or currents are enforced,
         /// if at all, inside that controller.
         /// </summary>
         public void SetPmsmOutput3N(RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.QState ch3N)
         {
             this.pmsmController.SetPmsmOutput3N(ch3N);
         }

         public void SetPmsmPower(bool power)
         {
             this.pmsmController.SetPmsmPower(power);
         }

         public void SetPmsmAccelerationRamp(float ramp)
         {
             this.pmsmController.SetPmsmAccelerationRamp(ramp);
         }

         public void SetPmsmDecelerationRamp(float ramp)
         {
             this.pmsmController.SetPmsmDecelerationRamp(ramp);
         }

         public void SetPmsmControlMode(PrivoTia.LVEmsPmsm.ControlModeEnum value)
         {
             this.pmsmController.SetPmsmControlMode(value);
         }

         public void SetPmsmPhaseSequence(PrivoTia.LVEmsPmsm.PhaseSequenceEnum value)
         {
             this.pmsmController.SetPmsmPhaseSequence(value);
         }

         public void SetPmsmMPPTracker(PrivoTia.LVEmsPmsm.MPPTrackerEnum value)
         {
             this.pmsmController.SetPmsmMPPTracker(value);
         }

         public void SetPmsmTipSpeed(float value)
         {
             this.pmsmController.SetPmsmTipSpeed(value);
         }

         public void SetPmsmTurbineDiameter(float value)
         {
             this.pmsmController.SetPmsmTurbineDiameter(value);
         }

         public void SetPmsmTotalGearRatio(float value)
         {
             this.pmsmController.SetPmsmTotalGearRatio(value);
         }

         public void SetPmsmCommandInput(PrivoTia.LVEmsPmsm.CommandInputEnum value)
         {
             this.pmsmController.SetPmsmCommandInput(value);
         }

         public void SetPmsmSpeedCommand(int value)
         {
             this.pmsmController.SetPmsmSpeedCommand(value);
         }

         public void SetPmsmSpeedKp(float value)
         {
             this.pmsmController.SetPmsmSpeedKp(value);
         }

         public void SetPmsmSpeedKi(float value)
         {
             this.pmsmController.SetPmsmSpeedKi(value);
         }

         public void SetPmsmIq(float value)
         {
             this.pmsmController.SetPmsmIq(value);
         }

         public void SetPmsmId(float value)
         {
             this.pmsmController.SetPmsmId(value);
         }

         public void SetPmsmFluxKp(float value)
         {
             this.pmsmController.SetPmsmFluxKp(value);
         }

         public void SetPmsmFluxKi(float value)
         {
             this.pmsmController.SetPmsmFluxKi(value);
         }

         public void SetPmsmTorqueKp(float value)
         {
             this.pmsmController.SetPmsmTorqueKp(value);
         }

         public void SetPmsmTorqueKi(float value)
         {
             this.pmsmController.SetPmsmTorqueKi(value);
         }

         /// <summary>
         /// Only forwards to pmsmController; any use of the values set above happens there, not in
         /// this class.
         /// </summary>
         public void RefreshPmsm()
         {
             this.pmsmController.RefreshPmsm();
         }

         /// <summary>
         /// The generator-control setters forward each value unchanged to generatorController, with
         /// no validation or conversion at this level.
         /// </summary>
         public void SetGeneratorCtrlType(PrivoTia.LVEmsGeneratorCtrl.FunctionType generatorCtrlType)
         {
             this.generatorController.SetGeneratorCtrlType(generatorCtrlType);
         }

         public void SetGeneratorCtrlPower(bool power)
         {
             this.generatorController.SetGeneratorCtrlPower(power);
         }

         public void SetGeneratorCtrlNominalVoltage(float nominalVoltage)
         {
             this.generatorController.SetGeneratorCtrlNominalVoltage(nominalVoltage);
         }

         public void SetGeneratorCtrlLiveBusVoltageThreshold(float liveBusVoltageThreshold)
         {
             this.generatorController.SetGeneratorCtrlLiveBusVoltageThreshold(liveBusVoltageThreshold);
         }

         public void SetGeneratorCtrlVoltageDifference(float voltageDifference)
         {
             this.generatorController.SetGeneratorCtrlVoltageDifference(voltageDifference);
         }

         public void SetGeneratorCtrlFrequencyDifference(float frequencyDifference)
         {
             this.generatorController.SetGeneratorCtrlFrequencyDifference(frequencyDifference);
         }

         public void SetGeneratorCtrlPhaseDifference(float phaseDifference)
         {
             this.generatorController.SetGeneratorCtrlPhaseDifference(phaseDifference);
         }

         public void SetGeneratorCtrlCBOperateTime(float cbOperateTime)
         {
             this.generatorController.SetGeneratorCtrlCBOperateTime(cbOperateTime);
         }

         public void SetGeneratorCtrlRelayOutput(PrivoTia.LVEmsGeneratorCtrl.RelayOutputEnum relayOutput)
         {
             this.generatorController.SetGeneratorCtrlRelayOutput(relayOutput);
         }

         public void SetGeneratorCtrlDeadBusVoltageThreshold(float deadBusVoltageThreshold)
         {
             this.generatorController.SetGeneratorCtrlDeadBusVoltageThreshold(deadBusVoltageThreshold);
         }

         public void SetGeneratorCtrlDeadTime(float deadTime)
         {
             this.generatorController.SetGeneratorCtrlDeadTime(deadTime);
         }

         public void SetGeneratorCtrlGeneratorVoltageCommand(float generatorVoltageCommand)
         {
             this.generatorController.SetGeneratorCtrlGeneratorVoltageCommand(generatorVoltageCommand);
         }

         public void SetGeneratorCtrlVoltageDroop(float voltageDroop)
         {
             this.generatorController.SetGeneratorCtrlVoltageDroop(voltageDroop);
         }

         public void SetGeneratorCtrlControlMode(PrivoTia.LVEmsGeneratorCtrl.ControlModeEnum controlMode)
         {
             this.generatorController.SetGeneratorCtrlControlMode(controlMode);
         }

         public void SetGeneratorCtrlFiringAngle(float firingAngle)
         {
             this.generatorController.SetGeneratorCtrlFiringAngle(firingAngle);
         }

         public void SetGeneratorCtrlMinFiringAngleLimit(float minFiringAngleLimit)
         {
             this.generatorController.SetGeneratorCtrlMinFiringAngleLimit(minFiringAngleLimit);
         }

         public void SetGeneratorCtrlMaxFiringAngleLimit(float maxFiringAngleLimit)
         {
             this.generatorController.SetGeneratorCtrlMaxFiringAngleLimit(maxFiringAngleLimit);
         }

         public void SetGeneratorCtrlVoltageKp(float voltageKp)
         {
             this.generatorController.SetGeneratorCtrlVoltageKp(voltageKp);
         }

         public void SetGeneratorCtrlVoltageKi(float voltageKi)
         {
             this.generatorController.SetGeneratorCtrlVoltageKi(voltageKi);
         }

         public void SetGeneratorCtrlSpeedCommand(float speedCommand)
         {
             this.generatorController.SetGeneratorCtrlSpeedCommand(speedCommand);
         }

         public void SetGeneratorCtrlSpeedDroop(float speedDroop)
         {
             this.generatorController.SetGeneratorCtrlSpeedDroop(speedDroop);
         }

         public void SetGeneratorCtrlAcceleration(float acceleration)
         {
             this.generatorController.SetGeneratorCtrlAcceleration(acceleration);
         }

         public void SetGeneratorCtrlKp(float kp)
         {
             this.generatorController.SetGeneratorCtrlKp(kp);
         }

         public void SetGeneratorCtrlKd(float kd)
         {
             this.generatorController.SetGeneratorCtrlKd(kd);
         }

         /// <summary>
         /// The poolAdding policy is passed through so the generator controller decides how its
         /// refresh is queued; this facade adds no policy of its own.
         /// </summary>
         public void RefreshGeneratorCtrl(PrivoTia.LVEmsGlobal.PoolAdding poolAdding)
         {
             this.generatorController.RefreshGeneratorCtrl(poolAdding);
         }

         public void SetSynchroscopeType(PrivoTia.LVEmsSynchroscope.FunctionType synchroscopeType)
         {
             this.synchroscopeController.SetSynchroscopeType(synchroscopeType);
         }

         /// <summary>
         /// tempIdx is never changed, so the result is always the ErrorType whose numeric value is
         /// 0. The outcome of the forwarded power call has no effect on what is returned.
         /// </summary>
         public PrivoTia.LVEmsGlobal.ErrorType SetSynchroscopePower(bool power)
         {
             int tempIdx = 0;

             this.synchroscopeController.SetSynchroscopePower(power);

             return (PrivoTia.LVEmsGlobal.ErrorType)tempIdx;
         }

         public void RefreshSynchroscope()
         {
             this.synchroscopeController.RefreshSynchroscope();
         }

         /// <summary>
         /// The DFIG setters forward each value unchanged to dfigController, following the same
         /// pattern as the PMSM and generator groups.
         /// </summary>
         public void SetDfigType(PrivoTia.LVEmsDfig.FunctionType dfigType)
         {
             this.dfigController.SetDfigType(dfigType);
         }

         public void SetDfigNominalVoltage(float nominalVoltage)
         {
             this.dfigController.SetDfigNominalVoltage(nominalVoltage);
         }

         public void SetDfigPower(bool power)
         {
             this.dfigController.SetDfigPower(power);
         }

         public void SetDfigLiveBusVoltageThreshold(float liveBusVoltageThreshold)
         {
             this.dfigController.SetDfigLiveBusVoltageThreshold(liveBusVoltageThreshold);
         }

         public void SetDfigVoltageDifference(float voltageDifference)
         {
             this.dfigController.SetDfigVoltageDifference(voltageDifference);
         }

         public void SetDfigFrequencyDifference(float frequencyDifference)
         {
             this.dfigController.SetDfigFrequencyDifference(frequencyDifference);
         }

         public void SetDfigPhaseDifference(float phaseDifference)
         {
             this.dfigController.SetDfigPhaseDifference(phaseDifference);
         }

         public void SetDfigCBOperateTime(float cbOperateTime)
         {
             this.dfigController.SetDfigCBOperateTime(cbOperateTime);
         }

         public void SetDfigRelayOutput(PrivoTia.LVEmsDfig.RelayOutputEnum relayOutput)
         {
             this.dfigController.SetDfigRelayOutput(relayOutput);
         }

         public void SetDfigDeadBusVoltageThreshold(float deadBusVoltageThreshold)
         {
             this.dfigController.SetDfigDeadBusVoltageThreshold(deadBusVoltageThreshold);
         }

         public void SetDfigDeadTime(float deadTime)
         {
             this.dfigController.SetDfigDeadTime(deadTime);
         }

         public void SetDfigTipSpeed(float value)
         {
             this.dfigController.SetDfigTipSpeed(value);
         }

         public void SetDfigTurbineDiameter(float value)
         {
             this.dfigController.SetDfigTurbineDiameter(value);
         }

         public void SetDfigTotalGearRatio(float value)
         {
             this.dfigController.SetDfigTotalGearRatio(value);
         }

         public void SetDfigSpeedControl(PrivoTia.LVEmsDfig.SpeedControlEnum value)
         {
             this.dfigController.SetDfigSpeedControl(value);
         }

         /// <summary>
         /// The speed command is an int here, while the other DFIG tuning values are floats, which
         /// matches the pmsm speed command's signature.
         /// </summary>
         public void SetDfigSpeedCommand(int value)
         {
             this.dfigController.SetDfigSpeedCommand(value);
         }

         public void SetDfigSpeedKp(float value)
         {
             this.dfigController.SetDfigSpeedKp(value);
         }

         public void SetDfigSpeedKi(float value)
         {
             this.dfigController.SetDfigSpeedKi(value);
         }

         public void SetDfigIq(float value)
         {
             this.dfigController.SetDfigIq(value);
         }

         public void SetDfigFluxKp(float value)
         {
             this.dfigController.SetDfigFluxKp(value);
         }

         public void SetDfigFluxKi(float value)
         {
             this.dfigController.SetDfigFluxKi(value);
         }

         public void SetDfigTorqueKp(float value)
         {
             this.dfigController.SetDfigTorqueKp(value);
         }

         public void SetDfigTorqueKi(float value)
         {
             this.dfigController.SetDfigTorqueKi(value);
         }

         public void SetDfigReactiveKp(float value)
         {
             this.dfigController.SetDfigReactiveKp(value);
         }

         public void SetDfigReactiveKi(float value)
         {
             this.dfigController.SetDfigReactiveKi(value);
         }

         /// <summary>
         /// Forwards the refresh; the facade keeps no copy of the DFIG settings.
         /// </summary>
         public void RefreshDfig()
         {
             this.dfigController.RefreshDfig();
         }
        
        
        #region IController
        public void Connect()
		{

		}
		
		/// <summary>
		/// Stops all three receivers in the order 9063, 8960, 8540. Only the 9063 receiver takes an
		/// argument, and here it is given true, unlike StopThread9063, which passes false.
		/// </summary>
		public void Disconnect()
		{
            dataReceiver.Stop(true);
            data8960Receiver.Stop();
            data8540Receiver.Stop();
        }
		
		/// <summary>
		/// Returns false in every case and does not query any receiver.
		/// </summary>
		public bool IsConnected()
		{
			return false;
		}

		/// <summary>
		/// Sends a CloseLVDAM command to the 9063 and 8960 modules. Each command carries a one-byte
		/// buffer holding 0 but declares length 0. Both are queued with PoolAdding.Always.
		/// </summary>
		public bool CloseLVDAM()
		{

			LVEmsCommand command9063 = new LVEmsCommand();
			command9063.name = LVEmsGlobal.Commands.CloseLVDAM;
			command9063.command = new byte[1];
			command9063.command[0] = 0;
			command9063.length = 0;
            command9063.module = LVEmsGlobal.Module.Module9063;
			// The 9063 result is kept so it can be combined with the 8960 result below; Ended is
			// raised on the 9063 receiver right after its close command is queued.
			bool tempBool = dataReceiver.AddCommand9063(command9063, LVEmsGlobal.PoolAdding.Always);
            dataReceiver.Ended = true;

			LVEmsCommand command8960 = new LVEmsCommand();
			command8960.name = LVEmsGlobal.Commands.CloseLVDAM;
			command8960.command = new byte[1];
			command8960.command[0] = 0;
			command8960.length = 0;
            command8960.module = LVEmsGlobal.Module.Module8960;
            // The 8960 close command is queued even when the 9063 close was refused; the result
            // is false if either was refused.
            bool tempBool2 = data8960Receiver.AddCommand8960(command8960, LVEmsGlobal.PoolAdding.Always) && tempBool;

            dataReceiver.Ended = true;
			return tempBool2;
		}

		/// <summary>
		/// The 8960 and 8540 start/close calls return whatever their dedicated controllers report;
		/// this facade does not touch the receivers for them.
		/// </summary>
		public bool Start8960()
		{
			return _8960Controller.Start8960();
		}

		public bool Close8960()
		{
			return _8960Controller.Close8960();
		}

		public bool Start8540()
	{
			return this._8540Controller.Start8540();
	}

		public bool Close8540()
		{
			return this._8540Controller.Close8540();
		}
		#endregion

		#region 9063 switch controller
		/// <summary>
		/// The Open/Close pairs in this region each return the sub-controller's own success flag
		/// and keep no state in the facade.
		/// </summary>
		public bool OpenChoppers()
		{
			return chopperController.OpenChoppers();
		}

		public bool CloseChoppers()
		{
			return chopperController.CloseChoppers();
		}

        public bool OpenPmsm()
        {
            return pmsmController.OpenPmsm();
        }

        public bool ClosePmsm()
        {
            return pmsmController.ClosePmsm();
        }

		/// <summary>
		/// Opening or closing the digital output only sets a flag on outputController; no command
		/// is queued from here. IsDigitalOutputValid further down is the helper that judges whether
		/// the output may be used.
		/// </summary>
		public void OpenDigitalOutput()
		{
			outputController.DigitalOutputOpened = true;
		}

		public void CloseDigitalOutput()
		{
			outputController.DigitalOutputOpened = false;
		}

		public bool GetDigitalOutputOpening()
		{
			return outputController.DigitalOutputOpened;
		}

		public bool OpenHomeEnergy()
		{
			return homeEnergyController.OpenHomeEnergy();
		}

		public bool CloseHomeEnergy()
		{
			return homeEnergyController.CloseHomeEnergy();
		}
		
		public bool OpenThyristors()
		{
			return thyristorController.OpenThyristors();
		}

		public bool CloseThyristors()
		{
			return thyristorController.CloseThyristors();
		}

		public bool OpenSvc()
		{
			return svcController.OpenSvc();
		}

		public bool CloseSvc()
		{
			return svcController.CloseSvc();
		}

		public bool OpenPwmRectifier()
		{
			return pwmRectifierController.OpenPwmRectifier();
		}

		public bool ClosePwmRectifier()
		{
			return pwmRectifierController.ClosePwmRectifier();
		}

		public bool OpenStatCom()
		{
			return statComController.OpenStatCom();
		}

		public bool CloseStatCom()
		{
			return statComController.CloseStatCom();
		}

		public bool OpenGeneratorCtrl()
		{
			return generatorController.OpenGeneratorCtrl();
		}
		public bool CloseGeneratorCtrl()
		{
			return generatorController.CloseGeneratorCtrl();
		}

		public bool OpenSynchroscope()
		{
			return synchroscopeController.OpenSynchroscope();
		}
		public bool CloseSynchroscope()
		{
			return synchroscopeController.CloseSynchroscope();
		}

		public bool OpenDfig()
		{
			return dfigController.OpenDfig();
		}
		public bool CloseDfig()
		{
			return dfigController.CloseDfig();
		}
		#endregion
        #region versions

		/// <summary>
		/// Only models 9063 and 8960 are handled. For any other model, version is left exactly as
		/// the caller passed it, so callers should preset it to a value they can recognise.
		/// </summary>
		public void GetFirmwareVersion(int model, ref int version)
		{
			if (model == 9063)
			{
				dataReceiver.GetFirmwareVersion(model, ref version);
			}
			if (model == 8960)
			{
                data8960Receiver.GetFirmwareVersion(model, ref version);
			}
		}
		#endregion

		#region serial
        /// <summary>
        /// The serial number is read from the 9063 receiver; GetModule8960SerialNumber is the 8960
        /// counterpart. No serial accessor for the 8540 appears here.
        /// </summary>
        public string GetModuleSerialNumber()
        {
            string serialNumber = dataReceiver.GetModuleSerialNumber();
            return serialNumber;
        }

        public string GetModule8960SerialNumber()
        {
            return data8960Receiver.GetModuleSerialNumber();
        }

        #endregion

		#region buffer
		/// <summary>
		/// The same buffer instance is registered with all three receivers, so one buffer can
		/// gather data from every module.
		/// </summary>
		public void AddBuffer(LVAcqDataBuffer acqBuffer)
		{
            dataReceiver.AddBuffer(acqBuffer);
            data8960Receiver.AddBuffer(acqBuffer);
            data8540Receiver.AddBuffer(acqBuffer);
		}

        #endregion

        #region modules' managment

        /// <summary>
        /// The mode is pushed to each receiver first and then stored locally. GetConnectionMode
        /// returns this local copy, not a value read back from the receivers.
        /// </summary>
        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            dataReceiver.SetConnectionMode(mode);
            data8960Receiver.SetConnectionMode(mode);
            data8540Receiver.SetConnectionMode(mode);
            this.connectionMode = mode;
        }

        public void DeleteModule9063()
        {
            dataReceiver.DeleteModule9063();
        }

        public void DeleteModule8960()
		{
            data8960Receiver.DeleteModule8960();
		}

        /// <summary>
        /// The 9063 and 8960 must initialise in that order. If either fails, the method returns
        /// false at once, later modules are not initialised, and connectionMode keeps its previous
        /// value. The 8540 result is ignored.
        /// </summary>
        public bool InitModules()
        {
            //Check 9063
            if (!dataReceiver.InitModule9063())
            {
                return false;
            }
            
            ModuleConnectionMode mode9063 = dataReceiver.GetConnectionMode();


            //Check 8960
            if (!data8960Receiver.InitModule8960())
            {
                return false;
            }
            ModuleConnectionMode mode8960 = data8960Receiver.GetConnectionMode();


            //Check 8540
            this.data8540Receiver.InitModule8540();
            ModuleConnectionMode mode8540 = data8540Receiver.GetConnectionMode();
            
            
            //Establish connection mode
            if (mode9063 == ModuleConnectionMode.StandAlone || mode8960 == ModuleConnectionMode.StandAlone || mode8540 == ModuleConnectionMode.StandAlone)
            {
                this.connectionMode = ModuleConnectionMode.StandAlone;
            }
            else
            {
                this.connectionMode = ModuleConnectionMode.Connect;
            }

            // An index of -1 on all three receivers overrides the result above. Even if every
            // receiver reported Connect, the mode is forced to StandAlone.
            if (dataReceiver.Module9063Index == -1 && data8960Receiver.Module8960Index == -1 && data8540Receiver.Module8540Index == -1)
            {
                this.connectionMode = ModuleConnectionMode.StandAlone;
            }

            return true;
        }
        
        /// <summary>
        /// The index setters write straight into the receivers; they do not re-run InitModules or
        /// change connectionMode.
        /// </summary>
        public void SetModule9063Index(int index)
        {
            dataReceiver.Module9063Index = index;
        }

		public void SetModule8960Index(int index)
		{
            data8960Receiver.Module8960Index = index;
		}

        public void SetModule8540Index(int index)
        {
            data8540Receiver.Module8540Index = index;
        }

        public ModuleConnectionMode GetConnectionMode()
		{
            return connectionMode;
		}

        /// <summary>
        /// Builds a temporary AcqWrapped for the given module and index, reads its validity, and
        /// disposes it before returning. No receiver state is used or changed.
        /// </summary>
        public bool IsModuleValid(int module, int index)
        {
            RaltaLia.LorvaNo.AcqWrapped controller = new RaltaLia.LorvaNo.AcqWrapped(module, index, 1000);
            bool valid = controller.GetModuleValid();
            controller.Dispose();
            return valid;
        }

        #endregion

        #region input range management

        /// <summary>
        /// The range is stored in the 9063 receiver first, and only then is outputController told
        /// to update. If the order were reversed, the output controller could read the old range.
        /// </summary>
        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE range)
        {
            dataReceiver.SetInputRangeE(index, range);
            outputController.UpdateRange();
        }

        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            return dataReceiver.GetInputRangeE(index);
        }

        /// <summary>
        /// Reads the receiver's range setting through a separate receiver call from GetInputRangeE;
        /// the two may differ, and the facade does not reconcile them.
        /// </summary>
        public LVEmsGlobal.InputRangeE GetInputRangeSettingE(int index)
        {
            return this.dataReceiver.GetInputRangeSettingE(index);
        }

        /// <summary>
        /// Same order as for voltage ranges: receiver first, then outputController.UpdateRange.
        /// </summary>
        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI range)
        {
            dataReceiver.SetInputRangeI(index, range);
            outputController.UpdateRange();
        }

        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            return dataReceiver.GetInputRangeI(index);
        }

        public LVEmsGlobal.InputRangeI GetInputRangeSettingI(int index)
        {
            return this.dataReceiver.GetInputRangeSettingI(index);
        }

        /// <summary>
        /// Only instrument 0, metering, has a sample frequency here. Any other ID, including 8,
        /// returns 0, which callers cannot tell apart from a real zero frequency.
        /// </summary>
        public float GetSampleFrequency(int instrumentID)
        {
            switch (instrumentID)
            {
                case 0:
                    return meteringController.SampleFreq;


                default:
                    return 0;
            }
        }

        /// <summary>
        /// The samplingFrequency argument is stored as a base frequency. Instrument 0 goes to
        /// metering and 8 to series compensation; any other ID is ignored without error.
        /// </summary>
        public void SetBaseFrequency(int instrumentID, float samplingFrequency)
        {
            switch (instrumentID)
            {
                case 0:
                    meteringController.BaseFreq = samplingFrequency;
                    break;


                case 8:
                    seriesCompensationController.BaseFreq = samplingFrequency;
                    break;
            }
        }
        #endregion

        #region running management
        public bool Clipping(int input)
        {
            return dataReceiver.Clipping(input);
        }

        /// <summary>
        /// The start and stop calls for each module's thread are independent, so a caller can run
        /// any subset of the three receivers.
        /// </summary>
        public void StartThread9063()
        {
            dataReceiver.Start();
        }
        
        public void StartThread8960()
        {
            data8960Receiver.Start();
        }
        
        public void StartThread8540()
        {
            data8540Receiver.Start();
        }
        
        /// <summary>
        /// Passes false to the 9063 receiver's Stop, whereas Disconnect and Dispose pass true.
        /// </summary>
        public void StopThread9063()
        {
            dataReceiver.Stop(false);
        }
        
        public void StopThread8960()
        {
            data8960Receiver.Stop();
        }
        
        public void StopThread8540()
        {
            data8540Receiver.Stop();
        }

        /// <summary>
        /// Every receiver is stopped before any is disposed, so no receiver is disposed while the
        /// others may still be running. Dispose does not touch the sub-controllers.
        /// </summary>
        public void Dispose()
        {
            // Stop receivers
            dataReceiver.Stop(true);
            data8960Receiver.Stop();
            data8540Receiver.Stop();

            // Dipose receivers
            dataReceiver.Dispose();
            data8960Receiver.Dispose();
            data8540Receiver.Dispose();
        }
        #endregion

        public void RemoveBuffer(LVAcqDataBuffer buffer)
        {
            //dummy
        }

        #region RegionName
        /// <summary>
        /// The 8960 charge/discharge queries are answered by _8960Controller, not by
        /// data8960Receiver.
        /// </summary>
        public LVEms8960.DischargeStep Get8960DischargerStep()
        {
            return _8960Controller.Get8960DischargerStep();
        }
        public LVEms8960.ChargeStep Get8960ChargerStep()
        {
            return _8960Controller.Get8960ChargerStep();
        }
        public double Get8960DischargerDuration()
        {
            return _8960Controller.Get8960DischargerDuration();
        }
        public LVEms8960.StopParameter Get8960StopParameter()
        {
            return _8960Controller.Get8960StopParameter();
        }
        #endregion

        /// <summary>
        /// Error types are stored per module in the receivers; setting one module's error does not
        /// affect the other.
        /// </summary>
        public LVEmsGlobal.ErrorType GetErrorType9063()
        {
            return dataReceiver.GetErrorType9063();
        }

        public LVEmsGlobal.ErrorType GetErrorType8960()
        {
            return data8960Receiver.GetErrorType8960();
        }

        public void SetErrorType9063(LVEmsGlobal.ErrorType errorType)
        {
            dataReceiver.SetErrorType9063(errorType);
        }

        public void SetErrorType8960(LVEmsGlobal.ErrorType errorType)
        {
            data8960Receiver.SetErrorType8960(errorType);
        }

        /// <summary>
        /// Works as a stack: it returns the most recently added error and removes it, or NO_ERROR
        /// when the list is empty. For example, after adding A then B, calls return B, then A, then
        /// NO_ERROR.
        /// </summary>
        public LVEmsGlobal.OpeningErrorEnum GetOpeningError()
        {
            LVEmsGlobal.OpeningErrorEnum tempError = LVEmsGlobal.OpeningErrorEnum.NO_ERROR;
            if (openingError.Count > 0)
            {
                tempError = ((LVEmsGlobal.OpeningErrorEnum)openingError[openingError.Count - 1]);
                openingError.RemoveAt(openingError.Count - 1);
            }
            return tempError;
        }

        /// <summary>
        /// Appends without checking for duplicates, so the same error added twice is returned twice
        /// by GetOpeningError.
        /// </summary>
        public void AddOpeningError(LVEmsGlobal.OpeningErrorEnum error)
        {
            openingError.Add(error);
        }

        public int Get8960NbDeconnection()
        {
            return data8960Receiver.Get8960NbDeconnection();
        }

        public int Get9063NbDeconnection()
        {
            return dataReceiver.Get9063NbDeconnection();
        }

        public void SetLVDACMode(LVApp.ExecutingMode mode)
        {
            _8960Controller.SetLVDACMode(mode);
        }

        /// <summary>
        /// Starts from true and applies the rules in a fixed order. Each rule that matches
        /// overwrites retVal, so the last matching rule decides. For example, an
        /// InsulatedDCToDCConverter chopper with power off gives true, but a DirectOnLineStarter
        /// thyristor then sets false.
        /// </summary>
        public bool IsDigitalOutputValid()
        {
            
            bool retVal = true;
            if (this.chopperController.GetChopperType() == PrivoTia.LVEmsChopper.FunctionType.InsulatedDCToDCConverter)
            {
                retVal = !this.chopperController.GetChopperPower();
            }

            // The single-phase burst-fire rule applies only when both the thyristor type and its
            // single-phase mode match; the output is then allowed only while thyristor power is
            // off.
            if ((this.thyristorController.GetThyristorType() == PrivoTia.LVEmsThyristor.FunctionType.SinglePhaseACPower) && (this.thyristorController.GetThyristorModeSinglePhase() == PrivoTia.LVEmsThyristor.CtrlModeSinglePhase.BurstFireAsync))
			{
				retVal = !thyristorController.GetThyristorPower();
			}

			// A DirectOnLineStarter thyristor forbids the output outright, unless a later
			// home-energy or PWM-rectifier rule matches and overwrites the result.
			if (this.thyristorController.GetThyristorType() == PrivoTia.LVEmsThyristor.FunctionType.DirectOnLineStarter)
			{
				retVal = false;
			}

			if (this.homeEnergyController.GetHomeEnergyType() == PrivoTia.LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF)
			{
				retVal = !this.homeEnergyController.GetHomeEnergyPower();
			}

			// Checked last, so when the PWM rectifier is PWMWithBuckBoost, its power state alone
			// decides the result.
			if (this.pwmRectifierController.GetPwmRectifierType() == PrivoTia.LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
			{
				retVal = !this.pwmRectifierController.GetPwmRectifierPower();
			}

            return retVal;
        }

		/// <summary>
		/// Checks whether a metering input that the current chopper function also uses is enabled
		/// in metering. It returns the matching error, or NO_ERROR. The code maps AI1 to input 8,
		/// AI2 to 9, E4 to 6 and I4 to 7.
		/// </summary>
		private LVEmsGlobal.ErrorType ValidateMeteringInputForChopper()
		{

			LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NO_ERROR;
			// The freshly allocated array is replaced by the one GetInputEnabled returns. The
			// checks below therefore need that array to hold at least 10 entries.
			bool[] inputArray = new bool[16];
			inputArray = this.meteringController.GetInputEnabled();

			switch (this.chopperController.GetChopperType())
			{
				case PrivoTia.LVEmsChopper.FunctionType.BuckChopperHigh:
				case PrivoTia.LVEmsChopper.FunctionType.BuckChopperLow:
				case PrivoTia.LVEmsChopper.FunctionType.BuckBoostChopper:
				case PrivoTia.LVEmsChopper.FunctionType.BoostChopper:
				case PrivoTia.LVEmsChopper.FunctionType.FourQuadChopper:
				case PrivoTia.LVEmsChopper.FunctionType.DCMotorDriveWithoutCC:
				case PrivoTia.LVEmsChopper.FunctionType.DCMotorDrive:
					// For these chopper functions, a reference input of AI1 or AI1Full conflicts
					// with metering input 8.
					if ((this.chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1) || (this.chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1Full))
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI1;
						}
					}
					break;

				// The reference-input check runs first and the feedback check second, so a
				// feedback conflict overwrites a reference conflict. For example, with reference
				// AI1, feedback E4 and inputs 8 and 6 enabled, the result is CHOPPER_FEEDBACK_E4.
				case PrivoTia.LVEmsChopper.FunctionType.FeedbackBuckChopper:
				case PrivoTia.LVEmsChopper.FunctionType.FeedbackBoostChopper:
					if ((this.chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1) || (this.chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1Full))
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_REFINPUT_AI1;
						}
					}

					switch (this.chopperController.GetChopperFeedback())
					{
						case PrivoTia.LVEmsChopper.FeedbackEnum.E4:
							if (inputArray[6])
							{
								errorType = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4;
							}
							break;
						case PrivoTia.LVEmsChopper.FeedbackEnum.I4:
							if (inputArray[7])
							{
								errorType = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_I4;
							}
							break;
						case PrivoTia.LVEmsChopper.FeedbackEnum.AI2:
							if (inputArray[9])
							{
								errorType = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_AI2;
							}
							break;
						// Combined feedback conflicts if either input 6 or input 7 is enabled.
						case PrivoTia.LVEmsChopper.FeedbackEnum.E4I4:
							if ((inputArray[6]) || (inputArray[7]))
							{
								errorType = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4I4;
							}
							break;
					}
					break;

				// For the 180-degree inverters, only AI1 frequency control is checked.
				case PrivoTia.LVEmsChopper.FunctionType.SinglePhase180:
				case PrivoTia.LVEmsChopper.FunctionType.ThreePhase180:
					if (this.chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI1;
						}
					}
					break;

				// For PWM inverters, both frequency control on AI1 and voltage control on AI2 are
				// checked. When both conflict, CHOPPER_AI2 is returned because it is assigned
				// last.
				case PrivoTia.LVEmsChopper.FunctionType.SinglePhasePWM:
				case PrivoTia.LVEmsChopper.FunctionType.ThreePhasePWM:
					if (this.chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI1;
						}
					}
					if (this.chopperController.GetChopperVoltageControl() == PrivoTia.LVEmsChopper.VoltageControlEnum.AI2)
					{
						if (inputArray[9])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI2;
						}
					}
					break;

				case PrivoTia.LVEmsChopper.FunctionType.ThreePhaseVf:
					if (this.chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI1;
						}
					}
					break;

				// Input 6 is checked for this converter whatever its settings. Unlike the chopper
				// cases above, only plain AI1, not AI1Full, is treated as a reference conflict,
				// and an AI1 conflict overwrites CHOPPER_E4.
				case PrivoTia.LVEmsChopper.FunctionType.InsulatedDCToDCConverter:
					if (inputArray[6])
					{
						errorType = LVEmsGlobal.ErrorType.CHOPPER_E4;
					}
					if (this.chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1)
					{
						if (inputArray[8])
						{
							errorType = LVEmsGlobal.ErrorType.CHOPPER_AI1;
						}
					}
					break;

			}
			// Chopper functions not listed in the switch always produce NO_ERROR.
			return errorType;
		}
	}
}
