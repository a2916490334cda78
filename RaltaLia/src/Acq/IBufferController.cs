using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    /// <summary>
    /// A controller that writes the frames it acquires into the buffers registered with it, each
    /// buffer getting the frames of its own data type.
    /// </summary>
    internal interface IBufferController
    {
        [ComVisible(true)]
        void AddBuffer(LVAcqDataBuffer acqBuffer);
        [ComVisible(true)]
        void RemoveBuffer(LVAcqDataBuffer acqBuffer);
    }
}
