using System;
using RaltaLia.Collections;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Frames of one data type, written by the acquisition receivers and read by an instrument.
    /// The plug-in gets this object across its application domain and writes into it through a
    /// proxy. When it is full, the oldest frame is dropped.
    /// </summary>
    internal class LVAcqDataBuffer : MarshalByRefObject
    {
        private LVAcqDataType mDataType;
        private LVRingBuffer mFrames;

        public LVAcqDataBuffer(LVAcqDataType dataType, int size)
        {
            mDataType = dataType;
            mFrames = new LVRingBuffer(typeof(object), size);
        }

        public LVAcqDataType DataType
        {
            get { return mDataType; }
        }

        /// <summary>
        /// Number of frames not read yet.
        /// </summary>
        public int Count
        {
            get { return mFrames.Size; }
        }

        /// <summary>
        /// Stores a copy of count bytes of data from offset as one frame.
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            byte[] frame = new byte[count];
            Array.Copy(data, offset, frame, 0, count);
            mFrames.Write(frame);
        }

        /// <summary>
        /// The oldest frame not read yet, or null.
        /// </summary>
        public byte[] Read()
        {
            return (byte[])mFrames.Read();
        }

        public override object InitializeLifetimeService()
        {
            // Returning null means it will live indefinitely
            return null;
        }
    }
}
