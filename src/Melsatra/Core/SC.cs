using System;
using System.Collections.Generic;

namespace Melsatra
{
	/// <summary>
	/// Service container: one shared instance per registered type, looked up by that type.
	/// </summary>
	public static class SC
	{
		private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

		/// <summary>
		/// Registers the instance under T; a later registration under the same T replaces it.
		/// </summary>
		public static void Register<T>(T instance)
		{
			_services[typeof(T)] = instance;
		}

		/// <summary>
		/// Throws InvalidOperationException when nothing is registered under T.
		/// </summary>
		public static T Resolve<T>()
		{
			T service;
			if (!TryResolve(out service))
			{
				throw new InvalidOperationException("Service not registered: " + typeof(T).FullName);
			}
			return service;
		}

		public static bool TryResolve<T>(out T service)
		{
			object instance;
			bool found = _services.TryGetValue(typeof(T), out instance);
			service = found ? (T)instance : default(T);
			return found;
		}

		/// <summary>
		/// Forgets every registration, so a new game can register its own services.
		/// </summary>
		public static void Clear()
		{
			_services.Clear();
		}
	}
}
