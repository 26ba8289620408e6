using System;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
	/// <summary>
	/// Marks a class as the implementation of a contract that ServiceLocator hands out.
	/// A shared export gives one instance per contract for the process; otherwise each
	/// resolve creates a new instance.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DYMOExportAttribute : Attribute
	{
		public DYMOExportAttribute(Type contract, bool shared)
		{
			Contract = contract;
			Shared = shared;
		}

		public Type Contract { get; }

		public bool Shared { get; }
	}
}
