/*
 * Turns settings for the 8540 module into LVEmsCommand entries and queues them on an
 * LV8540Receiver, whose worker thread sends them in order; only Ask8540data asks for a reply. The
 * function last stored decides which start and stop commands Set8540StartStop queues, so
 * Set8540Function should come before starting, although the CW speed function is preset.
 * Refresh8540 and Init8540 register this controller with the receiver, which calls ConvertData on
 * each 4-byte reply to decode it into two floats.
 */
using System.Reflection;
using RaltaLia.GarmeTec.PrivoTia;

using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.Acq
{
    class LV8540Controller : LVEmsInstrumentController
    {
        #region Variables

        /// <summary>
        /// Preset to CW speed, so a Start before any Set8540Function queues a forward speed start.
        /// </summary>
        LVEms8540.Function function = LVEms8540.Function.CSPrimeMoverCW;
        LVEms8540.Power powerBtnState;
        /// <summary>
        /// Torque and speed hold the last setpoints; each setter stores its value here and then
        /// encodes this field into the payload.
        /// </summary>
        float torque;
        float speed;

        /// <summary>
        /// Every command goes to this receiver's queue, and this receiver is also the one that
        /// calls back into ConvertData.
        /// </summary>
        LV8540Receiver data8540Receiver;

        #endregion

        #region Public methods

        /// <summary>
        /// dr goes into the inherited dataReceiver field, but 8540 commands go only to dr2.
        /// </summary>
        public LV8540Controller(LVAcqEmsDaiDataReceiver dr, LV8540Receiver dr2)
        {
            instrument = LVEmsGlobal.Instrument._8540Ctrl;
            this.dataReceiver = dr;
            data8540Receiver = dr2;
        }

        /// <summary>
        /// Empty payload and length 0, so the worker sends it without waiting for a reply; with
        /// Always the receiver returns true.
        /// </summary>
        public bool Start8540()
        {
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.Initialize8540;
            cmd.command = new byte[0];
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module8540;
            return data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        public bool Close8540()
        {
            return true;
        }

        public void Set8540Function(LVEms8540.Function value)
        {
            function = value;
            // Only Torque2Quad selects torque mode. Every other function, CW or CCW, selects
            // speed mode.
            if (function == LVEms8540.Function.Torque2Quad)
            {
                LVEmsCommand cmd = new LVEmsCommand();
                cmd.name = LVEmsGlobal.Commands.SetTorqueMode8540;
                cmd.command = new byte[0];
                cmd.length = 0;
                cmd.module = LVEmsGlobal.Module.Module8540;
                data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
            }
            else
            {
                LVEmsCommand cmd = new LVEmsCommand();
                cmd.name = LVEmsGlobal.Commands.SetSpeedMode8540;
                cmd.command = new byte[0];
                cmd.length = 0;
                cmd.module = LVEmsGlobal.Module.Module8540;
                data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
            }
        }

        /// <summary>
        /// Start picks a command from the stored function: torque start for Torque2Quad, forward
        /// speed for CW, reverse speed for CCW; a function outside those three queues nothing. Any
        /// value other than Start queues the torque stop or the speed stop, chosen the same way.
        /// </summary>
        public void Set8540StartStop(LVEms8540.Power value)
        {
            powerBtnState = value;
            if (powerBtnState == LVEms8540.Power.Start)
            {
                if (function == LVEms8540.Function.Torque2Quad)
                {
                    LVEmsCommand cmd = new LVEmsCommand();
                    cmd.name = LVEmsGlobal.Commands.StartTorque8540;
                    cmd.command = new byte[0];
                    cmd.length = 0;
                    cmd.module = LVEmsGlobal.Module.Module8540;
                    data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
                }
                else if (function == LVEms8540.Function.CSPrimeMoverCW)
                {
                    LVEmsCommand cmd = new LVEmsCommand();
                    cmd.name = LVEmsGlobal.Commands.StartSpeedForward8540;
                    cmd.command = new byte[0];
                    cmd.length = 0;
                    cmd.module = LVEmsGlobal.Module.Module8540;
                    data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
                }
                else if (function == LVEms8540.Function.CSPrimeMoverCCW)
                {
                    LVEmsCommand cmd = new LVEmsCommand();
                    cmd.name = LVEmsGlobal.Commands.StartSpeedReverse8540;
                    cmd.command = new byte[0];
                    cmd.length = 0;
                    cmd.module = LVEmsGlobal.Module.Module8540;
                    data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
                }
            }
            else
            {
                if (function == LVEms8540.Function.Torque2Quad)
                {
                    LVEmsCommand cmd = new LVEmsCommand();
                    cmd.name = LVEmsGlobal.Commands.StopTorque8540;
                    // Stop commands carry a single zero byte, but length 0 still means the worker
                    // awaits no reply.
                    cmd.command = new byte[1];
                    cmd.command[0] = 0;
                    cmd.length = 0;
                    cmd.module = LVEmsGlobal.Module.Module8540;
                    data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
                }
                else
                {
                    LVEmsCommand cmd = new LVEmsCommand();
                    cmd.name = LVEmsGlobal.Commands.StopSpeed8540;
                    cmd.command = new byte[1];
                    cmd.command[0] = 0;
                    cmd.length = 0;
                    cmd.module = LVEmsGlobal.Module.Module8540;
                    data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
                }
            }

        }

        /// <summary>
        /// Packs the speed into the 2-byte payload through Utils.ConvertFloatInTwoBytes; each call
        /// appends a new command, so every change is sent in turn.
        /// </summary>
        public void Set8540Speed(float value)
        {
            speed = value;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.Set8540Speed;
            cmd.command = new byte[2];
            Utils.ConvertFloatInTwoBytes(speed, ref cmd.command[0], ref cmd.command[1]);
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module8540;
            data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Same packing as Set8540Speed, under the torque command name.
        /// </summary>
        public void Set8540Torque(float value)
        {
            torque = value;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.Set8540Torque;
            cmd.command = new byte[2];
            Utils.ConvertFloatInTwoBytes(torque, ref cmd.command[0], ref cmd.command[1]);
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module8540;
            data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Registration comes first because the receiver's reply handler calls ConvertData on the
        /// registered controller; then a data request is queued.
        /// </summary>
        public void Refresh8540()
        {
            data8540Receiver.Set8540Controller(this);
            Ask8540data();
        }

        /// <summary>
        /// Only registers this controller; no command is queued.
        /// </summary>
        public void Init8540()
        {
            data8540Receiver.Set8540Controller(this);
        }

        /// <summary>
        /// Decodes a 4-byte big-endian reply; data needs at least 4 bytes and realData at least 2.
        /// Example: bytes FF 38 04 D2 give 0xFF38 = 65336, which the short cast turns into -200,
        /// and 0x04D2 = 1234, divided by 100 into 12.34.
        /// </summary>
        public void ConvertData(byte[] data, float[] realData)
        {
            // First 16 bits (signed) is array index 0
            realData[0] = (short)(data[0] * 256 + data[1]);
            // Last 16 bits is array index 1
            realData[1] = (data[2] * 256 + data[3]) / 100f;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns false when an identical request is still waiting in the queue.
        /// </summary>
        private bool Ask8540data()
        {
            byte[] Command8540Data = new byte[0];
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.Ask8540Data;
            cmd.command = Command8540Data;
            // Length 4 makes the worker wait for a 4-byte reply. The empty payload matches other
            // queued Ask8540Data entries when IsEqual compares them.
            cmd.length = 4;
            cmd.module = LVEmsGlobal.Module.Module8540;

            // IfNotAdded stops repeated refreshes from piling up data requests.
            return data8540Receiver.AddCommand8540(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }
        #endregion
    }
}
