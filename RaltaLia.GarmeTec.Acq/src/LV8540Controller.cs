/*
 * Builds command records for the 8540 module and queues them on an LV8540Receiver, which sends
 * them from its own thread. Every command carries the MODULE_8540 tag, a payload array and a
 * length that tells the receiver how many reply bytes to wait for after sending. The selected
 * function is kept in a field so that start and stop send the command matching it, so
 * Set8540Function should be called before Set8540StartStop. Init8540 or Refresh8540 registers this
 * controller with the receiver, and that must happen before a data reply arrives, because the
 * receiver decodes replies through ConvertData.
 */
#region Using directives

using System;
using RaltaLia.GarmeTec.PrivoTia;

#endregion

namespace RaltaLia.GarmeTec.Acq
{
    public class LV8540Controller : LVEmsInstrumentController
    {        
        /// <summary>
        /// Last value passed to Set8540StartStop; only START is told apart, and any other value
        /// sends a stop command.
        /// </summary>
        private RaltaLia.GarmeTec.PrivoTia.LVEms8540.Power powerBtnState;
        /// <summary>
        /// Selected mode, BRAKE until Set8540Function changes it; Set8540StartStop reads it to
        /// choose which start or stop command to queue.
        /// </summary>
        private RaltaLia.GarmeTec.PrivoTia.LVEms8540.Function function = RaltaLia.GarmeTec.PrivoTia.LVEms8540.Function.BRAKE;
        private float torque = 0.0f;
        private float speed = 0.0f;
        LV8540Receiver data8540Receiver = null;

        /// <summary>
        /// dr becomes the base class data receiver, while dr2 is the queue that every 8540 command
        /// of this class goes to.
        /// </summary>
        public LV8540Controller(LVAcqEmsDaiDataReceiver dr, LV8540Receiver dr2)
        {
            instrument = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Instrument.INSTRUMENT_8540;
            dataReceiver = dr;
            data8540Receiver = dr2;
        }

        /// <summary>
        /// Queues a start command with no payload and length 0, so the receiver waits for no reply;
        /// with ADD the receiver appends it and returns true.
        /// </summary>
        public bool Start8540()
        {
            LVEmsCommand c = new LVEmsCommand();
            c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_START;
            c.command = new byte[0];
            c.length = 0;
            c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
            bool b = data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
            return b;
        }

        /// <summary>
        /// Returns true without queuing anything.
        /// </summary>
        public bool Close8540()
        {
            return true;
        }

        /// <summary>
        /// Stores the mode, then queues SELECT_SPEED for SPEED and SELECT_TORQUE for any other
        /// value, BRAKE included.
        /// </summary>
        public void Set8540Function(LVEms8540.Function value)
        {
            function = value;

            LVEmsCommand c;
            if (function == LVEms8540.Function.SPEED)
            {
                c = new LVEmsCommand();
                c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_SELECT_SPEED;
                c.command = new byte[0];
                c.length = 0;
                c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
            }
            else
            {
                c = new LVEmsCommand();
                c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_SELECT_TORQUE;
                c.command = new byte[0];
                c.length = 0;
                c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
            }
        }

        public void Set8540StartStop(LVEms8540.Power value)
        {
            powerBtnState = value;
            LVEmsCommand c;
            // Starting has a distinct command for each of SPEED, BRAKE and TORQUE, and queues
            // nothing for any other function value.
            if (powerBtnState == LVEms8540.Power.START)
            {
                if (function == LVEms8540.Function.SPEED)
                {
                    c = new LVEmsCommand();
                    c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_START_SPEED;
                    c.command = new byte[0];
                    c.length = 0;
                    c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                    data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
                }
                else if (function == LVEms8540.Function.BRAKE)
                {
                    c = new LVEmsCommand();
                    c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_START_BRAKE;
                    c.command = new byte[0];
                    c.length = 0;
                    c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                    data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
                }
                else if (function == LVEms8540.Function.TORQUE)
                {
                    c = new LVEmsCommand();
                    c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_START_TORQUE;
                    c.command = new byte[0];
                    c.length = 0;
                    c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                    data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
                }
            }
            else
            {
                // Stopping has only two commands: SPEED stops speed, and every other function,
                // BRAKE included, stops torque; both carry one zero byte and a length of 0.
                if (function == LVEms8540.Function.SPEED)
                {
                    c = new LVEmsCommand();
                    c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_STOP_SPEED;
                    c.command = new byte[1];
                    c.command[0] = 0x00;
                    c.length = 0;
                    c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                    data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
                }
                else
                {
                    c = new LVEmsCommand();
                    c.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_STOP_TORQUE;
                    c.command = new byte[1];
                    c.command[0] = 0x00;
                    c.length = 0;
                    c.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
                    data8540Receiver.AddCommand8540(c, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.ADD);
                }
            }
        }

        /// <summary>
        /// Keeps the value and queues SET_SPEED with a two-byte payload that
        /// Utils.ConvertFloatInTwoBytes fills in place through the ref arguments.
        /// </summary>
        public void Set8540Speed(float value)
        {
            speed = value;
            LVEmsCommand c = new LVEmsCommand();
            c.name = LVEmsGlobal.Commands.CMD_8540_SET_SPEED;
            c.command = new byte[2];
            Utils.ConvertFloatInTwoBytes(speed, ref c.command[0], ref c.command[1]);
            c.length = 0;
            c.module = LVEmsGlobal.Module.MODULE_8540;
            data8540Receiver.AddCommand8540(c, LVEmsGlobal.PoolAdding.ADD);
        }

        /// <summary>
        /// Same layout as Set8540Speed, but with SET_TORQUE.
        /// </summary>
        public void Set8540Torque(float value)
        {
            torque = value;
            LVEmsCommand c = new LVEmsCommand();
            c.name = LVEmsGlobal.Commands.CMD_8540_SET_TORQUE;
            c.command = new byte[2];
            Utils.ConvertFloatInTwoBytes(torque, ref c.command[0], ref c.command[1]);
            c.length = 0;
            c.module = LVEmsGlobal.Module.MODULE_8540;
            data8540Receiver.AddCommand8540(c, LVEmsGlobal.PoolAdding.ADD);
        }

        /// <summary>
        /// Re-registers this controller so the reply can be decoded, then queues a data request;
        /// its success flag is dropped.
        /// </summary>
        public void Refresh8540()
        {
            data8540Receiver.Set8540Controller(this);
            Ask8540data();
        }

        public void Init8540()
        {
            data8540Receiver.Set8540Controller(this);
        }

        /// <summary>
        /// Decodes the 4-byte reply into two big-endian values: bytes 0–1 as a signed 16-bit number
        /// and bytes 2–3 as an unsigned number divided by 100. For example FF 38 01 F4 gives 65336,
        /// which the Int16 cast wraps to -200, and 500 / 100 = 5.0. data needs at least 4 bytes and
        /// realData at least 2 entries.
        /// </summary>
        public void ConvertData(byte[] data, float[] realData)
        {
            realData[0] = (Int16)(data[0] * 256 + data[1]);
            realData[1] = (data[2] * 256 + data[3]) / (100.0f);
        }

        /// <summary>
        /// Queues the request with no payload and length 4, so after sending it the receiver thread
        /// reads a 4-byte reply that ConvertData decodes. PRIORITY appends at the end of the queue,
        /// like ADD, after the receiver's duplicate check.
        /// </summary>
        private bool Ask8540data()
        {
            byte[] c = null;
            LVEmsCommand c2 = new LVEmsCommand();
            c2.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_8540_ASK_DATA;
            c2.command = c;
            c2.length = 4;
            c2.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.MODULE_8540;
            bool b = data8540Receiver.AddCommand8540(c2, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.PRIORITY);
            return b;
        }
    }
}
