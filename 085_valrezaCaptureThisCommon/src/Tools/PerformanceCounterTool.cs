/*
 * Reads the CPU load and the available RAM from Windows performance counters, and the total
 * visible memory through a WMI query. Each counter is created on its first read, kept for later
 * reads, and released by Dispose. Every CPU reading blocks the calling thread for one second.
 */
namespace valreza.CaptureThis.Common.Tools
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Management;
	using System.Threading;

	public class PerformanceCounterTool : IDisposable
	{
		private PerformanceCounter _cpuCounter;
		private PerformanceCounter _ramCounter;

		public PerformanceCounterTool()
		{
		}

		public void PrintToConsole()
		{
			if (Environment.UserInteractive)
			{
				Console.WriteLine("CPU Usage: {0:0.00}%", GetCurrentProcessorUsage());
				Console.WriteLine("Available RAM: {0:##,###}MB", GetMemoryAvailable());
			}
		}

		public float GetMemoryAvailable()
		{
			if (_ramCounter == null)
			{
				_ramCounter = new PerformanceCounter("Memory", "Available MBytes", true);
			}

			return _ramCounter.NextValue();
		}

		public float GetCurrentProcessorUsage()
		{
			if (_cpuCounter == null)
			{
				_cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", true);
				// The first NextValue of a rate counter returns 0, so it is called once here and
				// the real value comes from the read after the sleep.
				_cpuCounter.NextValue();
			}

			Thread.Sleep(1000); //CPU Usage is calculated between intervals. sleep > 1000 is necessary.
			return _cpuCounter.NextValue();
		}

		public double GetTotalMemory()
		{
			// Every property of the first WMI result is printed to the console before the memory
			// value is read; with no results, the [0] index throws.
			using (var memoryObject = new ManagementObjectSearcher("select * from Win32_OperatingSystem"))
			{
				List<ManagementObject> managementObjectData = memoryObject.Get().Cast<ManagementObject>().ToList();

				ManagementObject firstEntry = managementObjectData[0];

				Console.WriteLine("Properties");

				foreach (PropertyData property in firstEntry.Properties)
				{
					Console.WriteLine(string.Format("{0}={1}", property.Name, property.Value));
				}

				Console.WriteLine("SystemProperties");

				foreach (PropertyData systemProperty in firstEntry.SystemProperties)
				{
					Console.WriteLine(string.Format("{0}={1}", systemProperty.Name, systemProperty.Value));
				}

				var memeoryItem = managementObjectData.Select(mo => new
					{
						FreePhysicalMemory = double.Parse(mo["FreePhysicalMemory"].ToString()),
						TotalVisibleMemorySize = double.Parse(mo["TotalVisibleMemorySize"].ToString())
					})
					.FirstOrDefault();

				if (memeoryItem != null)
				{
					// Win32_OperatingSystem reports this value in kilobytes, whereas
					// GetMemoryAvailable returns megabytes.
					return memeoryItem.TotalVisibleMemorySize;
				}

				return 0;
			}
		}

		public void Dispose()
		{
			_cpuCounter?.Dispose(); //dispose the CPU counter by force
			_ramCounter?.Dispose();
		}
	}
}
