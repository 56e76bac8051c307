/*
 * Application subclass that initialises the current-activity plugin with the application object
 * when the process starts.
 */
using System;
using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace elevesTel.Droid
{
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) :base(handle, transfer) { }

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this);
        }
    }

}
