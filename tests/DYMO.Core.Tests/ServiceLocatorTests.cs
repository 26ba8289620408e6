/*
 * Checks how ServiceLocator honours the export attribute. A contract exported as shared gives the
 * same instance through CreateServiceFromInterface and CreateTypeFromInterface, while an unshared
 * one gives a new instance per call. A contract with no export throws InvalidOperationException
 * naming it.
 */
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Xunit;

namespace DYMO.Core.Tests
{
	public interface ISharedContract
	{
	}

	public interface INewEachTimeContract
	{
	}

	public interface IUnexportedContract
	{
	}

	/// <summary>
	/// The second argument marks the export as shared: true gives one instance, false a new one per
	/// call.
	/// </summary>
	[DYMOExport(typeof(ISharedContract), true)]
	public class SharedExport : ISharedContract
	{
	}

	[DYMOExport(typeof(INewEachTimeContract), false)]
	public class NewEachTimeExport : INewEachTimeContract
	{
	}

	public class ServiceLocatorTests
	{
		private static readonly ServiceLocator Locator = ServiceLocator.Instance;

		[Fact]
		public void ASharedExportGivesEveryCallerTheSameInstance()
		{
			Assert.Same(Locator.CreateServiceFromInterface<ISharedContract>().Value, Locator.CreateTypeFromInterface<ISharedContract>());
		}

		[Fact]
		public void AnUnsharedExportGivesANewInstanceEachTime()
		{
			INewEachTimeContract first = Locator.CreateTypeFromInterface<INewEachTimeContract>();
			Assert.IsType<NewEachTimeExport>(first);
			Assert.NotSame(first, Locator.CreateServiceFromInterface<INewEachTimeContract>().Value);
		}

		[Fact]
		public void AContractWithNoExportThrowsNamingIt()
		{
			InvalidOperationException ex = Assert.Throws<InvalidOperationException>(() => Locator.CreateServiceFromInterface<IUnexportedContract>());
			Assert.Contains(typeof(IUnexportedContract).FullName, ex.Message);
		}
	}
}
