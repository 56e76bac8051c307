using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Android.Content;
using Android.Util;
using elevesTel.Models;
using System;
using Android.Gms.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using elevesTel.Models.TelechargementEnArrierePlan;
using Xamarin.Forms.Platform.Android;

namespace elevesTel.Droid
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so OnCreate and its
    /// subscriptions do not run again on rotation.
    /// </summary>
    [Activity(Label = "Sarool", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, Exported = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        static readonly string TAG = "IXDEDOR-MainActivity";

        /// <summary>
        /// The same ID is used by the notification builder in MyFirebaseIIDService. Both must
        /// change together.
        /// </summary>
        internal static readonly string CHANNEL_ID = "fr_ixdedor_sarool";
        /// <summary>
        /// Used both as the notification id and as the PendingIntent request code.
        /// </summary>
        internal static readonly int NOTIFICATION_ID = 1000;

        /// <summary>
        /// Written by LogUnhandledException and read by DisplayCrashReport. Both build the path
        /// from the same MyDocuments folder.
        /// </summary>
        const string ERROR_FILE_NAME = "IXDEDOR-Erreur.log";

        // Méthode appelée au chargement de l'application
        [System.Security.SecuritySafeCritical]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Capture les exceptions non gérées par l'application.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            // Capture les erreurs non gérées hors du thread principal.
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            // Forms.Init must run before LoadApplication.
            Xamarin.Forms.Forms.Init(this, bundle);

            // Désactive le mode Nuit
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;

            // Affiche le message d'erreur s'il existe
            DisplayCrashReport();

            // Initialisation des fonctions liées à l'UI
            Xamarin.Essentials.Platform.Init(this, bundle);

            // Pour la gestion de la caméra
            CrossCurrentActivity.Current.Init(this, bundle);

            // Tests de l'existence GoogleService (utile pour Lite)
            if (IsPlayServicesAvailable())
            {
                // Crée le canal d'envoi des notifications (le canal n'est pas retiré si on le recrée avec le même identifiant)
                CreateNotificationChannel();
            }

            LoadApplication(new App());

            // POST_NOTIFICATIONS is a runtime permission only from API 33 (Tiramisu). Below that,
            // nothing is asked. The result comes back through OnRequestPermissionsResult with
            // request code 0.
            var permissions = new string[] { Android.Manifest.Permission.PostNotifications };
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && CheckSelfPermission(permissions[0]) != Permission.Granted)
            {
                RequestPermissions(permissions, 0);
            }


            // Execute le service pour le téléchargement en arrière plan
            MessagingCenter.Subscribe<MsgDemarrer>(this, "BgDownload_Demarrer", (message) =>
            {
                // If the service is already running, StartService calls OnStartCommand again,
                // which starts a second download task with the same cancellation source.
                var startServiceIntent = new Intent(this, typeof(TelechargementEnArrierePlanService));
                StartService(startServiceIntent);
            });
            MessagingCenter.Subscribe<MsgArreter>(this, "BgDownload_Arreter", (message) =>
            {
                // StopService leads to the service's OnDestroy, which cancels the running
                // download.
                var stopServiceIntent = new Intent(this, typeof(TelechargementEnArrierePlanService));
                StopService(stopServiceIntent);
            });
        }

        private static void TaskSchedulerOnUnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // This event fires only when a faulted task whose exception was never observed is
            // finalized.
            LogUnhandledException(unobservedTaskExceptionEventArgs.Exception);
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // If ExceptionObject is not an Exception, this passes null. LogUnhandledException then
            // fails inside its try and writes nothing.
            LogUnhandledException(unhandledExceptionEventArgs.ExceptionObject as Exception);
        }

        internal static void LogUnhandledException(Exception exception)
        {
            try
            {
                // Header is day/month/year, "à", then hours'h'minutes. The stack trace is cut at
                // its first '['. Split always returns at least one element, so [0] exists even
                // without '['.
                string sErreur = string.Format("Le {0:dd/MM/yyyy' à 'HH'h'mm}\r\n{1}\r\n\r\nSi cette erreur persiste, merci de contacter votre école de conduite.", DateTime.Now, exception.Message + (string.IsNullOrEmpty(exception.StackTrace)
                    ? ""
                    : exception.StackTrace.Split('[')[0]));
                string path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), ERROR_FILE_NAME);
                // WriteAllText overwrites the file, so only the last crash is kept.
                System.IO.File.WriteAllText(path, sErreur);
                // Any failure here is swallowed so the handler itself never throws.
                Log.Error(TAG, "Erreur inattendue : code n°500 : " + sErreur);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Affiche un message d'erreur si le fichier de log existe, puis le supprime
        /// </summary>
        private void DisplayCrashReport()
        {
            try
            {
                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                string errorFilePath = System.IO.Path.Combine(folderPath, ERROR_FILE_NAME);

                if (!System.IO.File.Exists(errorFilePath))
                {
                    return;
                }

                string errorText = System.IO.File.ReadAllText(errorFilePath);
                // The file is deleted only when "Fermer" is pressed. Dismissing the dialog another
                // way keeps it, and it is shown again at the next launch.
                new Android.App.AlertDialog.Builder(this)
                    .SetPositiveButton("Fermer", (sender, args) =>
                    {
                        System.IO.File.Delete(errorFilePath);
                    }).SetMessage(errorText)
                    .SetTitle("Erreur inattendue : Android code n°500").Show();
            }
            catch (Exception)
            {
                // ignored
            }
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwarded to Xamarin.Essentials and Plugin.Permissions so their pending permission
            // requests complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        /// <summary>
        /// Vérifie la disponibilité de Google Play Services (voir pour Lite)
        /// </summary>
        /// <returns>Vrai si Google Play Services est disponible</returns>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (resultCode != ConnectionResult.Success)
            {
                // A resolvable error is only logged, and no resolution dialog is shown. False is
                // returned in both cases.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Log.Info(TAG, "Google Play Services ? ERREUR : " + GoogleApiAvailability.Instance.GetErrorString(resultCode));
                }
                else
                {
                    Log.Info(TAG, "Google Play Services ? ERREUR : Périphérique non supporté");
                }
                return false;
            }
            Log.Debug(TAG, "Google Play Services ? OK");
            return true;
        }

        /// <summary>
        /// Création du canal des notifications
        /// </summary>
        public void CreateNotificationChannel()
        {
            // Apres l'API 26 (Android 8.0), il est necessaire d'indiquer un canal de notification
            // Canal de base qui sera utilisé : les notifications vibrent mais ne sont pas visibles sur l'écran
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Channels do not exist below API 26. There the channel ID given to
                // NotificationCompat.Builder is ignored.
                return;
            }

            // Creation a minima du canal de notification
            var channel = new NotificationChannel(CHANNEL_ID, "Notifications Sarool", NotificationImportance.Default)
            {
                Description = "Canal Firebase Cloud Messages de Sarool"
            };

            // Association du canal d'envoi de notification avec cette application
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            // Recreating an existing ID keeps its current importance and can only update name and
            // description.
            notificationManager.CreateNotificationChannel(channel);
        }


    }

}
