using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using elevesTel.Droid;
using elevesTel.Models;
using IOSToolbarExtensions;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;
using Xunit;

namespace elevesTel.Tests
{
    /// <summary>
    /// Les fonctions de l'application, sur l'appareil de remplacement comme au démarrage
    /// </summary>
    public class ApplicationTests
    {
        /// <summary>
        /// Each call makes a new empty temporary folder, so an app started on it has no saved state
        /// from another test.
        /// </summary>
        static string Nouveau() => Directory.CreateTempSubdirectory().FullName;

        // Démarre l'application sur un appareil et attend que MainActivity ait fini
        static Appareil Demarrer(string dossier, params string[] options)
        {
            // The test options come first, followed by "--data FOLDER".
            var appareil = new Appareil(options.Append("--data").Append(dossier).ToArray());
            appareil.Demarrer(typeof(MainActivity).Assembly);
            // Polls for up to 10 s until FormsApplication is set, and fails the test if it never
            // is.
            Assert.True(SpinWait.SpinUntil(() => appareil.FormsApplication != null, 10000));
            appareil.Executer("");
            return appareil;
        }

        /// <summary>
        /// Assumes MainPage is a NavigationPage whose current page is a ContentPage; any other page
        /// throws InvalidCastException.
        /// </summary>
        static ContentPage Accueil(Appareil appareil) => (ContentPage)((NavigationPage)appareil.FormsApplication.MainPage).CurrentPage;

        // Sert sur ce port des fichiers de tailles différentes, nommés 000, 001...
        static string Serveur(int nombre, int port)
        {
            var dossier = Nouveau();
            for (int i = 0; i < nombre; i++)
            {
                // File i holds 1000 × (i + 1) bytes, all equal to (byte)i. For example, "002" is
                // 3000 bytes of value 2. Above 255 the byte value wraps, so file 256 is filled
                // with 0.
                File.WriteAllBytes(Path.Combine(dossier, i.ToString("000")), Enumerable.Repeat((byte)i, 1000 * (i + 1)).ToArray());
            }
            // The server's entry point blocks while it serves, so it runs on a background task.
            // Each test passes its own port, 5081 or 5082.
            Task.Run(() => Assembly.Load("Serveur").EntryPoint.Invoke(null, new object[] { new[] { dossier, port.ToString() } }));
            Environment.SetEnvironmentVariable("ELEVESTEL_SERVEUR", $"http://127.0.0.1:{port}/");
            // Any HTTP response counts as ready, even a 404, because only a transport exception
            // makes the result false. The wait gives up after 20 s.
            Assert.True(SpinWait.SpinUntil(() => new HttpClient().GetAsync(App.Serveur).ContinueWith(t => t.Exception == null).Result, 20000));
            return dossier;
        }

        [Fact]
        public void Demarrage()
        {
            var appareil = Demarrer(Nouveau());
            Assert.Equal("Accueil", Accueil(appareil).Title);
            Assert.Contains(Android.Manifest.Permission.PostNotifications, appareil.Permissions);
            Assert.Contains(MainActivity.CHANNEL_ID, appareil.Notifications.Channels.Keys);

            // With SDK 32 and no Play services, startup neither requests the notification
            // permission nor creates the channel.
            appareil = Demarrer(Nouveau(), "--sdk", "32", "--no-play-services");
            Assert.Empty(appareil.Permissions);
            Assert.Empty(appareil.Notifications.Channels);
        }

        [Fact]
        public void RapportDErreur()
        {
            var dossier = Nouveau();
            Demarrer(dossier);
            MainActivity.LogUnhandledException(new InvalidOperationException("Panne"));

            // A second start on the same folder shows a dialog that contains the message of the
            // exception logged by the previous run.
            var appareil = Demarrer(dossier);
            Assert.Contains("Panne", appareil.Dialogue.ToString());
            appareil.Executer("tap Fermer");
            // Once the dialog has been closed with Fermer, a third start on that folder shows no
            // dialog.
            Assert.Null(Demarrer(dossier).Dialogue);
        }

        [Fact]
        public void MessagePush()
        {
            var appareil = Demarrer(Nouveau());
            // The first word is the text and the key=value pairs become extras. The expected
            // string reads as channel, title and text, then the target activity, then the extras.
            appareil.Executer("push Bonjour ecole=A12 lecon=3");
            Assert.Equal("[fr_ixdedor_sarool] Sarool : Bonjour -> MainActivity [ecole, A12] [lecon, 3]", appareil.Notifications.Shown[MainActivity.NOTIFICATION_ID].ToString());
            // With no text, the text is empty. The notification is stored under the same
            // NOTIFICATION_ID, so it replaces the first one.
            appareil.Executer("push ecole=B7");
            Assert.Equal("[fr_ixdedor_sarool] Sarool :  -> MainActivity [ecole, B7]", appareil.Notifications.Shown[MainActivity.NOTIFICATION_ID].ToString());
        }

        [Fact]
        public async Task JetonPush()
        {
            // The "token" command gives the device a push token, which GetTokenAsync returns with
            // the Android OS type.
            Demarrer(Nouveau()).Executer("token neuf");
            var jeton = await DependencyService.Get<INotificationService>().GetTokenAsync();
            Assert.Equal(("neuf", PushTokenDTO.TypeOsEnum.Android), (jeton.HandleID, jeton.TypeOS));

            Demarrer(Nouveau(), "--no-play-services");
            Assert.Null((await DependencyService.Get<INotificationService>().GetTokenAsync()).HandleID);
        }

        [Fact]
        public void ServiceFichiers()
        {
            var appareil = Demarrer(Nouveau());
            var fichiers = DependencyService.Get<IFileUtilsService>();
            Assert.Null(fichiers.GetDirectoryPath(false));
            Assert.Null(fichiers.GetFileFullPath("livret.pdf", false));
            Assert.Equal(Path.Combine(fichiers.GetDirectoryPath(false), "livret.pdf"), fichiers.GetFileFullPath("livret.pdf"));
            // The test expects true only after the device has run a command following the first
            // request.
            fichiers.StartNativeRequestPermission();
            appareil.Executer("");
            Assert.True(fichiers.StartNativeRequestPermission());

            appareil = Demarrer(Nouveau(), "--sdk", "32");
            fichiers.StartNativeRequestPermission();
            appareil.Executer("");
            Assert.True(fichiers.StartNativeRequestPermission());
        }

        [Fact]
        public void Telechargement()
        {
            var serveur = Serveur(3, 5081);
            var appareil = Demarrer(Nouveau());
            var fichiers = DependencyService.Get<IFileUtilsService>();
            // A local file with the same name as a server file must keep its content after the
            // download.
            File.WriteAllText(fichiers.GetFileFullPath("000"), "déjà là");
            appareil.Executer("tap Télécharger");

            bool Telecharge(string nom) => File.Exists(fichiers.GetFileFullPath(nom)) && File.ReadAllBytes(fichiers.GetFileFullPath(nom)).SequenceEqual(File.ReadAllBytes(Path.Combine(serveur, nom)));
            Assert.True(SpinWait.SpinUntil(() => Telecharge("002"), 10000));
            Assert.True(Telecharge("001"));
            Assert.Equal("déjà là", File.ReadAllText(fichiers.GetFileFullPath("000")));
        }

        [Fact]
        public void ArretDuTelechargement()
        {
            Serveur(300, 5082);
            var appareil = Demarrer(Nouveau());
            var dossier = DependencyService.Get<IFileUtilsService>().GetDirectoryPath();
            appareil.Executer("tap Télécharger");
            // Arrêter is tapped only once at least one file has arrived. With 300 files, the
            // download is expected to still be running at that point.
            Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(dossier).Any(), 10000));
            appareil.Executer("tap Arrêter");

            Assert.True(SpinWait.SpinUntil(() => ((Label)Accueil(appareil).Content).Text == "Téléchargement annulé", 10000));
            Assert.True(Directory.GetFiles(dossier).Length < 300);
        }

        [Fact]
        public void BarreDOutilsIOS()
        {
            var page = new ContentPage();
            foreach (var texte in new[] { "d1", "g1", "d2", "g2" })
            {
                // Texts beginning with 'g' become LeftHandToolbarItem and the others plain
                // ToolbarItem, interleaved, so the test can check that order is kept on each side.
                page.ToolbarItems.Add(texte[0] == 'g' ? new LeftHandToolbarItem { Text = texte } : new ToolbarItem { Text = texte });
            }
            var renderer = Platform.CreateRenderer(page);
            // The navigation controller sets the renderer's NavigationController, which has to be
            // set before ViewWillAppear.
            new UINavigationController(renderer);
            renderer.ViewWillAppear(false);

            Assert.Equal(new[] { "g1", "g2" }, renderer.NavigationItem.LeftBarButtonItems.Select(b => b.Title));
            Assert.Equal(new[] { "d1", "d2" }, renderer.NavigationItem.RightBarButtonItems.Select(b => b.Title));
        }
    }
}
