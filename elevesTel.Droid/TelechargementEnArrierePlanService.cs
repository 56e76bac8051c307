using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.Threading;
using System.Threading.Tasks;
using elevesTel.Models;
using Xamarin.Forms;
using elevesTel.Models.TelechargementEnArrierePlan;

namespace elevesTel.Droid
{
    [Service]
    public class TelechargementEnArrierePlanService : Service
    {
        private CancellationTokenSource _cts;

        /// <summary>
        /// Started-only service: binding is not supported.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // One source serves every start command of the service, so OnDestroy cancels every
            // download.
            _cts ??= new CancellationTokenSource();

            // Because the token is passed here too, a source cancelled before the task starts
            // keeps the body, and its finally, from running.
            Task.Run(async () =>
            {
                try
                {
                    await EleveFichierListe.TaskTelechargerFichiersLivretTaskAsync(_cts.Token);
                }
                catch (OperationCanceledException)
                {
                    
                }
                finally
                {
                    // Cancellation is reported whether the download threw
                    // OperationCanceledException or returned after the token was cancelled.
                    if (_cts.IsCancellationRequested)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Lorsqu'un token a reçu une annulation de demande, un appel ThrowIfCancellationRequested() lèvera une exception
                            // OperationCanceledException, que ce code doit catcher. 
                            // C'est le fonctionnement prévu en utilisant des tokens d'annulation.
                            // Ici, on évite de catcher l'exception mais on gère l'arrêt du display de l'élève, pour que le refresh de l'écran fonctionne à nouveau.
                            // Déclenchement d'un évènement pour le page Accueil arrête le Starter et notifie la fin du process à l'interface
                            MessagingCenter.Send(new MsgAnnulation(), "BgDownload_Annulation");
                        });
                    }
                }
            }, _cts.Token);

            // If we get killed, after returning from here, restart
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            if (_cts != null)
            {
                _cts.Token.ThrowIfCancellationRequested();
                // Cancelling the token stops the download. Its finally block then posts
                // "BgDownload_Annulation".
                _cts.Cancel();
            }
            base.OnDestroy();
        }

    }
}
