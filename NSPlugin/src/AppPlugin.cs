/*
 * Publishes readings from LV9063 devices as OPC items. CreateServerItems registers each entry of
 * the static item table with the server core and starts a background thread running RefreshThread.
 * That thread resets the settings file and then loops. While the settings are activated, it
 * enumerates devices, polls each one and pushes its twelve values into the item slots starting at
 * twelve times its device id. On a device error or deactivation it closes all devices and retries
 * every three seconds. ShutdownSignal creates the shared StopThread event that the loop polls, and
 * blocks until the loop sets it or five seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RaltaLia.Settings;
using LV9063DLL;
using NSPlugin;
using OpcUtil;
using OpcUtil.ElectricPwrSubstation;
namespace NSPlugin
{
    //*****************************************************************************
    //  Application Plugin Class  
    //      
    //  The Plugin for the application provides ALL methods called by the
    //   core OPCServer.
    //   		 
    //  The CreateServerItems method is called at Server startup to create
    //  the initial set of OPC Items.
    //
    //  The WriteItems methods are called when OPC clients
    //  request items get written to.
    //        
    //*****************************************************************************
    public class AppPlugin : GenericServer
    {
        ///called at Server Startup to iniitialize the application with items
        private static ItemDef[] Items = new ItemDef[]
        {
            new ItemDef( "Device1_E1", 1111D ),
            new ItemDef( "Device1_I1", 2222D ),
            new ItemDef( "Device1_E2", 3333D ),
            new ItemDef( "Device1_I2", 4444D ),
            new ItemDef( "Device1_E3", 5555D ),
            new ItemDef( "Device1_I3", 6666D ),
            new ItemDef( "Device1_E4", 7777D ),
            new ItemDef( "Device1_I4", 8888D ),
            new ItemDef( "Device1_P1", 1111D ),
            new ItemDef( "Device1_P2", 2222D ),
            new ItemDef( "Device1_P3", 3333D ),
            new ItemDef( "Device1_P4", 4444D ),
            new ItemDef( "Device2_E1", 1111D ),
            new ItemDef( "Device2_I1", 2222D ),
            new ItemDef( "Device2_E2", 3333D ),
            new ItemDef( "Device2_I2", 4444D ),
            new ItemDef( "Device2_E3", 5555D ),
            new ItemDef( "Device2_I3", 6666D ),
            new ItemDef( "Device2_E4", 7777D ),
            new ItemDef( "Device2_I4", 8888D ),
            new ItemDef( "Device2_P1", 1111D ),
            new ItemDef( "Device2_P2", 2222D ),
            new ItemDef( "Device2_P3", 3333D ),
            new ItemDef( "Device2_P4", 4444D ),
            new ItemDef( "Device3_E1", 1111D ),
            new ItemDef( "Device3_I1", 2222D ),
            new ItemDef( "Device3_E2", 3333D ),
            new ItemDef( "Device3_I2", 4444D ),
            new ItemDef( "Device3_E3", 5555D ),
            new ItemDef( "Device3_I3", 6666D ),
            new ItemDef( "Device3_E4", 7777D ),
            new ItemDef( "Device3_I4", 8888D ),
            new ItemDef( "Device3_P1", 1111D ),
            new ItemDef( "Device3_P2", 2222D ),
            new ItemDef( "Device3_P3", 3333D ),
            new ItemDef( "Device3_P4", 4444D ),
            new ItemDef( "Device4_E1", 1111D ),
            new ItemDef( "Device4_I1", 2222D ),
            new ItemDef( "Device4_E2", 3333D ),
            new ItemDef( "Device4_I2", 4444D ),
            new ItemDef( "Device4_E3", 5555D ),
            new ItemDef( "Device4_I3", 6666D ),
            new ItemDef( "Device4_E4", 7777D ),
            new ItemDef( "Device4_I4", 8888D ),
            new ItemDef( "Device4_P1", 1111D ),
            new ItemDef( "Device4_P2", 2222D ),
            new ItemDef( "Device4_P3", 3333D ),
            new ItemDef( "Device4_P4", 4444D ),
            new ItemDef( "Device5_E1", 1111D ),
            new ItemDef( "Device5_I1", 2222D ),
            new ItemDef( "Device5_E2", 3333D ),
            new ItemDef( "Device5_I2", 4444D ),
            new ItemDef( "Device5_E3", 5555D ),
            new ItemDef( "Device5_I3", 6666D ),
            new ItemDef( "Device5_E4", 7777D ),
            new ItemDef( "Device5_I4", 8888D ),
            new ItemDef( "Device5_P1", 1111D ),
            new ItemDef( "Device5_P2", 2222D ),
            new ItemDef( "Device5_P3", 3333D ),
            new ItemDef( "Device5_P4", 4444D ),
            new ItemDef( "Device6_E1", 1111D ),
            new ItemDef( "Device6_I1", 2222D ),
            new ItemDef( "Device6_E2", 3333D ),
            new ItemDef( "Device6_I2", 4444D ),
            new ItemDef( "Device6_E3", 5555D ),
            new ItemDef( "Device6_I3", 6666D ),
            new ItemDef( "Device6_E4", 7777D ),
            new ItemDef( "Device6_I4", 8888D ),
            new ItemDef( "Device6_P1", 1111D ),
            new ItemDef( "Device6_P2", 2222D ),
            new ItemDef( "Device6_P3", 3333D ),
            new ItemDef( "Device6_P4", 4444D ),
            new ItemDef( "Device7_E1", 1111D ),
            new ItemDef( "Device7_I1", 2222D ),
            new ItemDef( "Device7_E2", 3333D ),
            new ItemDef( "Device7_I2", 4444D ),
            new ItemDef( "Device7_E3", 5555D ),
            new ItemDef( "Device7_I3", 6666D ),
            new ItemDef( "Device7_E4", 7777D ),
            new ItemDef( "Device7_I4", 8888D ),
            new ItemDef( "Device7_P1", 1111D ),
            new ItemDef( "Device7_P2", 2222D ),
            new ItemDef( "Device7_P3", 3333D ),
            new ItemDef( "Device7_P4", 4444D ),
            new ItemDef( "Device8_E1", 1111D ),
            new ItemDef( "Device8_I1", 2222D ),
            new ItemDef( "Device8_E2", 3333D ),
            new ItemDef( "Device8_I2", 4444D ),
            new ItemDef( "Device8_E3", 5555D ),
            new ItemDef( "Device8_I3", 6666D ),
            new ItemDef( "Device8_E4", 7777D ),
            new ItemDef( "Device8_I4", 8888D ),
            new ItemDef( "Device8_P1", 1111D ),
            new ItemDef( "Device8_P2", 2222D ),
            new ItemDef( "Device8_P3", 3333D ),
            new ItemDef( "Device8_P4", 4444D ),
        };

        /// <summary>
        /// Config wraps the same item table. CreateServerItems reads names through Config.Items but
        /// initial values from Items, and WriteItems stores client values into Config.Items.
        /// </summary>
        internal static ConfigData Config = new ConfigData( Items );

        private static Thread myThread;

        /// <summary>
        /// Null while the server runs. ShutdownSignal assigns a new event, and RefreshThread treats
        /// a non-null value as the stop request, setting it once the devices are closed.
        /// </summary>
        private static ManualResetEvent StopThread = null;

        /// <summary>
        /// Item slots per device: E1..E4 interleaved with I1..I4, then P1..P4, matching the order
        /// of each twelve-entry block in Items.
        /// </summary>
        public const int NB_ITEMS = 12;
        /// <summary>
        /// True after a device has been polled without error. It stops RefreshThread from
        /// re-enumerating and is cleared by DisconnectAllDevices, so the next activated pass
        /// rebuilds the device list.
        /// </summary>
        private static bool connected = false;

        public int CreateServerItems(string cmdParams)
        {
            int hr = 0;
            for (int i = 0; i < Config.Items.Length; i++)
            {
                // Handle i is the item's index in the table, the same index RefreshThread and
                // WriteItems use. Access 3 matches OPCAccess.READWRITEABLE, quality 0xC0 matches
                // OPCQuality.GOOD, and 500 is passed as the scan rate.
                AddItem(i, Config.Items[i].name, 3, Items[i].Value, 0xC0, DateTime.Now, 500);
            }
            // hr is still 0 at this point, so the polling thread is started on every call.
            if (HRESULTS.Succeeded(hr))
            {
                myThread = new Thread(new ThreadStart(this.RefreshThread));
                myThread.Name = "Item Simulation";
                myThread.Start();
            }
            return 0;
        }

        public void ShutdownSignal()
        {
            // Creating the event is itself the stop request, since RefreshThread checks StopThread
            // for non-null. The wait returns when the thread sets the event after closing devices,
            // or after 5000 ms if it never does, as when the thread has already ended through its
            // catch block.
            StopThread = new ManualResetEvent(false);
            StopThread.WaitOne(5000, true);
            StopThread.Close();
            // Back to null so the next ShutdownSignal call starts from the running state again.
            StopThread = null;
        }

        public int WriteItems(int instanceHandle, DeviceItemValue[] values, out int[] errors)
        {
            // Every slot starts as 0 (success), and only out-of-range handles get an error code.
            // The method returns 0 even then, so clients read per-item results from errors.
            errors = new int[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                errors[i] = 0;
            }

            int j;
            for (j = 0; j < values.Length; j++)
            {
                int handle = values[j].Handle;
                // Handles are table indexes, so valid values run from 0 to Config.Items.Length -
                // 1. With the 96 entries here, handle 96 or -1 is rejected.
                if (handle < 0 || handle >= Config.Items.Length)
                {
                    // OPC_E_INVALIDHANDLE
                    errors[j] = unchecked((int)0xC0040001);
                    continue;
                }
                // Only the table entry changes; nothing here sends the value to a device.
                Config.Items[handle].Value = values[j].Value;
            }

            return 0;
        }

        public int WriteItems(DeviceItemValue[] values, out int[] errors)
        {
            // Forwards with instance handle 0.
            return this.WriteItems(0, values, out errors);
        }

        private void RefreshThread()
        {
            try
            {
                // Update the study settings so it can contain the devices
                string settingFilePath = OpcSettings.GetSettingsFilePath();

                // Delete the settings file if it already exists.
                if (File.Exists(settingFilePath))
                    File.Delete(settingFilePath);

                // Create a new file with base settings.
                OpcSettings settings = new OpcSettings();
                // Every thread start replaces any existing settings file with default settings, so
                // the Activated flag read in the loop comes from this fresh file until it is
                // edited.
                Setting.SaveXml(settingFilePath, settings);

                // List of devices
                List<LV9063> devices9063 = new List<LV9063>();

                // Runs until a stop request is seen or an exception reaches the catch block. Each
                // pass reloads the settings, so a change to Activated takes effect without a
                // restart.
                while ( true )
                {
                    settings = this.UpdateSettings();
                    if (settings.Activated == true)
                    {
                        // Enumerates only when not connected, so a working device list is reused
                        // across passes and rebuilt only after DisconnectAllDevices has cleared
                        // the flag.
                        if (!connected)
                        {
                            // Clear the list of previously displayed devices
                            devices9063.Clear();

                            // Get the list of devices connected to this coputer
                            int numDevices = LV9063EntryPoint.GetNbDevicesConnected() - 1;

                            // Ids run from the connected count minus one down to 0. With three
                            // devices, ids 2, 1, 0 are tried; with none, the start is -1, no id is
                            // tried and the list stays empty. Devices whose init reports an error
                            // are left out.
                            for (int id = numDevices; id >= 0; id--)
                            {
                                // Create the device object;
                                LV9063 device9063 = new LV9063();
                                
                                // Init the device according to its id
                                device9063.InitDevice( id );

                                if (device9063.ErrorCode == LV9063EntryPoint.ErrorCode.NoError)
                                {
                                    devices9063.Add( device9063 );
                                }
                            }
                        }

                        // Connect all devices
                        foreach ( LV9063 device9063 in devices9063 )
                        {
                            // Check if we're connected
                            if (device9063.ErrorCode == LV9063EntryPoint.ErrorCode.NoError)
                            {
                                // Set here, after a successful check, rather than after
                                // enumeration, so an empty or failing list is enumerated again on
                                // the next pass.
                                connected = true;
                                // Re-arms the one-shot error log, so the next failure after a good
                                // read is written to the event viewer once.
                                LV9063.ErrorDisplayed = true;

                                device9063.GetData();

                                // The device id picks its block of twelve items: id 2 gives 24, so
                                // handles 24..35 receive Device3_E1 through Device3_P4. A negative
                                // product falls back to block 0.
                                int deviceIdx = NB_ITEMS * device9063.DeviceId >= 0 ? NB_ITEMS * device9063.DeviceId : 0;
                                
                                SetItemValue(deviceIdx, device9063.E1, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+1, device9063.I1, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+2, device9063.E2, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+3, device9063.I2, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+4, device9063.E3, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+5, device9063.I3, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+6, device9063.E4, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+7, device9063.I4, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+8, device9063.P1, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+9, device9063.P2, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+10, device9063.P3, (short)OPCQuality.GOOD, DateTime.Now);
                                SetItemValue(deviceIdx+11, device9063.P4, (short)OPCQuality.GOOD, DateTime.Now);

                                // Pause per device, so a pass over N devices takes at least N ×
                                // 200 ms. The stop check follows each device, so a stop request is
                                // seen within about one device read.
                                Thread.Sleep(200);

                                if (AppPlugin.StopThread != null)
                                {
                                    // Disconnect all the devices before stopping the thread
                                    DisconnectAllDevices( devices9063 );

                                    //Tell the waiting thread that we are done.
                                    AppPlugin.StopThread.Set();

                                    //Exit the thread.
                                    return;
                                }
                            }
                            else
                            {
                                // ErrorDisplayed is shared by all devices, so repeated failures
                                // log only the first one until a successful read sets it back to
                                // true.
                                if ( LV9063.ErrorDisplayed == true )
                                {
                                    device9063.WriteErrorMessageInEventViewer();
                                    LV9063.ErrorDisplayed = false;
                                }

                                // Disconnect all the devices before retrying
                                DisconnectAllDevices( devices9063 );

                                // Wait a little bit before trying again
                                Thread.Sleep( 3000 );
                                // Leaves the foreach after the disconnect. connected is now false,
                                // so the next pass enumerates the devices again.
                                break;
                            }
                        }

                        // With no usable device, a stop request is honoured here. Otherwise the
                        // thread waits three seconds and enumerates again.
                        if (devices9063.Count == 0)
                        {
                            if (StopThread != null)
                            {
                                StopThread.Set();
                                return;
                            }

                            // Wait a little bit before looking for devices again
                            Thread.Sleep(3000);
                        }
                    }
                    else
                    {
                        // When deactivated, open devices are closed once. connected is then false,
                        // so later passes close nothing and reactivation re-enumerates.
                        if ( connected )
                        { 
                            // Disconnect the device first
                            DisconnectAllDevices( devices9063 );
                        }

                        // A stop request while deactivated ends the thread at once. Otherwise the
                        // settings are polled again every three seconds.
                        if (StopThread != null)
                        {
                            //Tell the waiting thread that we are done.
                            StopThread.Set();
                            //Exit the thread.
                            return;
                        }
                        else
                        { 
                            // Wait a little bit
                            Thread.Sleep(3000);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the polling thread after its message is logged as a warning
                // under this event source. The thread is not restarted, and ShutdownSignal then
                // waits out its full timeout.
                EventLog eventLog = new EventLog();
                eventLog.Source = "OPC Server 9063 - Exception";
                eventLog.WriteEntry( e.Message, EventLogEntryType.Warning );
            }
        }

        private OpcSettings UpdateSettings()
        {
            string settingFilePath = OpcSettings.GetSettingsFilePath();

            // Up to three loads in total: the first plus two retries 500 ms apart, about one
            // second at most.
            int cpt = 0;
            OpcSettings settings = (OpcSettings)Setting.LoadXml(settingFilePath, typeof(OpcSettings));

            // Verify that the setting is not null.
            // We can execpect this exception to occur during execution because
            // this file can be open for writing for a certain duration
            // if the user modify it in text mode ( with for example: notepad.exe )
            while (settings == null && cpt < 2)
            {
                Thread.Sleep(500);
                settings = (OpcSettings)Setting.LoadXml(settingFilePath, typeof(OpcSettings));
                cpt++;
            }

            //If the settings file is invalid, delete it then generate a new one.
            if (settings == null)
            {
                // After the retries fail, defaults replace the file on disk and are returned
                // directly, so the caller always gets a non-null settings object.
                settings = new OpcSettings(); 
                if (File.Exists(settingFilePath))
                    File.Delete(settingFilePath);

                Setting.SaveXml(settingFilePath, settings);
            }

            return settings;
        }

        private void DisconnectAllDevices( List<LV9063> devices9063 )
        { 
            // Close all the opened LV9063 devices
            foreach (LV9063 device9063 in devices9063)
            {
                // Closes every device but keeps it in the list; the list is cleared only when
                // devices are enumerated again.
                device9063.CloseDevice();
            }
            connected = false;
        }
    }

}
