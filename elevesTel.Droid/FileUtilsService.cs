using System.IO;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using elevesTel.Models;
using Plugin.CurrentActivity;
using Android;
using Android.Content.PM;
using Android.OS;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(elevesTel.Droid.FileUtilsService))]

namespace elevesTel.Droid
{
    /// <summary>
    /// Implementation des fonctions liées aux Fichiers
    /// </summary>
    public class FileUtilsService : IFileUtilsService
    {
        /// <summary>
        /// Dossier pour l'enregistrement des données en local
        /// </summary>
        public const string DOSSIER_FICHIERS = "fichiers";

        /// <summary>
        /// Retourne le chemin de sauvegarde du fichier en fournissant son nom
        /// </summary>
        /// <param name="filename">Nom du fichier</param>
        /// <param name="noNullReturn">Si true : retourne toujours le chemin complet, sinon retourne null si le fichier n'existe pas</param>
        /// <returns></returns>
        public string GetFileFullPath(string filename, bool noNullReturn = true)
        {
            string sPath = Path.Combine(GetDirectoryPath(), filename);

            // Non-short-circuit OR: null comes back only when the file is missing and noNullReturn
            // is false. Otherwise the combined path is returned even if nothing exists there.
            if (!(File.Exists(sPath) | noNullReturn))
            {
                return null;
            } 

            return sPath;
        }

        /// <summary>
        /// Retourne le dossier de sauvegarde des fichiers
        /// </summary>
        /// <param name="createPath">Si true : création du dossier si inexistant</param>
        /// <returns></returns>
        public string GetDirectoryPath(bool createPath = true)
        {
            // calcul du chemin complet de stockge du fichier dans le file system Android
            string sPath = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath, DOSSIER_FICHIERS);

            // creation du dossier si besoin
            if (!Directory.Exists(sPath) & createPath)
            {
                // The folder sits under the app-specific external files folder from
                // GetExternalFilesDir(null).
                Directory.CreateDirectory(sPath);
            }

            // Checked again because with createPath false a missing folder is not created, and the
            // caller then gets null.
            if (Directory.Exists(sPath))
            {
                return sPath;
            }

            return null;
        }

        /// <summary>
        /// Demande de permission d'accès aux médias et détermination de droits d'accès
        /// </summary>
        public bool StartNativeRequestPermission()
        {
            var activite = Platform.CurrentActivity;
            // Avant l'API 33, les médias relèvent de READ_EXTERNAL_STORAGE
            string permission = Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu ? Manifest.Permission.ReadMediaImages : Manifest.Permission.ReadExternalStorage;

            if (ContextCompat.CheckSelfPermission(activite, permission) != Permission.Granted)
            {
                // The request is asynchronous, so the check below sees the state before the user
                // answers. A first call returns true only if the permission was already granted.
                ActivityCompat.RequestPermissions(activite, new string[] { permission }, 100);
            }
            return ContextCompat.CheckSelfPermission(activite, permission) == Permission.Granted;

        }
    }

}
