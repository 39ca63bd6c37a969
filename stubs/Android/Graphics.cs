// Stand-in for Android.Graphics (BitmapFactory, Bitmap): decoding, scaling and JPEG compression handed on to SkiaSharp.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public static class BitmapFactory
	{
		public class Options
		{
			public bool InJustDecodeBounds, InPurgeable;
			public int OutWidth, OutHeight;
		}

		// As on Android: bounds only → null; data that is no image → null, OutWidth/OutHeight -1.
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			using var codec = SKCodec.Create(new MemoryStream(data, offset, length));
			if (opts != null)
			{
				opts.OutWidth = codec?.Info.Width ?? -1;
				opts.OutHeight = codec?.Info.Height ?? -1;
			}
			return codec == null || opts?.InJustDecodeBounds == true ? null : new Bitmap(SKBitmap.Decode(codec));
		}
	}

	public class Bitmap
	{
		public enum CompressFormat { Jpeg }

		readonly SKBitmap bitmap;

		internal Bitmap(SKBitmap bitmap) { this.bitmap = bitmap; }

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
			new Bitmap(src.bitmap.Resize(new SKImageInfo(dstWidth, dstHeight),
				filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : SKSamplingOptions.Default));

		public bool Compress(CompressFormat format, int quality, Stream stream) => bitmap.Encode(stream, SKEncodedImageFormat.Jpeg, quality);

		public void Recycle() => bitmap.Dispose();
	}
}
