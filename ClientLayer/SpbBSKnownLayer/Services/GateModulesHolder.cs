using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ClientLoader;

namespace SpbBSKnownLayer.Services
{
	/// <summary>
	/// Gives the client-side module of a gateway by its type name (GatewayTable.typeName, a full type
	/// name such as "CalraNor.GatewayModule"). The module is created once per process with its
	/// parameterless constructor and kept; callers cast it to CommonLib.IGateWorker. The type is looked
	/// for in the loaded assemblies, then in the DLLs of the install folder (where gateway plug-ins lie).
	/// The module gets the program's host through its InitComponents(IBSHost): the host is the main window, which
	/// the data cache has as its sync control.
	/// </summary>
	public class GateModulesHolder
	{
		private static readonly Dictionary<string, object> _modules = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The host each module was initialised with.</summary>
		private static readonly Dictionary<object, Control> _hosts = new Dictionary<object, Control>();

		/// <summary>
		/// The module for the type name, or null when no such type is found.
		/// </summary>
		public object GetClientMainModuleObject(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
				return null;
			object module;
			lock (_modules)
			{
				if (!_modules.TryGetValue(typeName, out module))
				{
					Type type = FindType(typeName);
					if (type == null)
						return null;
					module = Activator.CreateInstance(type);
					_modules[typeName] = module;
				}
			}
			InitComponents(module);
			return module;
		}

		/// <summary>
		/// Calls the module's InitComponents with the host on the host's thread, once per host (again after a new
		/// main window); before the data cache exists, or when its sync control is no host, the module waits.
		/// </summary>
		private static void InitComponents(object module)
		{
			Control host = ClientDataCache.Instance == null ? null : ClientDataCache.Instance.DataCache.SyncControl;
			MethodInfo init = module.GetType().GetMethod("InitComponents");
			if (host == null || host.IsDisposed || init == null || init.GetParameters().Length != 1
				|| !init.GetParameters()[0].ParameterType.IsInstanceOfType(host))
				return;
			lock (_modules)
			{
				Control done;
				if (_hosts.TryGetValue(module, out done) && done == host)
					return;
				_hosts[module] = host;
			}
			try
			{
				if (host.InvokeRequired)
					host.Invoke(new MethodInvoker(delegate { init.Invoke(module, new object[] { host }); }));
				else
					init.Invoke(module, new object[] { host });
			}
			catch (TargetInvocationException ex)
			{
				lock (_modules)
					_hosts.Remove(module);
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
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
