using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Management;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace RaltaLia.Net.Info
{
	/// <summary>
	/// This class allows to retrieve settings for all available network interfaces
	/// on the local computer. Some of returned information duplicate properties of
	/// System.Net.NetworkInformation classes, but these ones allow to read
	/// settings unavailable in said classes, may provide access to some additional
	/// IP settings like DNSDomainSuffixSearchOrder.
	/// </summary>
	/// <remarks>
	/// These classes does not have network change event handlers. Retrieved adapter
	/// settings are kept in a static cache once they have been read.
	/// </remarks>
	class NetworkConfiguration
	{
		/// <summary>
		/// Class containing IP settings for a particular interface. Each interface within the
		/// computer can have several IP addresses enlisted in Ips, SubnetMasks and Gateways
		/// arrays. If a single address is present, then it is contained in the first
		/// element.
		/// </summary>
		[ComVisibleAttribute(true)]
		public class AdapterTCPIPSettings
		{
			/// <summary>
			/// Textual description of an adapter or network interface.
			/// May contain name/model of vendor, for instance.
			/// This member is returned by all retrieval methods.
			/// </summary>
			[ComVisibleAttribute(true)]
			public string Description;

			/// <summary>
			/// Id of an adapter assigned by Windows.
			/// </summary>
			[ComVisibleAttribute(true)]
			public string Id;
			/// <summary>
			/// Physical MAC address of an adapter, separated by colons.
			/// Format: XX:XX:XX:XX:XX:XX.
			/// This member is returned by all retrieval methods.
			/// </summary>
			[ComVisibleAttribute(true)]
			public string MacAddress;
			/// <summary>
			/// True, if this NIC uses DHCP.
			/// </summary>
			[ComVisibleAttribute(true)]
			public bool DHCP;
			/// <summary>
			/// Array containing IP addresses of this interface.
			/// Valid for all functions.
			/// </summary>
			[ComVisibleAttribute(true)]
			public IPAddress[] Ips;
			/// <summary>
			/// Array containing subnet masks of this interface. If there are any,
			/// SubnetMasks[0] corresponds to Ips[0], and so on.
			/// Valid only for settings retrieved through WMI.
			/// </summary>
			[ComVisibleAttribute(true)]
			public IPAddress[] SubnetMasks;
			/// <summary>
			/// Array containing default gateways for this interface.
			/// Logic of Gateways is analogous to SubnetMasks.
			/// Valid for all functions.
			/// </summary>
			[ComVisibleAttribute(true)]
			public IPAddress[] Gateways;
			/// <summary>
			/// Array containing DNS servers used to resolve domain names
			/// to IP addresses.
			/// Valid for all functions.
			/// </summary>
			[ComVisibleAttribute(true)]
			public IPAddress[] DNSServers;
			/// <summary>
			/// Name of the DNS domain this computer is member of. For instance, if
			/// computer name is "comp" and it is member of "example.com" domain,
			/// then the combined computer's name would be comp.example.com.
			/// </summary>
			[ComVisibleAttribute(true)]
			public string DNSDomain;
			/// <summary>
			/// Array containing DNS domain suffixes to be appended as fall-back
			/// non-recognized source strings when using domain name resolution.
			/// Valid only for settings retrieved through WMI.
			/// </summary>
			[ComVisibleAttribute(true)]
			public string[] DNSDomainSuffixSearchOrder;
		}


		/// <summary>
		/// This shared cache is read and replaced only while holding mThreadLock. It holds
		/// whichever list GetTCPIPSettings returned, which is itself a cached list, not a copy.
		/// </summary>
		static ArrayList mSettings;
		static readonly object mThreadLock = new object();


		///
		/// Returns a list of all locally assigned IP addresses (v4 and v6) as System.Net.IPAddress objects.
		/// Loopback addresses are excluded.
		///
		[ComVisibleAttribute(true)]
		public static ArrayList GetIPAddressList()
		{
			ArrayList output = new ArrayList();

			try
			{
				// Every failure, including a failed name lookup, is swallowed, so the caller gets
				// an empty list rather than an exception.
				foreach (IPAddress addr in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
					if (!IPAddress.IsLoopback(addr)) output.Add(addr);
			}
			catch (Exception) { }

			return output;
		}

		///
		/// Returns host name of the local computer. Does not retrieve DNS domain.
		/// May throw SocketException.
		///
		[ComVisibleAttribute(true)]
		public static string GetLocalHostName()
		{
			return Dns.GetHostName();
		}

		///
		/// Returns DNS domain name of the local computer, or "" when it cannot be retrieved.
		///
		[ComVisibleAttribute(true)]
		public static string GetLocalDomainName()
		{
			IPHelperAPI.FIXED_INFO fi = new IPHelperAPI.FIXED_INFO();
			// A non-zero return from GetNetworkParams means failure, and "" is returned instead of
			// a domain.
			if (IPHelperAPI.GetNetworkParams(ref fi) != 0) return "";
			else return fi.domainName;
		}

		///
		/// Returns a list of IP addresses of all DNS servers used by all
		/// NICs on the local computer.
		///
		[ComVisibleAttribute(true)]
		public static ArrayList GetDNSServers()
		{
			Monitor.Enter(mThreadLock);
			try
			{
				// Ensure we have filled our cache, so that all attributes (at least IPs) are
				// guaranteed to be available.
				if (mSettings == null) RefreshTCPIPSettingCache();

				ArrayList output = new ArrayList();
				// This throws if the cache came back null, which happens whenever both WMI and
				// IPHLPAPI fail.
				foreach (AdapterTCPIPSettings tcp in mSettings)
				{
					// Adapters without DNS servers are skipped. A server shared by several
					// adapters appears once for each of them.
					if (tcp.DNSServers != null)
						foreach (IPAddress ip in tcp.DNSServers) output.Add(ip);
				}

				return output;
			}
			finally
			{
				Monitor.Exit(mThreadLock);
			}
		}

		/// <summary>
		/// Refills the cached adapter settings used by GetDNSServers(). By design this
		/// cache is static, and is shared amongst all instances of this class.
		/// </summary>
		[ComVisibleAttribute(true)]
		public static void RefreshTCPIPSettingCache()
		{
			Monitor.Enter(mThreadLock);
			try
			{
				// The WMI and IPHLPAPI readers cache their own results, so those caches are
				// cleared first to make this refresh reread the adapters.
				networkCardsWMI = null;
				networkCardsIphlApi = null;
				mSettings = GetTCPIPSettings();
			}
			finally
			{
				Monitor.Exit(mThreadLock);
			}
		}

		[ComVisibleAttribute(true)]
		public static ArrayList GetTCPIPSettings()
		{
			ArrayList netdevs = new ArrayList();
			try
			{
				// Precedence always goes to WMI method. If it fails we try to fall back on classes
				// provided by IPHLPAPI. WMI is a preferred solution, because it is widely available
				// in modern Windows systems, while IPHLPAPI classes may not apply to non-networking
				// virtual cards like those created by UPnP software ("WAN Miniport" e.g.) or others.
				return GetTCPIPSettings_WMI();
			}
			catch (Exception) { }

			// This is reached only when the WMI path throws. Its results carry no subnet masks or
			// suffix search order.
			return GetTCPIPSettings_IPHLPAPI();
		}


		///
		/// Returns an address from the local IP adapter that is in the same subnet as the
		/// specified server, comparing the addresses masked by the adapter's netmask.
		/// Input string does not have to be purely numeric (like "127.0.0.1") - this method inherently
		/// resolves input into machine name and queries it as a host name (like "localhost").
		/// Returns "127.0.0.1" when the adapters or the server cannot be resolved.
		///
		[ComVisibleAttribute(true)]
		public static string GetLocalIPFromServerAddress(string ipAddress)
		{
			ArrayList adapters = null;
			IPHostEntry servers = null;

			try
			{
				adapters = GetTCPIPSettings();
				// The input is resolved through DNS, so a host name works as well as a numeric
				// address, and all resolved addresses are tried.
				servers = Dns.GetHostEntry(ipAddress);
			}
			catch (Exception)
			{
				return "127.0.0.1";
			}

			if (servers == null || adapters == null) return "127.0.0.1";

			IPAddress validIP;
			
			try
			{
				  validIP = CheckHostServerSubnet(adapters.ToArray().OfType<AdapterTCPIPSettings>().ToList<AdapterTCPIPSettings>(), servers.AddressList);
				
			}
			catch (Exception)
			{ 
				return "127.0.0.1"; 
			}
                
			// No adapter shares the server's subnet.
			if (validIP.Equals(IPAddress.None)) return "127.0.0.1";
			return validIP.ToString();
			
		}

		[ComVisibleAttribute(true)]
		public static IPAddress CheckHostServerSubnet(List<AdapterTCPIPSettings> adapters, IPAddress[] server)
		{

			byte[] af1 = new byte[4];
			byte[] af2 = new byte[4];
			bool isInSubnet = false;
			foreach (AdapterTCPIPSettings ats in adapters)
			{
				for (int i = 0; i < ats.Ips.Length; i++)
				{
					//the adapterip's ipv4 address
					if (ats.Ips[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
						ats.Ips[i].ToString() != "0.0.0.0")
					{
						byte[] adapterbytes = ats.Ips[i].GetAddressBytes();
						// The mask at the same index as the address is used, so this relies on
						// SubnetMasks being filled in parallel with Ips. Settings from the
						// IPHLPAPI path have SubnetMasks set to null and throw here.
						byte[] adaptermask = ats.SubnetMasks[i].GetAddressBytes();
						for (int j = 0; j < server.Length; j++)
						{
							//the server's ipv4 address
							if (server[j].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
							{
								// Get Octet Values
								byte[] serverbytes = server[j].GetAddressBytes();

								// Compare every octet masked by the adapter's subnet mask
								for (int c = 0; c < adapterbytes.Length; c++)
								{
									af1[c] = (byte)(adapterbytes[c] & adaptermask[c]);
									af2[c] = (byte)(serverbytes[c] & adaptermask[c]);

									if (af1[c] != af2[c])
									{
										isInSubnet = false;
										break;
									}
									else isInSubnet = true;
								}

								// The first adapter address whose masked octets all equal the
								// server's wins. Adapter order, then address order within the
								// adapter, then the server's address order decide which one that
								// is.
								if (isInSubnet) return ats.Ips[i];
							}
						}
					}
				}
			}
			return IPAddress.None;
		}



		// These fields are static and are filled once; later calls return the
		// collected NIC settings without querying Windows again, until
		// RefreshTCPIPSettingCache clears them.
		static System.Collections.ArrayList networkCardsWMI;
		static System.Collections.ArrayList networkCardsIphlApi;



		private static ArrayList GetTCPIPSettings_WMI()
		{
			// Once filled, this list is returned as-is on every later call until
			// RefreshTCPIPSettingCache clears it.
			if (networkCardsWMI == null)
			{
				// The list is assigned only after the query completes. If WMI throws part way
				// through, the cache stays null and later calls query again.
				ArrayList cards = new ArrayList();
				// Select all network cards that have IP address enabled.
				ManagementObjectSearcher mos = new ManagementObjectSearcher(
					new SelectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = true"));

				foreach (ManagementObject nic in mos.Get())
				{
					// Look at every network card Win32 object that is related by its index
					// to the configuration Win32 object. This will return a collection of
					// one object, but it is the only way to get an instance of Win32_NetworkAdapter.
					ManagementObjectSearcher mos2 = new ManagementObjectSearcher(
						new RelatedObjectQuery("Win32_NetworkAdapterConfiguration.Index=" + nic["Index"].ToString(),
						"Win32_NetworkAdapter", "Win32_NetworkAdapterSetting", "", "", "", "", false));

					foreach (ManagementObject conf in mos2.Get())
					{

						// ConfigManagerErrorCode "0" marks a device working normally. A null
						// value, or any other code, skips the adapter.
						object obj = conf["ConfigManagerErrorCode"];
						// Only check enabled (active) NICs. This is largely redundant, because
						// IPEnabled filter above guarantees that only active NICs will be returned.
						if (obj != null && obj.ToString() == "0")
						{
							// Store return values conveniently. One thing worth noting - some properties may be
							// null, when they are not applicable (e.g. DHCPEnabled = false). 
							AdapterTCPIPSettings settings = new AdapterTCPIPSettings();
							settings.Description = (string)nic["Description"];
							settings.Id = (string)nic["SettingID"];
							settings.MacAddress = (string)nic["MACAddress"];
							// This cast assumes DHCPEnabled is never null for adapters that pass
							// the IPEnabled filter. A null would throw and send GetTCPIPSettings
							// to the IPHLPAPI fallback.
							settings.DHCP = (bool)nic["DHCPEnabled"];
							settings.Ips = ConvertStringArrayToIPAddressArray((string[])nic["IPAddress"]);
							settings.SubnetMasks = ConvertStringArrayToIPAddressArray((string[])nic["IPSubnet"]);
							settings.Gateways = ConvertStringArrayToIPAddressArray((string[])nic["DefaultIPGateway"]);
							settings.DNSServers = ConvertStringArrayToIPAddressArray((string[])nic["DNSServerSearchOrder"]);
							settings.DNSDomain = (string)nic["DNSDomain"];
							settings.DNSDomainSuffixSearchOrder = (string[])nic["DNSDomainSuffixSearchOrder"];

							cards.Add(settings);
						}
					}
				}
				networkCardsWMI = cards;
			}

			return networkCardsWMI;
		}


		private static ArrayList GetTCPIPSettings_IPHLPAPI()
		{
			if (networkCardsIphlApi == null)
			{
				ArrayList ipAllAdapters = new ArrayList();
				IPHelperAPI.FIXED_INFO fi = new IPHelperAPI.FIXED_INFO();

				// If either native call fails, the cache is still null on a first call, so null is
				// returned and the next call tries again.
				if (IPHelperAPI.GetNetworkParams(ref fi) != 0) return networkCardsIphlApi;
				if (IPHelperAPI.GetAdaptersInfo(ref ipAllAdapters) != 0) return networkCardsIphlApi;

				// Only for reference, look into help on IPHelperAPI.IP_ADAPTER_INFO to see what
				// kind of information is available.
				ArrayList cards = new ArrayList();
				foreach (IPHelperAPI.IP_ADAPTER_INFO nic in ipAllAdapters)
				{
					AdapterTCPIPSettings settings = new AdapterTCPIPSettings();
					settings.Description = nic.description;
					settings.Id = nic.adapterName;
					settings.DHCP = nic.dhcpEnabled;
					settings.DNSDomain = fi.domainName;
					settings.DNSDomainSuffixSearchOrder = null;
					settings.DNSServers = ConvertIPArrayListToIPAddressArray(fi.dnsServers);
					settings.Gateways = ConvertIPArrayListToIPAddressArray(nic.gatewayList);
					settings.Ips = ConvertIPArrayListToIPAddressArray(nic.ipAddressList);
					settings.MacAddress = ConvertMACAddressBytesToString(nic.address);
					settings.SubnetMasks = null;	// not retrieved, not available

					cards.Add(settings);
				}
				networkCardsIphlApi = cards;
			}

			return networkCardsIphlApi;
		}


		///
		/// This method is helpful when converting Win32 API's arrays of strings to System.Net.IPAddress.
		/// It respects conditions when arrays are null (do not ever exist at all in specific classes),
		/// or when there is "" added as a last member.
		///
		private static IPAddress[] ConvertStringArrayToIPAddressArray(string[] array)
		{
			// A missing WMI property stays null rather than becoming an empty array, so callers
			// must check for null.
			if (array == null) return null;

			IPAddress[] output = new IPAddress[array.Length];
			for (int i = 0; i < output.Length; i++)
			{
				IPAddress ip;
				if (array[i] == "")
					ip = new IPAddress(new byte[4]);
				else
					ip = IPAddress.Parse(array[i]);

				output[i] = ip;
			}

			return output;
		}


		private static IPAddress[] ConvertIPArrayListToIPAddressArray(ArrayList array)
		{
			// An empty list yields null, not an empty array, which matches the WMI conversion's
			// handling of absent values.
			if (array.Count == 0) return null;

			IPAddress[] output = new IPAddress[array.Count];
			for (int i = 0; i < output.Length; i++)
				output[i] = (System.Net.IPAddress)array[i];
			return output;
		}


		private static string ConvertMACAddressBytesToString(byte[] ab)
		{
			// Only 6-byte hardware addresses are formatted. For any other length MacAddress is
			// null.
			if (ab.Length != 6) return null;

			return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", ab[0], ab[1], ab[2], ab[3], ab[4], ab[5]);
		}
    



	}		//	***CLASS***
}			//	***NAMESPACE***
