namespace elevesTel.Models
{
    /// <summary>
    /// Fonctions liées aux Fichiers, implémentées par chaque plateforme
    /// </summary>
    public interface IFileUtilsService
    {
        string GetFileFullPath(string filename, bool noNullReturn = true);

        string GetDirectoryPath(bool createPath = true);

        bool StartNativeRequestPermission();
    }
}
