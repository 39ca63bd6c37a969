// Stand-in for Xam.Plugin.Media: the camera asks the device which image file is in front of the lens; the gallery is sdcard/Pictures.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.Media.Abstractions
{
	public class StoreCameraMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
		public bool SaveToAlbum { get; set; }
	}

	public class MediaFile : IDisposable
	{
		public MediaFile(string path) { Path = path; }
		public string Path { get; }
		public Stream GetStream() => File.OpenRead(Path);
		public void Dispose() { }
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static DeviceMedia Current { get; } = new DeviceMedia();
	}

	public class DeviceMedia
	{
		static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
		static string Pictures => Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Pictures");

		/// <summary>
		/// These three always report true here, whatever the machine, whereas the real plugin
		/// reports what the phone's camera and gallery actually support.
		/// </summary>
		public bool IsCameraAvailable => true;
		public bool IsTakePhotoSupported => true;
		public bool IsPickPhotoSupported => true;

		public Task<bool> Initialize() => Task.FromResult(true);

		public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			string path = await DeviceDialogs.Ask("Fotocamera", "Quale immagine c'è davanti all'obiettivo? Scrivi il percorso del file.", "Annulla", null, null, freeText: true);
			if (path == "Annulla" || !File.Exists(path))
				return null;
			if (options.SaveToAlbum)
			{
				string album = Directory.CreateDirectory(Path.Combine(Pictures, options.Directory)).FullName;
				File.Copy(path, Path.Combine(album, options.Name + ".jpg"), true);
			}
			return CacheCopy(path);
		}

		public async Task<MediaFile> PickPhotoAsync()
		{
			string[] images = Directory.Exists(Pictures)
				? Directory.GetFiles(Pictures, "*", SearchOption.AllDirectories)
					.Where(f => imageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
					.Select(f => Path.GetRelativePath(Pictures, f)).Order().ToArray()
				: new string[0];
			string chosen = await DeviceDialogs.Ask("Galleria", "Scegli un'immagine", "Annulla", null, images);
			return images.Contains(chosen) ? CacheCopy(Path.Combine(Pictures, chosen)) : null;
		}

		// The app gets its own copy, which it deletes once read.
		static MediaFile CacheCopy(string path)
		{
			string copy = Path.Combine(Android.App.Application.Context.CacheDir.AbsolutePath, Guid.NewGuid().ToString("N") + Path.GetExtension(path));
			File.Copy(path, copy);
			return new MediaFile(copy);
		}
	}
}
