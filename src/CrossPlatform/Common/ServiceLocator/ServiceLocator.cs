/*
 * Maps a contract type to the class that carries a DYMOExport attribute for it, then creates
 * instances by reflection through a parameterless constructor. The export lookup runs as soon as
 * the Lazy is made, so an unknown contract throws right away, while construction waits until Value
 * is read. One lock guards the export table, the set of scanned assemblies and the shared
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
	/// <summary>
	/// Finds the classes marked with DYMOExport in the loaded assemblies and creates them
	/// by the contract they export.
	/// </summary>
	public class ServiceLocator
	{
		private static readonly ServiceLocator _instance = new ServiceLocator();

		private readonly object _lock = new object();
		private readonly Dictionary<Type, Export> _exports = new Dictionary<Type, Export>();
		private readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();
		private readonly Dictionary<Type, object> _sharedInstances = new Dictionary<Type, object>();

		public static ServiceLocator Instance { get { return _instance; } }

		private ServiceLocator()
		{
		}

		/// <summary>
		/// The service for T, created on first use of Value: the shared instance, or a new one.
		/// </summary>
		public Lazy<T> CreateServiceFromInterface<T>()
		{
			Export export = FindExport(typeof(T));
			if (export.Shared)
			{
				return new Lazy<T>(() => (T)GetShared(export), true);
			}
			return new Lazy<T>(() => (T)Activator.CreateInstance(export.Implementation), true);
		}

		/// <summary>
		/// The instance for T: the shared instance, or a new one.
		/// </summary>
		public T CreateTypeFromInterface<T>()
		{
			return CreateServiceFromInterface<T>().Value;
		}

		private object GetShared(Export export)
		{
			lock (_lock)
			{
				object instance;
				// Shared instances are keyed by contract, so two contracts exported by the same
				// class get separate instances.
				if (!_sharedInstances.TryGetValue(export.Contract, out instance))
				{
					instance = Activator.CreateInstance(export.Implementation);
					_sharedInstances[export.Contract] = instance;
				}
				return instance;
			}
		}

		private Export FindExport(Type contract)
		{
			lock (_lock)
			{
				Export export;
				if (!_exports.TryGetValue(contract, out export))
				{
					// Assemblies may have loaded since the last look.
					Scan();
					// A contract still unknown after a fresh scan throws, and nothing is cached
					// for it, so the next request scans again.
					if (!_exports.TryGetValue(contract, out export))
					{
						throw new InvalidOperationException("No class is exported for the contract " + contract.FullName + ".");
					}
				}
				return export;
			}
		}

		private void Scan()
		{
			List<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null)
			{
				// Assemblies referenced by the entry assembly are loaded too, so that exports in
				// assemblies not yet loaded can be found. A load failure is logged and skipped.
				foreach (AssemblyName reference in entry.GetReferencedAssemblies())
				{
					try
					{
						assemblies.Add(Assembly.Load(reference));
					}
					catch (Exception ex)
					{
						DYMOLog.Error(ex);
					}
				}
			}

			foreach (Assembly assembly in assemblies.Distinct())
			{
				// Each assembly is scanned at most once, and dynamic assemblies are never scanned.
				if (assembly.IsDynamic || !_scanned.Add(assembly))
					continue;

				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					// When some types fail to load, the types that did load are still scanned.
					types = ex.Types.Where(t => t != null).ToArray();
				}

				foreach (Type type in types)
				{
					if (!type.IsClass || type.IsAbstract)
						continue;
					foreach (DYMOExportAttribute attribute in type.GetCustomAttributes<DYMOExportAttribute>(false))
					{
						// The first class found for a contract wins, and later exports of it are
						// ignored, so the result depends on assembly and type order.
						if (!_exports.ContainsKey(attribute.Contract))
						{
							_exports[attribute.Contract] = new Export(attribute.Contract, type, attribute.Shared);
						}
					}
				}
			}
		}

		private class Export
		{
			public Export(Type contract, Type implementation, bool shared)
			{
				Contract = contract;
				Implementation = implementation;
				Shared = shared;
			}

			public Type Contract { get; }

			public Type Implementation { get; }

			public bool Shared { get; }
		}
	}
}
