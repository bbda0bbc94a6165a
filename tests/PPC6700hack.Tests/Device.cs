using System;
using System.IO;
using Microsoft.Win32;
using Tests.Shared;
using Xunit;

// The forms share the registry and the call log, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PPC6700hack.Tests
{
	/// <summary>
	/// A sandboxed device: both registry hives and the device stand-in's call log in a temporary folder.
	/// </summary>
	static class Device
	{
		static readonly string root = Path.Combine(Path.GetTempPath(), "PPC6700hack.Tests-" + Guid.NewGuid().ToString("N"));
		public static readonly string Log = Path.Combine(root, "wince.log");

		static Device()
		{
			string hklm = Path.Combine(root, "hklm");
			string home = Path.Combine(root, "home");
			Directory.CreateDirectory(root);
			RegistrySandbox.Use(hklm, home);
			Environment.SetEnvironmentVariable("WINCE_LOG", Log);
			Registry.LocalMachine.CreateSubKey("Sandbox").Close();
			Registry.CurrentUser.CreateSubKey("Sandbox").Close();
			if (!Directory.Exists(Path.Combine(hklm, "LocalMachine/sandbox"))
				|| !Directory.Exists(Path.Combine(home, ".mono/registry/CurrentUser/sandbox")))
				throw new InvalidOperationException("the registry is not sandboxed");
		}

		/// <summary>Empties both hives and the call log.</summary>
		public static void Fresh()
		{
			foreach (RegistryKey hive in new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser })
				foreach (string name in new string[] { "Software", "Comm", "ControlPanel", "System" })
					hive.DeleteSubKeyTree(name, false);
			File.Delete(Log);
		}

		public static object Get(RegistryKey hive, string key, string name)
		{
			using (RegistryKey k = hive.OpenSubKey(key))
				return k == null ? null : k.GetValue(name);
		}

		public static void Set(RegistryKey hive, string key, string name, object value)
		{
			using (RegistryKey k = hive.CreateSubKey(key))
				k.SetValue(name, value);
		}
	}
}
