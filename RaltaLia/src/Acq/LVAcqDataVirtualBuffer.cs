using System.Collections;

namespace RaltaLia.Acq
{
    /// <summary>
    /// The buffers registered with a receiver; the receiver writes each frame to the buffers of
    /// the frame's data type.
    /// </summary>
    internal class LVAcqDataVirtualBuffer
    {
        private ArrayList mBuffers = new ArrayList();

        public void AddBuffer(LVAcqDataBuffer buffer)
        {
            lock (mBuffers)
            {
                if (!mBuffers.Contains(buffer))
                    mBuffers.Add(buffer);
            }
        }

        public void RemoveBuffer(LVAcqDataBuffer buffer)
        {
            lock (mBuffers)
            {
                mBuffers.Remove(buffer);
            }
        }

        /// <summary>
        /// The buffers whose data type is type.
        /// </summary>
        public ArrayList FindBuffers(int type)
        {
            ArrayList found = new ArrayList();
            lock (mBuffers)
            {
                foreach (LVAcqDataBuffer buffer in mBuffers)
                {
                    if ((int)buffer.DataType == type)
                        found.Add(buffer);
                }
            }
            return found;
        }
    }
}
