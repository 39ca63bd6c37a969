/*
 * Checks, without requesting, whether the camera and external storage permissions are granted at
 * runtime. Below API 23 (Marshmallow), permissions are granted at install, so both checks return
 * true there.
 */
using Android.OS;
using Android.Support.V4.Content;
using Android.Content;
using Android.Content.PM;
using Android.App;

namespace Radiatori
{
    class PermissionsManager
    {
        public static bool CheckCamera()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                // Pre-Marshmallow
                return true;
            }

            // The check uses the application context, so it can be called without an Activity.
            if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.Camera) == Permission.Granted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckStorage()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                // Pre-Marshmallow
                return true;
            }
            // Storage counts as granted only when both read and write permissions are granted.
            if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted
                && ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
