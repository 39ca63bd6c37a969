// Test helper: runs the app on the device stand-in as the launcher does, with a script of console commands.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Radiatori.Tests
{
	static class Phone
	{
		/// <summary>
		/// The directory depends on the process id, so separate test processes don't share device
		/// state. Within one process, tests run one at a time because they all share this storage
		/// and the environment variables.
		/// </summary>
		public static readonly string Dir = Path.Combine(Path.GetTempPath(), "radiatori-tests-" + Environment.ProcessId);

		static Phone()
		{
			// DEVICE_DIR has to be set before Application.Context is first touched, which the next
			// line forces when the class is first used.
			Environment.SetEnvironmentVariable("DEVICE_DIR", Dir);
			_ = Android.App.Application.Context;
		}

		public static string Sdcard => Path.Combine(Dir, "sdcard");
		public static string Outbox => Path.Combine(Dir, "outbox");
		public static IsolatedStorageFile Storage => IsolatedStorageFile.GetUserStoreForApplication();

		// A phone with no saved condomini, a mail account (outbox) and every permission granted.
		public static void Reset()
		{
			foreach (string f in Storage.GetFileNames())
				Storage.DeleteFile(f);
			foreach (string d in new[] { Sdcard, Outbox })
				if (Directory.Exists(d))
					Directory.Delete(d, true);
			Directory.CreateDirectory(Sdcard);
			Directory.CreateDirectory(Outbox);
			// Clears any permission denied by a previous test.
			Environment.SetEnvironmentVariable("DEVICE_DENY", null);
			// The files were just deleted, so this empties the in-memory list of condomini.
			Condominio.loadCondomini();
		}

		// Starts the app (SplashActivity), runs the commands, quits; returns what the screen showed.
		public static string Run(params string[] commands)
		{
			var output = new StringWriter();
			int code = Android.DeviceConsole.Run(() => Android.App.Application.Context.StartActivity(typeof(Droid.SplashActivity)),
				new StringReader(string.Join("\n", commands) + "\nquit\n"), output);
			Assert.True(code == 0, output.ToString());
			return output.ToString();
		}

		// The screen printed after the last command.
		public static string Last(string output)
		{
			// The result starts at the last command's own prompt line: "…\n> tap X\nscreen\n>
			// quit" gives "> tap X\nscreen\n".
			string shown = output.Substring(0, output.LastIndexOf("\n> quit", StringComparison.Ordinal));
			return shown.Substring(shown.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);
		}
	}
}
