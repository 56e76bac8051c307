using System;
using Xamarin.Forms;

namespace elevesTel
{
    /// <summary>
    /// Application partagée : affiche la page d'accueil
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Adresse du serveur de l'école de conduite (variable d'environnement ELEVESTEL_SERVEUR)
        /// </summary>
        public static string Serveur => Environment.GetEnvironmentVariable("ELEVESTEL_SERVEUR") ?? "http://127.0.0.1:5080/";

        public App()
        {
            MainPage = new NavigationPage(new Accueil());
        }
    }
}
