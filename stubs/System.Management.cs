/*
 * Stand-in for System.Management (WMI), which Mono has without WMI: its ManagementScope.Connect
 * throws NotImplementedException. Only the members that src/WmiMachineHash.cs calls. It answers a
 * WQL query ("select <properties> from <class> [where <property>=<value>]") from this machine for
 * the classes the program asks for: Win32_ComputerSystem, Win32_LogicalDisk and
 * Win32_NetworkAdapterConfiguration. A scope on another machine fails at Connect(), as WMI does
 * when it cannot reach a machine. src/Security.csproj compiles this file with mcs into
 * System.Management.dll beside the program when the build is not on Windows; Mono loads it in
 * place of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
	public class ConnectionOptions
	{
		public string Username { get; set; }

		public string Password { get; set; }
	}

	public class ManagementScope
	{
		private readonly string path;

		// The options' credentials are the current user's on this machine, the only one reached.
		public ManagementScope(string path, ConnectionOptions options)
		{
			this.path = path;
		}

		public void Connect()
		{
			string machine = path.StartsWith(@"\\") ? path.Substring(2).Split('\\')[0] : ".";
			if (machine != "."
				&& !string.Equals(machine, "localhost", StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(machine, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
				throw new COMException("The RPC server is unavailable.", unchecked((int)0x800706BA));
		}
	}

	public class ObjectQuery
	{
		internal readonly string QueryString;

		public ObjectQuery(string query)
		{
			QueryString = query;
		}
	}

	public class ManagementBaseObject : Component
	{
		private readonly IDictionary<string, object> properties;

		internal ManagementBaseObject(IDictionary<string, object> properties)
		{
			this.properties = properties;
		}

		public object this[string propertyName]
		{
			get { return properties[propertyName]; }
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		internal ManagementObject(IDictionary<string, object> properties) : base(properties)
		{
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private readonly List<ManagementObject> objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			this.objects = objects;
		}

		public ManagementObjectEnumerator GetEnumerator()
		{
			return new ManagementObjectEnumerator(objects.GetEnumerator());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			foreach (ManagementObject obj in objects)
				obj.Dispose();
			objects.Clear();
		}

		public class ManagementObjectEnumerator : IEnumerator, IDisposable
		{
			private IEnumerator<ManagementObject> inner;

			internal ManagementObjectEnumerator(IEnumerator<ManagementObject> inner)
			{
				this.inner = inner;
			}

			public ManagementBaseObject Current
			{
				get { return inner.Current; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return inner.MoveNext();
			}

			public void Reset()
			{
				inner.Reset();
			}

			public void Dispose()
			{
				inner.Dispose();
			}
		}
	}

	public class ManagementObjectSearcher : Component
	{
		private static readonly Regex Wql = new Regex(
			@"^\s*select\s+(?<select>.+?)\s+from\s+(?<class>\w+)(\s+where\s+(?<property>\w+)\s*=\s*'?(?<value>[^']*?)'?)?\s*$",
			RegexOptions.IgnoreCase);

		private readonly ObjectQuery query;

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this.query = query;
		}

		/// <summary>
		/// The rows of the query's class that its where clause keeps, with the properties it selects.
		/// </summary>
		public ManagementObjectCollection Get()
		{
			Match match = Wql.Match(query.QueryString);
			if (!match.Success)
				throw new ArgumentException("Invalid query: " + query.QueryString);

			string[] selected = match.Groups["select"].Value.Split(',');
			List<ManagementObject> objects = new List<ManagementObject>();
			foreach (Dictionary<string, object> row in Rows(match.Groups["class"].Value))
			{
				if (match.Groups["property"].Success && !string.Equals(Convert.ToString(row[match.Groups["property"].Value]),
						match.Groups["value"].Value, StringComparison.OrdinalIgnoreCase))
					continue;

				Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				foreach (string name in selected)
					properties[name.Trim()] = row[name.Trim()];
				objects.Add(new ManagementObject(properties));
			}
			return new ManagementObjectCollection(objects);
		}

		private static IEnumerable<Dictionary<string, object>> Rows(string wmiClass)
		{
			switch (wmiClass.ToLowerInvariant())
			{
				case "win32_computersystem":
					yield return Row("Name", Environment.MachineName);
					break;

				case "win32_logicaldisk":
					// System.IO.DriveType numbers the kinds of drive as WMI does: 3 is a local disk.
					foreach (DriveInfo drive in DriveInfo.GetDrives())
						yield return Row("DriveType", (uint)drive.DriveType, "VolumeSerialNumber", VolumeSerialNumber(drive.Name));
					break;

				case "win32_networkadapterconfiguration":
					foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
							continue;
						byte[] address = adapter.GetPhysicalAddress().GetAddressBytes();
						yield return Row("IPEnabled", adapter.OperationalStatus == OperationalStatus.Up,
							"MacAddress", address.Length == 0 ? null : BitConverter.ToString(address).Replace('-', ':'));
					}
					break;

				default:
					throw new ArgumentException("Invalid class: " + wmiClass);
			}
		}

		private static Dictionary<string, object> Row(params object[] namesAndValues)
		{
			Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < namesAndValues.Length; i += 2)
				row[(string)namesAndValues[i]] = namesAndValues[i + 1];
			return row;
		}

		// Through the Windows API stand-in of stubs/winapi.c, as MachineSecurity reads it; WMI
		// writes the serial number as 8 hex digits, and has none for a volume that gives none.
		private static string VolumeSerialNumber(string rootPath)
		{
			uint serialNumber = 0;
			if (!GetVolumeInformation(rootPath, IntPtr.Zero, 0, ref serialNumber, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0))
				return null;
			return serialNumber.ToString("X8");
		}

		[DllImport("libwinapistub.so")]
		private static extern bool GetVolumeInformation(string rootPathName, IntPtr volumeNameBuffer, uint volumeNameSize,
			ref uint volumeSerialNumber, IntPtr maximumComponentLength, IntPtr fileSystemFlags, IntPtr fileSystemName,
			uint fileSystemNameSize);
	}
}
