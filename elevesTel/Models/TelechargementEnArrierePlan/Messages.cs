namespace elevesTel.Models.TelechargementEnArrierePlan
{
    /// <summary>
    /// Demande le démarrage du téléchargement en arrière plan
    /// </summary>
    public class MsgDemarrer { }

    /// <summary>
    /// Demande l'arrêt du téléchargement en arrière plan
    /// </summary>
    public class MsgArreter { }

    /// <summary>
    /// Signale que le téléchargement en arrière plan a été annulé
    /// </summary>
    public class MsgAnnulation { }
}
