using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace elevesTel.Models
{
    /// <summary>
    /// Fichiers du livret de l'élève
    /// </summary>
    public static class EleveFichierListe
    {
        /// <summary>
        /// Télécharge depuis le serveur les fichiers du livret que le dossier des fichiers n'a pas encore
        /// </summary>
        /// <param name="token">Vérifié avant chaque fichier et passé à chaque requête</param>
        public static async Task TaskTelechargerFichiersLivretTaskAsync(CancellationToken token)
        {
            var fichiers = DependencyService.Get<IFileUtilsService>();
            using (var client = new HttpClient { BaseAddress = new Uri(App.Serveur) })
            {
                var noms = JsonSerializer.Deserialize<string[]>(await client.GetStringAsync("livret/fichiers", token));
                foreach (var nom in noms)
                {
                    token.ThrowIfCancellationRequested();
                    if (fichiers.GetFileFullPath(nom, false) == null)
                    {
                        File.WriteAllBytes(fichiers.GetFileFullPath(nom), await client.GetByteArrayAsync("livret/fichiers/" + Uri.EscapeDataString(nom), token));
                    }
                }
            }
        }
    }
}
