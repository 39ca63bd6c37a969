/*
 * Starts the Android app: the launcher SplashActivity, shown with the Splash theme, immediately
 * opens MainActivity, which initializes Xamarin.Forms and loads the shared App.
 */
using Android.App;
using Android.Content.PM; 
using Android.OS;


namespace Radiatori.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation changes here makes Android deliver rotation to the
    /// running activity instead of recreating it and reloading App.
    /// </summary>
    [Activity(Label = "Rilievo Radiatori", Icon = "@drawable/Icon", Theme = "@style/AppTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }

    /// <summary>
    /// NoHistory keeps the splash off the back stack, so Back from MainActivity does not return to
    /// it.
    /// </summary>
    [Activity(Label = "Rilievo Radiatori", Icon = "@drawable/Icon", Theme = "@style/Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            StartActivity(typeof(MainActivity));
        }
    }

}
