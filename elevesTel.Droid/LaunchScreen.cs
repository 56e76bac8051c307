/*
 * Acts as the app's launcher entry, showing the launch-screen theme, then on each resume starts
 * MainActivity from a background task.
 */
using Android.App;
using Android.OS;
using Android.Util;
using Android.Content;

using AndroidX.AppCompat.App;
using System.Threading.Tasks;


namespace elevesTel.Droid
{
    [Activity(Theme = "@style/MainTheme.LaunchScreen", MainLauncher = true, NoHistory = true, Icon = "@mipmap/icon", Label = "Sarool")]
    public class LaunchScreen : AppCompatActivity
    {
        static readonly string TAG = "IXDEDOR-LaunchScreen";

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            Log.Debug(TAG, "LaunchScreen.OnCreate");
        }

        protected override void OnResume()
        {
            base.OnResume();
            Log.Debug(TAG, "LaunchScreen.OnResume");

            // Run as a separate task so OnResume returns at once; SimulateStartup then runs on a
            // pool thread.
            Task startupWork = new Task(SimulateStartup);
            startupWork.Start();
        }

        void SimulateStartup()
        {
            Log.Debug(TAG, "LaunchScreen.SimulateStartup");

            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }

        /// <summary>
        /// Left empty so the back button does nothing while this screen shows.
        /// </summary>
        public override void OnBackPressed() { }
    }
}
