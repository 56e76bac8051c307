// Stand-in for the Android device: its folder, its main thread, the start of the app's application
// and activities, its services, permissions, notifications, dialog and push service, and the
// commands that the user and the network type.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Firebase.Messaging;
using Xamarin.Forms;

namespace Android.App
{
    /// <summary>
    /// L'appareil Android de remplacement
    /// </summary>
    public class Appareil
    {
        static readonly BlockingCollection<Action> file = new BlockingCollection<Action>();
        static readonly Thread principal = new Thread(() =>
        {
            foreach (var action in file.GetConsumingEnumerable())
            {
                action();
            }
        }) { IsBackground = true };

        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        Assembly assembly;
        int demarrages;

        static Appareil()
        {
            principal.Start();
        }

        /// <summary>
        /// Options : --data DOSSIER, --sdk N, --no-play-services, --deny
        /// </summary>
        public Appareil(params string[] options)
        {
            var liste = options.ToList();
            string Valeur(string nom, string defaut) => liste.Contains(nom) ? liste[liste.IndexOf(nom) + 1] : defaut;
            Dossier = Directory.CreateDirectory(Valeur("--data", "device")).FullName;
            Sdk = int.Parse(Valeur("--sdk", "34"));
            PlayServices = !liste.Contains("--no-play-services");
            Refuser = liste.Contains("--deny");
            Courant = this;
        }

        public static Appareil Courant { get; private set; }
        public static bool SurThreadPrincipal => Thread.CurrentThread == principal;

        public string Dossier { get; }
        public int Sdk { get; }
        public bool PlayServices { get; }
        public bool Refuser { get; }
        public HashSet<string> Permissions { get; } = new HashSet<string>();
        public NotificationManager Notifications { get; } = new NotificationManager();
        public Application Application { get; private set; }
        public Activity Activite { get; private set; }
        public AlertDialog Dialogue { get; internal set; }
        public Xamarin.Forms.Application FormsApplication { get; internal set; }
        string FichierJeton => Path.Combine(Dossier, "jeton");
        public string Jeton => File.ReadAllText(FichierJeton);

        public static void Poster(Action action) => file.Add(action);

        /// <summary>
        /// Démarre l'application de l'assembly : sa classe [Application], puis son activité MainLauncher
        /// </summary>
        public void Demarrer(Assembly application)
        {
            assembly = application;
            // Comme sur Android, MyDocuments est un dossier de l'application
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Dossier);
            if (!File.Exists(FichierJeton))
            {
                File.WriteAllText(FichierJeton, Guid.NewGuid().ToString("N"));
            }
            Poster(() =>
            {
                Application = (Application)Activator.CreateInstance(Classe(t => t.IsDefined(typeof(ApplicationAttribute))), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
            });
            Lancer(new Intent(null, Classe(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
        }

        Type Classe(Func<Type, bool> choix) => assembly.GetTypes().First(choix);

        internal void Lancer(Intent intent) => Poster(() =>
        {
            Console.WriteLine("appareil: activité " + intent);
            // A new activity replaces the current one with no back stack. The old one gets no
            // pause or destroy call, unlike on Android.
            Activite = (Activity)Activator.CreateInstance(intent.Classe);
            Activite.Intent = intent;
            Activite.Demarrer();
        });

        Service Service(Type classe) => services.TryGetValue(classe, out var service) ? service : services[classe] = (Service)Activator.CreateInstance(classe);

        FirebaseMessagingService ServicePush() => (FirebaseMessagingService)Service(Classe(t => t.IsSubclassOf(typeof(FirebaseMessagingService))));

        internal void DemarrerService(Intent intent) => Poster(() =>
        {
            Console.WriteLine("appareil: service démarré " + intent);
            Service(intent.Classe).OnStartCommand(intent, 0, ++demarrages);
        });

        internal void ArreterService(Intent intent) => Poster(() =>
        {
            if (services.Remove(intent.Classe, out var service))
            {
                Console.WriteLine("appareil: service arrêté " + intent);
                service.OnDestroy();
            }
        });

        /// <summary>
        /// Répond plus tard, sur le thread principal : accordées, sauf avec --deny
        /// </summary>
        internal void DemanderPermissions(Activity activite, string[] permissions, int code) => Poster(() =>
        {
            // Every requested permission is granted at once without asking the user, or none is
            // with --deny. Android shows a prompt, and the user may grant some permissions and
            // refuse others.
            if (!Refuser)
            {
                // READ_MEDIA_IMAGES n'existe qu'à partir de l'API 33
                Permissions.UnionWith(permissions.Where(p => Sdk >= (int)Android.OS.BuildVersionCodes.Tiramisu || p != Manifest.Permission.ReadMediaImages));
            }
            var resultats = permissions.Select(activite.CheckSelfPermission).ToArray();
            Console.WriteLine($"appareil: permissions {string.Join(", ", permissions)} : {string.Join(", ", resultats)}");
            activite.OnRequestPermissionsResult(code, permissions, resultats);
        });

        /// <summary>
        /// Exécute sur le thread principal une commande tapée : tap TEXTE, push [MOTS] [CLE=VALEUR ...], token VALEUR, screen
        /// </summary>
        public void Executer(string ligne)
        {
            var fait = new ManualResetEventSlim();
            Poster(() =>
            {
                Commande(ligne.Split(' ')[0], ligne.Contains(' ') ? ligne.Substring(ligne.IndexOf(' ') + 1) : "");
                fait.Set();
            });
            fait.Wait();
            // Une tâche en échec que personne n'a observée est signalée quand le ramasse-miettes la finalise
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        void Commande(string nom, string valeur)
        {
            var mots = valeur.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var page = FormsApplication?.MainPage is NavigationPage navigation ? navigation.CurrentPage : FormsApplication?.MainPage;
            switch (nom)
            {
                case "tap" when Dialogue != null:
                    Dialogue.Appuyer(valeur);
                    break;
                case "tap":
                    ((IMenuItemController)page?.ToolbarItems.FirstOrDefault(i => i.Text == valeur))?.Activate();
                    break;
                case "push" when PlayServices:
                    var corps = string.Join(" ", mots.Where(m => !m.Contains('=')));
                    var donnees = mots.Where(m => m.Contains('=')).Select(m => m.Split('=', 2)).ToDictionary(d => d[0], d => d[1]);
                    // The message always goes to OnMessageReceived. On Android, a message with a
                    // notification part reaches it only while the app is in the foreground;
                    // otherwise the system shows the notification itself.
                    ServicePush().OnMessageReceived(new RemoteMessage(corps == "" ? null : new RemoteMessage.Notification(corps), donnees));
                    break;
                case "token" when PlayServices:
                    File.WriteAllText(FichierJeton, valeur);
                    ServicePush().OnNewToken(valeur);
                    break;
                case "screen" when page != null:
                    Console.WriteLine($"Page « {page.Title} » : {string.Join(" | ", page.ToolbarItems.Select(i => i.Text))}");
                    foreach (var label in page.Descendants().OfType<Label>())
                    {
                        Console.WriteLine("  " + label.Text);
                    }
                    if (Dialogue != null)
                    {
                        Console.WriteLine(Dialogue);
                    }
                    foreach (var notification in Notifications.Shown)
                    {
                        Console.WriteLine($"Notification {notification.Key} {notification.Value}");
                    }
                    break;
            }
        }
    }
}
