using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

using AndroidX.Core.App;
using Firebase.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace elevesTel.Droid
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseMessagingService
    {
        const string TAG = "IXDEDOR-MyFirebaseIIDService";

        /// <summary>
        /// redemande d'un Token
        /// </summary>
        /// <param name="token"></param>
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);

            // The token is only logged here. It is neither stored nor sent.
            Log.Debug(TAG, "OnNewToken(" + token + ") : " + token);
        }

        /// <summary>
        /// Gestion de la réception d'un message
        /// </summary>
        /// <param name="message"></param>
        public override void OnMessageReceived(RemoteMessage message)
        {
            // While the app is in the background, notification payloads are shown by the system
            // without calling this method.
            base.OnMessageReceived(message);

            // Envoie la notification Firebase vers le Notification Channel pour permettre l'envoi de la notification
            SendNotification(message.GetNotification()?.Body, message.Data);
        }

        /// <summary>
        /// Prépare la notification en fixant le canal de l'application et l'action si l'élève clique dessus
        /// </summary>
        /// <param name="messageBody"></param>
        /// <param name="data"></param>
        void SendNotification(string messageBody, System.Collections.Generic.IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop removes activities above an existing MainActivity. With its default launch
            // mode, that instance is recreated and receives the extras.
            intent.AddFlags(ActivityFlags.ClearTop);

            // Ajoute les données du message provenant de Cloud Messaging au Bundle de l'application Sarool
            foreach (var key in data.Keys)
            {
                // Every data entry becomes a string extra on the intent opened by the
                // notification.
                intent.PutExtra(key, data[key]);
            }

            // Fixe l'action si l'élève clique sur le message
            var pendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
            // Et le canal par lequel la notification sera émise : identifiant, titre, message et évènement à donner si clic
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
                                      .SetSmallIcon(Resource.Drawable.ic_notification)
                                      .SetContentTitle("Sarool")
                                      .SetContentText(messageBody)
                                      .SetAutoCancel(true)
                                      .SetContentIntent(pendingIntent);

            // Envoi le message en associant le canal d'envoi de notification à la notification
            var manager = NotificationManagerCompat.From(this);
            // On Android 13+, nothing is shown unless POST_NOTIFICATIONS was granted. The fixed id
            // makes each notification replace the one still displayed.
            manager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }

}
