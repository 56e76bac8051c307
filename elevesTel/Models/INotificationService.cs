using System.Threading.Tasks;

namespace elevesTel.Models
{
    /// <summary>
    /// Fonctions liées aux Notifications, implémentées par chaque plateforme
    /// </summary>
    public interface INotificationService
    {
        Task<PushTokenDTO> GetTokenAsync();
    }

    /// <summary>
    /// Token du service de notification de l'appareil
    /// </summary>
    public class PushTokenDTO
    {
        public enum TypeOsEnum { Android, IOS }

        public string HandleID { get; set; }

        public TypeOsEnum TypeOS { get; set; }
    }
}
