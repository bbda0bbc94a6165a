using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Tests.Shared
{
	/// <summary>
	/// Points Mono's registry at a sandbox for the tests. Mono reads MONO_REGISTRY_PATH (HKLM) and
	/// HOME (HKCU at $HOME/.mono/registry) only when the process starts, so its two stores are
	/// pointed at the sandbox as well; call this before any key is opened.
	/// </summary>
	static class RegistrySandbox
	{
		public static void Use(string hklm, string home)
		{
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", hklm);
			Environment.SetEnvironmentVariable("HOME", home);
			Type handler = typeof(Registry).Assembly.GetType("Microsoft.Win32.KeyHandler", true);
			handler.GetField("machine_store", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, hklm);
			handler.GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Path.Combine(home, ".mono/registry"));
		}
	}
}
