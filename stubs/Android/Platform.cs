// Stand-in for Mono.Android (the members the app calls) and the Xamarin.Forms Android platform (Forms.Init, FormsApplicationActivity).
using System;
using System.IO;
using System.Linq;

namespace Android.App
{
	public static class Application
	{
		internal static readonly string Dir;
		public static Android.Content.Context Context { get; }

		static Application()
		{
			var dir = System.Environment.GetEnvironmentVariable("DEVICE_DIR");
			Dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "device" : dir);
			Directory.CreateDirectory(Path.Combine(Dir, "sdcard"));
			Directory.CreateDirectory(Path.Combine(Dir, "cache"));
			// HOME in the device: isolated storage is HOME/.local/share, SpecialFolder.Personal HOME/Documents (it must exist).
			string home = Path.Combine(Dir, "data");
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			System.Environment.SetEnvironmentVariable("HOME", home);
			foreach (var v in new[] { "XDG_DATA_HOME", "XDG_CONFIG_HOME", "XDG_DOCUMENTS_DIR" })
				System.Environment.SetEnvironmentVariable(v, null);
			Context = new Android.Content.Context();
		}
	}

	public class Activity : Android.Content.Context
	{
		protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
		internal void Create() => OnCreate(null);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label, Icon, Theme;
		public bool MainLauncher, NoHistory;
		public Android.Content.PM.ConfigChanges ConfigurationChanges;
	}
}

namespace Android.Content
{
	public class Context
	{
		public Java.IO.File CacheDir => new Java.IO.File(Path.Combine(Android.App.Application.Dir, "cache"));
		public AssetManager Assets { get; } = new AssetManager();
		/// <summary>
		/// Creates the activity and runs its OnCreate at once with a null bundle, not through an
		/// Intent and the system's activity lifecycle as on Android.
		/// </summary>
		public void StartActivity(Type type) => ((Android.App.Activity)Activator.CreateInstance(type)).Create();
	}

	public class AssetManager
	{
		public Stream Open(string name) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", name));
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

	public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.OS
{
	public class Bundle { }

	public enum BuildVersionCodes { M = 23 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Always API level 23 (M) in this stub, whereas on a phone this reports the device's
			/// own API level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
		}
	}

	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(Android.App.Application.Dir, "sdcard"));
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Camera = "android.permission.CAMERA";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}

namespace Android.Support.V4.Content
{
	using Android.Content.PM;

	public static class ContextCompat
	{
		// DEVICE_DENY: comma-separated permission names the user has refused.
		public static Permission CheckSelfPermission(Android.Content.Context context, string permission) =>
			(System.Environment.GetEnvironmentVariable("DEVICE_DENY") ?? "").Split(',', StringSplitOptions.TrimEntries).Contains(permission)
				? Permission.Denied : Permission.Granted;
	}
}

namespace Java.IO
{
	public class File
	{
		public File(string path) { AbsolutePath = Path.GetFullPath(path); }
		public File(File dir, string name) : this(Path.Combine(dir.AbsolutePath, name)) { }

		public string AbsolutePath { get; }

		public bool Mkdirs()
		{
			bool existed = Directory.Exists(AbsolutePath);
			Directory.CreateDirectory(AbsolutePath);
			return !existed;
		}
	}
}

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static global::Android.Content.Context Context { get; private set; }
		/// <summary>
		/// Only records the activity as Context; the real Forms.Init also sets up the platform's
		/// renderers and services.
		/// </summary>
		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) => Context = activity;
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : global::Android.App.Activity
	{
		protected void LoadApplication(Xamarin.Forms.Application application) => Xamarin.Forms.Application.Current = application;
	}
}
