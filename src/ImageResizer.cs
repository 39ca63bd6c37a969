/*
 * Reads image dimensions and produces resized JPEG bytes using Android's BitmapFactory and Bitmap.
 * The public ImageSize and ResizeImage delegate to the Android versions. Both methods log
 * exceptions through LogManager and return a fallback instead of throwing: Size.Zero for the size,
 * null for the resize.
 */
using RilievoRadiatori.Core.Utils;
using System;
using System.IO;
using Xamarin.Forms;

namespace Radiatori
{
    public static class ImageResizer
    {
        static ImageResizer()
        {
        }

        // calls platform specific resize function
        public static Size ImageSize(byte[] imageData)
        {
            return ImageSizeAndroid(imageData);
        }
        // calls platform specific resize function
        public static byte[] ResizeImage(byte[] imageData, double width, double height)
        {
            return ResizeImageAndroid(imageData, width, height);
        }


        //
        // Android version of resize function
        //
        public static Size ImageSizeAndroid(byte[] imageData)
        {
            Size result = Size.Zero;
            try
            {
                // Get the dimensions of the original bitmap
                var options = new Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
                // With InJustDecodeBounds set, only the header is read, so OutWidth and OutHeight
                // are filled without allocating pixel memory.
                Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
                int originalWidth = options.OutWidth;
                int originalHeight = options.OutHeight;
                result = new Size(originalWidth, originalHeight);
            }
            catch (Exception exc)
            {
                LogManager.AddRow("ImageSizeAndroid error: " + exc.Message);
            }
            return result;
        }

        public static byte[] ResizeImageAndroid(byte[] imageData, double width, double height)
        {
            try
            {
                // Load the bitmap
                Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
                options.InPurgeable = true;
                Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
                // The target size is taken exactly after truncating the doubles, so the aspect
                // ratio is kept only if the caller computed matching values. The final true
                // enables filtering for smoother scaling.
                Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, true);

                // Recycle frees the native pixel memory of the full-size bitmap right away,
                // instead of waiting for garbage collection.
                originalImage.Recycle();

                using (MemoryStream ms = new MemoryStream())
                {
                    // The output is JPEG at quality 40, which trades detail for small size
                    // whatever the input format was.
                    resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 40, ms);

                    resizedImage.Recycle();

                    return ms.ToArray();
                }
            }
            catch (Exception exc)
            {
                LogManager.AddRow("ResizeImageAndroid error: " + exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns a power-of-two sample factor that keeps both decoded dimensions at least the
        /// requested size. Example: a 4000x3000 image with a 1000x750 request has halves of
        /// 2000x1500. The factor goes from 1 to 2, then stops because 2000/2 is not greater than
        /// 1000, so it returns 2.
        /// </summary>
        private static int calculateInSampleSize(
            Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Double inSampleSize while both halved dimensions stay larger
                // than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }
    }
}
