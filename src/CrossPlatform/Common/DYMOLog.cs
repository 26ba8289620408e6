using System;
using System.Diagnostics;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// The program's log: writes to the trace listeners.
	/// </summary>
	public static class DYMOLog
	{
		public static void Error(Exception ex)
		{
			Trace.TraceError("{0}", ex);
		}

		public static void Info(string message)
		{
			Trace.TraceInformation("{0}", message);
		}
	}
}
