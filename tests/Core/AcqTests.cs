/*
 * Checks two parts of the acquisition layer. LVAcqFactory.CreateInstance loads a factory from an
 * assembly path and hands it back as a remoting proxy. LVAcqDataVirtualBuffer hands frames only to
 * the buffers registered for the frame's data type. DomainFactory is the factory the first test
 * loads: its first two members report the friendly name and base directory of the domain they run
 * in, so the test can see where the object lives.
 */
using System;
using System.Runtime.Remoting;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using Xunit;

namespace RaltaLia.Tests.Core
{
    /// <summary>The factory of a plug-in, reporting where it runs.</summary>
    internal class DomainFactory : MarshalByRefObject, IFactory
    {
        public object CreateInstance(Type interfaceType, object[] args) => AppDomain.CurrentDomain.FriendlyName;
        public object GetInstanceOf(Type type) => AppDomain.CurrentDomain.BaseDirectory;
        public object CreateMultiInstance(Type interfaceType, int index, object[] args) => null;
        public object GetMultiInstanceOf(Type type, int index) => null;
        public int GetNbInstance(Type type) => 0;
        public void RemoveInstance(Type type, int index) { }
    }

    public class AcqTests
    {
        [Fact]
        public void FactoryLoadsAPluginFromAPathInItsOwnDomain()
        {
            string path = typeof(DomainFactory).Assembly.Location;
            IFactory factory = LVAcqFactory.CreateInstance(path);
            // A transparent proxy shows that calls reach the factory through remoting rather than
            // as a direct reference.
            Assert.True(RemotingServices.IsTransparentProxy(factory));
            Assert.Equal("RaltaLia.Tests", factory.CreateInstance(typeof(IController), null));
            // The base directory may end with a separator, so it is trimmed before it is compared
            // with the assembly's folder.
            Assert.Equal(System.IO.Path.GetDirectoryName(path), ((string)factory.GetInstanceOf(typeof(IController))).TrimEnd('/', '\\'));
        }

        [Fact]
        public void VirtualBufferHandsFramesToTheBuffersOfTheirType()
        {
            LVAcqDataVirtualBuffer virtualBuffer = new LVAcqDataVirtualBuffer();
            LVAcqDataBuffer scope = new LVAcqDataBuffer(LVAcqDataType.EmsScope, 2);
            LVAcqDataBuffer meter = new LVAcqDataBuffer(LVAcqDataType.EmsMetering, 2);
            virtualBuffer.AddBuffer(scope);
            virtualBuffer.AddBuffer(meter);

            // As a receiver writes a frame.
            foreach (LVAcqDataBuffer buffer in virtualBuffer.FindBuffers((int)LVAcqDataType.EmsScope))
                buffer.Write(new byte[] { 9, 1, 2, 3 }, 1, 3);
            // Write takes an offset and a count: from {9, 1, 2, 3} with offset 1 and count 3 the
            // scope buffer holds {1, 2, 3}. A second Read finds nothing and returns null, and the
            // metering buffer never got the frame.
            Assert.Equal(new byte[] { 1, 2, 3 }, scope.Read());
            Assert.Null(scope.Read());
            Assert.Equal(0, meter.Count);

            virtualBuffer.RemoveBuffer(scope);
            // Once removed, the scope buffer is no longer found for its type.
            Assert.Empty(virtualBuffer.FindBuffers((int)LVAcqDataType.EmsScope));
        }
    }
}
