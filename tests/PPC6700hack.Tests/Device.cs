using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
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
			// Mono reads HOME (HKCU at $HOME/.mono/registry) only when the process starts, so the
			// stores themselves are pointed at the sandbox before any key is opened.
			string hklm = Path.Combine(root, "hklm");
			string home = Path.Combine(root, "home");
			Directory.CreateDirectory(root);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", hklm);
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("WINCE_LOG", Log);
			Type handler = typeof(Registry).Assembly.GetType("Microsoft.Win32.KeyHandler", true);
			handler.GetField("machine_store", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, hklm);
			handler.GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Path.Combine(home, ".mono/registry"));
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
