// Stand-in for the Android libraries that the Android head calls and that no package serves here:
// AndroidX, Play services, Firebase, Xamarin.Essentials.Platform, Plugin.CurrentActivity,
// Plugin.Permissions and Xamarin.Forms' Android platform; each works on the stand-in device (Appareil).
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }

    public static class AppCompatDelegate
    {
        public const int ModeNightNo = 1;

        public static int DefaultNightMode { get; set; }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }

    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            /// <summary>
            /// The icon is dropped, so a notification without one is still shown here. Android
            /// refuses to post a notification that has no valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            /// <summary>
            /// This is ignored here. On Android it makes a tap on the notification also remove it.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManager From(Context context) => (NotificationManager)context.GetSystemService(Context.NotificationService);
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => Appareil.Courant.PlayServices ? ConnectionResult.Success : ConnectionResult.ServiceMissing;

        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;

        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.ServiceMissing ? "SERVICE_MISSING" : errorCode.ToString();
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>
    /// Tâche que le service achève plus tard, sur le thread principal
    /// </summary>
    public class Task
    {
        internal readonly System.Threading.Tasks.TaskCompletionSource<object> Fin = new System.Threading.Tasks.TaskCompletionSource<object>();
    }

    public static class TasksClass
    {
        /// <summary>
        /// This blocks until the device's main thread completes the task, so a call made on that
        /// thread waits forever, where Google's Tasks.Await throws. A null result is taken as
        /// failure and gives InvalidOperationException instead of an ExecutionException.
        /// </summary>
        public static object Await(Task task) => task.Fin.Task.Result ?? throw new InvalidOperationException("La tâche a échoué");
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>
        /// Le jeton de l'appareil, qui ne s'obtient pas sans Play services
        /// </summary>
        public Android.Gms.Tasks.Task GetToken()
        {
            var tache = new Android.Gms.Tasks.Task();
            Appareil.Poster(() => tache.Fin.SetResult(Appareil.Courant.PlayServices ? Appareil.Courant.Jeton : null));
            return tache;
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        public RemoteMessage(Notification notification, IDictionary<string, string> data)
        {
            this.notification = notification;
            Data = data;
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notification;

        public class Notification
        {
            public Notification(string body) { Body = body; }

            public string Body { get; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent) => null;

        public virtual void OnNewToken(string token) { }

        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        // Termine les demandes d'Essentials en attente : l'application n'en fait aucune
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        // Suivent l'activité courante pour le plugin : l'application ne la lui demande pas
        public void Init(Android.App.Application application) { }

        public void Init(Activity activity, Bundle bundle) { }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        // Termine les demandes du plugin en attente : l'application n'en fait aucune
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Only records the application for the device's commands, so nothing is rendered. The real
        /// activity shows the application's MainPage.
        /// </summary>
        protected void LoadApplication(Xamarin.Forms.Application application) => Appareil.Courant.FormsApplication = application;
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Branche Xamarin.Forms sur l'appareil : thread principal, assemblies et ressources système
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new ServicesAppareil();
            DependencyService.Register<ISystemResourcesProvider, ServicesAppareil>();
        }
    }

    class ServicesAppareil : IPlatformServices, ISystemResourcesProvider
    {
        public bool IsInvokeRequired => !Appareil.SurThreadPrincipal;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light, while the real platform follows the system's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Appareil.Poster(action);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        /// <summary>
        /// This member and all below it throw NotSupportedException. The Android platform services
        /// of Xamarin.Forms create tickers, hash, size fonts, run timers, open links and quit
        /// instead.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public System.Threading.Tasks.Task<System.IO.Stream> GetStreamAsync(Uri uri, System.Threading.CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}
