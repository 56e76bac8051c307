using Android.Util;
using elevesTel.Models;
using Firebase.Messaging;
using System.Threading.Tasks;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(elevesTel.Droid.NotificationService))]

namespace elevesTel.Droid
{
    /// <summary>
    /// Implementation liée aux Notifications
    /// </summary>
    public class NotificationService : INotificationService
    {
        const string TAG = "IXDEDOR-NotificationService";


        #region METHODES INTERFACE

        /// <summary>
        /// Retourne le Token pour le service de notification
        /// </summary>
        /// <returns></returns>
        public async Task<PushTokenDTO> GetTokenAsync()
        {
            try
            {
                string sToken = null;

                await Task.Run(() =>
                {
                    // Awaited on a pool thread so the caller's thread is not held until the token
                    // comes.
                    sToken = Android.Gms.Tasks.TasksClass.Await(FirebaseMessaging.Instance.GetToken()).ToString();
                });

                Log.Debug(TAG, "GetTokenAsync() : " + sToken);

                // A blank token is returned as a null HandleID.
                return new PushTokenDTO
                {
                    HandleID = string.IsNullOrWhiteSpace(sToken) ? null : sToken,
                    TypeOS = PushTokenDTO.TypeOsEnum.Android
                };
            }
            catch
            {
                // Any failure gives a DTO with a null HandleID instead of an exception. Callers
                // must treat null as no token.
                return new PushTokenDTO
                {
                    HandleID = null,
                    TypeOS = PushTokenDTO.TypeOsEnum.Android
                };
            }
        }

        #endregion
    }
}
