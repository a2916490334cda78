using System;
using System.Collections;
using System.Net;
using System.Runtime.InteropServices;

namespace RaltaLia.Net.Info
{
	/// <summary>
	/// The IP Helper calls (iphlpapi.dll) that NetworkConfiguration falls back on when WMI
	/// fails. Each returns 0 on success and a Win32 error code otherwise; where the library does
	/// not exist (Linux) they return ERROR_NOT_SUPPORTED.
	/// </summary>
	internal class IPHelperAPI
	{
		public const int ERROR_NOT_SUPPORTED = 50;
		private const int ERROR_BUFFER_OVERFLOW = 111;

		/// <summary>
		/// Network settings of the computer.
		/// </summary>
		public struct FIXED_INFO
		{
			public string domainName;
			public ArrayList dnsServers;
		}

		/// <summary>
		/// Settings of one adapter; the lists hold IPAddress objects.
		/// </summary>
		public class IP_ADAPTER_INFO
		{
			public string adapterName;
			public string description;
			public byte[] address;
			public bool dhcpEnabled;
			public ArrayList ipAddressList;
			public ArrayList gatewayList;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct NativeAddrString
		{
			public IntPtr Next;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string IpAddress;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string IpMask;
			public uint Context;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct NativeFixedInfo
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string HostName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string DomainName;
			public IntPtr CurrentDnsServer;
			public NativeAddrString DnsServerList;
		}

		/// <summary>
		/// The head of IP_ADAPTER_INFO, up to the gateway list.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct NativeAdapterInfo
		{
			public IntPtr Next;
			public uint ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string Description;
			public uint AddressLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;
			public uint Index;
			public uint Type;
			public uint DhcpEnabled;
			public IntPtr CurrentIpAddress;
			public NativeAddrString IpAddressList;
			public NativeAddrString GatewayList;
		}

		[DllImport("iphlpapi.dll", EntryPoint = "GetNetworkParams")]
		private static extern int NativeGetNetworkParams(IntPtr buffer, ref int size);

		[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo")]
		private static extern int NativeGetAdaptersInfo(IntPtr buffer, ref int size);

		public static int GetNetworkParams(ref FIXED_INFO info)
		{
			FIXED_INFO found = info;
			int result = Query(NativeGetNetworkParams, delegate(IntPtr buffer)
			{
				NativeFixedInfo fixedInfo = (NativeFixedInfo)Marshal.PtrToStructure(buffer, typeof(NativeFixedInfo));
				found.domainName = fixedInfo.DomainName;
				found.dnsServers = Addresses(fixedInfo.DnsServerList);
			});
			info = found;
			return result;
		}

		/// <summary>
		/// Adds an IP_ADAPTER_INFO to adapters for each network adapter.
		/// </summary>
		public static int GetAdaptersInfo(ref ArrayList adapters)
		{
			ArrayList list = adapters;
			return Query(NativeGetAdaptersInfo, delegate(IntPtr next)
			{
				while (next != IntPtr.Zero)
				{
					NativeAdapterInfo native = (NativeAdapterInfo)Marshal.PtrToStructure(next, typeof(NativeAdapterInfo));
					IP_ADAPTER_INFO adapter = new IP_ADAPTER_INFO();
					adapter.adapterName = native.AdapterName;
					adapter.description = native.Description;
					adapter.address = new byte[Math.Min(native.AddressLength, 8)];
					Array.Copy(native.Address, adapter.address, adapter.address.Length);
					adapter.dhcpEnabled = native.DhcpEnabled != 0;
					adapter.ipAddressList = Addresses(native.IpAddressList);
					adapter.gatewayList = Addresses(native.GatewayList);
					list.Add(adapter);
					next = native.Next;
				}
			});
		}

		private delegate int NativeCall(IntPtr buffer, ref int size);

		/// <summary>
		/// Asks the call for the buffer size it needs, calls it again with such a buffer and,
		/// when that succeeds, hands the buffer to read.
		/// </summary>
		private static int Query(NativeCall call, Action<IntPtr> read)
		{
			IntPtr buffer = IntPtr.Zero;
			try
			{
				int size = 0;
				int result = call(IntPtr.Zero, ref size);
				if (result != ERROR_BUFFER_OVERFLOW)
					return result;
				buffer = Marshal.AllocHGlobal(size);
				result = call(buffer, ref size);
				if (result == 0)
					read(buffer);
				return result;
			}
			catch (TypeLoadException)
			{
				return ERROR_NOT_SUPPORTED;
			}
			finally
			{
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// The addresses of an IP_ADDR_STRING list, empty entries left out.
		/// </summary>
		private static ArrayList Addresses(NativeAddrString first)
		{
			ArrayList list = new ArrayList();
			NativeAddrString entry = first;
			while (true)
			{
				if (entry.IpAddress != null && entry.IpAddress != "")
					list.Add(IPAddress.Parse(entry.IpAddress));
				if (entry.Next == IntPtr.Zero)
					return list;
				entry = (NativeAddrString)Marshal.PtrToStructure(entry.Next, typeof(NativeAddrString));
			}
		}
	}
}
