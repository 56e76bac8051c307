// Stand-in for the Android bindings (Android.*, Java.*) that the Android head calls: each member
// does the device's part on the stand-in device (Appareil).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }

    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string msg) => Console.WriteLine($"D/{tag}: {msg}");
        public static void Info(string tag, string msg) => Console.WriteLine($"I/{tag}: {msg}");
        public static void Error(string tag, string msg) => Console.WriteLine($"E/{tag}: {msg}");
    }
}

namespace Java.IO
{
    public class File
    {
        public string AbsolutePath { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public class PersistableBundle { }

    public interface IBinder { }

    public enum BuildVersionCodes { O = 26, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Android.App.Appareil.Courant.Sdk;
        }
    }
}

namespace Android.Content.PM
{
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        /// <summary>
        /// The type argument is ignored, so every call gives the same files folder of the device.
        /// Android gives a subfolder named for the type when one is passed.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File { AbsolutePath = Directory.CreateDirectory(Path.Combine(Android.App.Appareil.Courant.Dossier, "files")).FullName };

        /// <summary>
        /// Any name other than the notification service gives null here. Android returns the
        /// matching system service.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? Android.App.Appareil.Courant.Notifications : null;

        public Permission CheckSelfPermission(string permission) => Android.App.Appareil.Courant.Permissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        public void StartActivity(Intent intent) => Android.App.Appareil.Courant.Lancer(intent);

        public void StartService(Intent intent) => Android.App.Appareil.Courant.DemarrerService(intent);

        public void StopService(Intent intent) => Android.App.Appareil.Courant.ArreterService(intent);
    }

    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class Intent
    {
        public Intent(Context context, Type type) { Classe = type; }

        public Type Classe { get; }

        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Flags are dropped, so ClearTop has no effect here. Android finishes the activities above
        /// the target on its task.
        /// </summary>
        public void AddFlags(ActivityFlags flags) { }

        public void PutExtra(string name, string value) => Extras[name] = value;

        public override string ToString() => Classe.Name + " " + string.Join(" ", Extras);
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class ApplicationAttribute : Attribute { }

    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application : Context
    {
        public Application(IntPtr handle, JniHandleOwnership transfer) { }

        public static Context Context => Appareil.Courant.Application;

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }

        internal void Demarrer()
        {
            // This runs OnCreate with a null bundle and then OnResume. Android also calls OnStart
            // between them, and this stub's Activity has no OnStart.
            OnCreate(null);
            OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) { }

        protected virtual void OnResume() { }

        /// <summary>
        /// The body is empty here, while Android's default finishes the activity.
        /// </summary>
        public virtual void OnBackPressed() { }

        public void RequestPermissions(string[] permissions, int requestCode) => Appareil.Courant.DemanderPermissions(this, permissions, requestCode);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public enum StartCommandResult { Sticky = 1 }

    public enum StartCommandFlags { Redelivery = 1 }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy() { }
    }

    public class AlertDialog
    {
        string titre, message;
        readonly Dictionary<string, EventHandler<DialogClickEventArgs>> boutons = new Dictionary<string, EventHandler<DialogClickEventArgs>>();

        /// <summary>
        /// Appuie sur le bouton qui porte ce texte, ce qui ferme le dialogue
        /// </summary>
        internal void Appuyer(string texte)
        {
            if (boutons.TryGetValue(texte, out var action))
            {
                Appareil.Courant.Dialogue = null;
                action(this, new DialogClickEventArgs());
            }
        }

        public override string ToString() => $"Dialogue « {titre} » : {message} [{string.Join("] [", boutons.Keys)}]";

        public class Builder
        {
            readonly AlertDialog dialogue = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialogue.boutons[text] = handler;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialogue.message = message;
                return this;
            }

            public Builder SetTitle(string title)
            {
                dialogue.titre = title;
                return this;
            }

            public AlertDialog Show()
            {
                Appareil.Courant.Dialogue = dialogue;
                Console.WriteLine(dialogue);
                return dialogue;
            }
        }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }

        public string Id { get; }
        public string Description { get; set; }
    }

    public class Notification
    {
        public string ChannelId, Title, Text;
        public PendingIntent ContentIntent;

        public override string ToString() => $"[{ChannelId}] {Title} : {Text} -> {ContentIntent?.Intent}";
    }

    public class NotificationManager
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Shown { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            Channels[channel.Id] = channel;
            Console.WriteLine("appareil: canal créé " + channel.Id);
        }

        /// <summary>
        /// Affiche la notification à la place de celle du même id, si son canal existe (API 26) et si
        /// POST_NOTIFICATIONS est accordée (API 33)
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            if ((Build.VERSION.SdkInt >= BuildVersionCodes.O && !Channels.ContainsKey(notification.ChannelId))
                || (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && !Appareil.Courant.Permissions.Contains(Manifest.Permission.PostNotifications)))
            {
                Console.WriteLine("appareil: notification non affichée " + notification);
                return;
            }
            Shown[id] = notification;
            Console.WriteLine($"appareil: notification {id} {notification}");
        }
    }

    public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000 }

    public class PendingIntent
    {
        /// <summary>
        /// Entries are keyed by request code alone. Android also matches the intent's component,
        /// action and data, so two different activities under one code get two pending intents
        /// there but share one here.
        /// </summary>
        static readonly Dictionary<int, PendingIntent> existants = new Dictionary<int, PendingIntent>();

        public Intent Intent { get; private set; }

        /// <summary>
        /// Comme Android : celui du même code resert, avec ses extras, sauf avec UpdateCurrent
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            existants.TryGetValue(requestCode, out var attente) && !flags.HasFlag(PendingIntentFlags.UpdateCurrent) ? attente : existants[requestCode] = new PendingIntent { Intent = intent };
    }
}
