/*
 * Serves acquisition objects to other processes on this machine over .NET Remoting and keeps a
 * static table that maps an interface type and an index to the object created for it. The first
 * constructor call opens a TCP channel and publishes this class as a singleton well-known service.
 * CreateMultiInstance finds the implementing type by reflection, creates it in the current
 * AppDomain and records its handle in the table. GetMultiInstanceOf, GetNbInstance, RemoveInstance
 * and ClearFactoryObjects then read or prune that same table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Because it derives from MarshalByRefObject, remote callers get a proxy to the published
    /// instance rather than a copy.
    /// </summary>
    internal sealed class LVEmsDaiAcqFactory : MarshalByRefObject, RaltaLia.AcqInterfaces.IFactory, IDisposable
    {
        /// <summary>
        /// Shared by every instance so that the channel and service are registered once per
        /// process; Dispose sets it back to zero.
        /// </summary>
        private static int numInstances = 0;
        private bool disposed;
        /// <summary>
        /// Keys are a type's full name with the index appended, so IIo at index 2 is stored under
        /// that name followed by "2".
        /// </summary>
        private static Hashtable remoteObjects = new Hashtable();

        public LVEmsDaiAcqFactory() : this(null)
        {
        }

        public LVEmsDaiAcqFactory(object[] initParams)
        {
            int serverPort = 9165;
            if (initParams != null)
            {
                // Only the first element is read, and only when it is a boxed int; any other value
                // keeps port 9165.
                if (initParams[0] is int)
                {
                    serverPort = (int)initParams[0];
                }
            }

            // When remoting creates the singleton through the parameterless constructor, the count
            // is already 1, so the channel is not registered a second time.
            if (numInstances == 0)
            {
                try
                {
                    // The service answers this machine's programs alone.
                    Hashtable properties = new Hashtable();
                    properties["port"] = serverPort;
                    properties["bindTo"] = "127.0.0.1";
                    TcpChannel chan = new TcpChannel(properties, null, null);
                    ChannelServices.RegisterChannel(chan, false);
                    RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(LVEmsDaiAcqFactory),
                    "GarmeTecAcq.rem",
                    WellKnownObjectMode.Singleton);
                    // Counted only after both registrations succeed; if one throws, the message is
                    // printed and the next construction tries again.
                    numInstances++;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        ~LVEmsDaiAcqFactory()
        {
            Dispose(false);
        }

        public void Dispose()
        {            
            numInstances = 0;
        }

        #region IFactory Members

        public String ComponentName
        {
            get
            {
                return AppDomain.CurrentDomain.FriendlyName;
            }
        }

        public object CreateInstance(Type interfaceType, object[] args)
        {
            return null;
        }

        public object GetInstanceOf(Type type)
        {
            return null;
        }

        public object CreateMultiInstance(Type interfaceType, int index, object[] args)
        {
            Type[] types = this.GetType().Assembly.GetTypes();
            String impl = String.Empty;
            String assemblyToLoad = this.GetType().Assembly.GetName().Name;

            if (interfaceType == null)
            {
                throw new Exception("interfaceType null");
            }

            if (interfaceType.IsInterface)
            {
                foreach (Type t in types)
                {
                    if (interfaceType.IsAssignableFrom(t))
                    {
                        impl = t.FullName;
                        break;
                    }
                }
            }
            else
            {
                foreach (Type t in types)
                {
                    if (interfaceType == t)
                    {
                        impl = t.FullName;
                        break;
                    }
                }
            }

            // Fallback when the type is not in this assembly: the interface's own assembly is
            // searched, interfaces are skipped, and that assembly becomes the one loaded.
            if (impl == String.Empty && this.GetType().Assembly != interfaceType.Assembly)
            {
                types = interfaceType.Assembly.GetTypes();
                assemblyToLoad = interfaceType.Assembly.GetName().Name;
                foreach (Type t in types)
                {
                    if (interfaceType.IsAssignableFrom(t) && !t.IsInterface)
                    {
                        impl = t.FullName;
                        break;
                    }
                }
            }

            // The controller is shared: one object per index, reachable through four interface
            // keys.
            if(impl.Equals("RaltaLia.GarmeTec.Acq.LVEmsDaiController"))
            {
                // Set controller as singleton
                ObjectHandle handle = null;

                handle = (ObjectHandle)remoteObjects[interfaceType.ToString() + index.ToString()];
                if (handle == null)
                {
                    try
                    {
                        // Created with no constructor arguments, unlike the other types, which
                        // receive the factory and the index.
                        handle = AppDomain.CurrentDomain.CreateInstance(this.GetType().Assembly.GetName().Name, impl);
                    }
                    catch (Exception)
                    {
                        return null;
                    }

                    // Hashtable.Add throws if a key already exists, so a lookup that missed under
                    // a fifth interface type, at an index whose four keys are already stored, ends
                    // in an exception here.
                    remoteObjects.Add(typeof(IBufferController).ToString() + index.ToString(), handle);
                    remoteObjects.Add(typeof(IIo).ToString() + index.ToString(), handle);
                    remoteObjects.Add(typeof(PrivoTia.IEmsDaiController).ToString() + index.ToString(), handle);
                    remoteObjects.Add(typeof(IController).ToString() + index.ToString(), handle);
                }
                return handle.Unwrap();
            }
            else
            {
                // Set objects as multiinstances
                ObjectHandle handle = null;
                // The implementing type must have a constructor that takes this factory and an int
                // index.
                handle = AppDomain.CurrentDomain.CreateInstance(assemblyToLoad, impl, true, BindingFlags.Default, null, new object[] { this, index }, null, null, null);
                // Data providers are not stored, so GetMultiInstanceOf returns null for them and
                // GetNbInstance counts zero.
                if (!typeof(IAcqDataProvider).IsAssignableFrom(interfaceType))
                {
                    remoteObjects.Add(interfaceType.ToString() + index.ToString(), handle);
                }
                return handle.Unwrap();
            }
        }

        /// <summary>
        /// The type argument is not used: the four controller keys at the index are removed
        /// whatever type is given.
        /// </summary>
        public void RemoveInstance(Type type, int index)
        {
            remoteObjects.Remove(typeof(IBufferController).ToString() + index.ToString());
            remoteObjects.Remove(typeof(IIo).ToString() + index.ToString());
            remoteObjects.Remove(typeof(PrivoTia.IEmsDaiController).ToString() + index.ToString());
            remoteObjects.Remove(typeof(IController).ToString() + index.ToString());
        }

        public object GetMultiInstanceOf(Type type, int index)
        {
            object obj = remoteObjects[type.ToString() + index.ToString()];
            if (obj != null)
            {
                return ((ObjectHandle)obj).Unwrap();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Counts consecutive indices from 0 and stops at the first gap: with entries at 0, 1 and 3
        /// it returns 2.
        /// </summary>
        public int GetNbInstance(Type type)
        {
            int index = 0;
            object obj = remoteObjects[type.ToString() + index.ToString()];
            while (obj != null)
            {
                index++;
                obj = remoteObjects[type.ToString() + index.ToString()];
            }

            return index;
        }

        public void ClearFactoryObjects()
        {
            remoteObjects.Clear();
        }

        // Make sure that the LifeTime of the object never expires!
        public override object InitializeLifetimeService()
        {
            // A null lease makes remoting keep the object alive for as long as the process runs.
            return null;
        }

        #endregion IFactory Members
        /// <summary>
        /// Only marks the object disposed; from the finalizer, disposing is false, so finalization
        /// is not suppressed a second time.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }
    }
}
