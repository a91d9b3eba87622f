using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SpbBSKnownLayer.Services
{
	/// <summary>
	/// Gives the client-side module of a gateway by its type name (GatewayTable.typeName, a full type
	/// name such as "CalraNor.GatewayModule"). The module is created once per process with its
	/// parameterless constructor and kept; callers cast it to CommonLib.IGateWorker. The type is looked
	/// for in the loaded assemblies, then in the DLLs of the install folder (where gateway plug-ins lie).
	/// </summary>
	public class GateModulesHolder
	{
		private static readonly Dictionary<string, object> _modules = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The module for the type name, or null when no such type is found.
		/// </summary>
		public object GetClientMainModuleObject(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
				return null;
			lock (_modules)
			{
				object module;
				if (!_modules.TryGetValue(typeName, out module))
				{
					Type type = FindType(typeName);
					if (type == null)
						return null;
					module = Activator.CreateInstance(type);
					_modules[typeName] = module;
				}
				return module;
			}
		}

		private static Type FindType(string typeName)
		{
			Type type = Type.GetType(typeName, false, true);
			if (type != null)
				return type;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typeName, false, true);
				if (type != null)
					return type;
			}
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in Directory.GetFiles(folder, "*.dll"))
			{
				try
				{
					type = Assembly.LoadFrom(file).GetType(typeName, false, true);
				}
				catch (BadImageFormatException)
				{
					continue; // not a .NET assembly
				}
				catch (IOException)
				{
					continue; // it or an assembly it needs cannot be loaded
				}
				catch (TypeLoadException)
				{
					continue;
				}
				if (type != null)
					return type;
			}
			return null;
		}
	}
}
