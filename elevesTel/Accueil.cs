/*
 * Home page whose two toolbar items publish MsgDemarrer and MsgArreter through MessagingCenter,
 * and whose only label stays empty until an MsgAnnulation arrives.
 */
using elevesTel.Models.TelechargementEnArrierePlan;
using Xamarin.Forms;

namespace elevesTel
{
    /// <summary>
    /// Page d'accueil : démarre et arrête le téléchargement en arrière plan du livret
    /// </summary>
    public class Accueil : ContentPage
    {
        public Accueil()
        {
            var message = new Label();
            Title = "Accueil";
            Content = message;
            ToolbarItems.Add(new ToolbarItem("Télécharger", null, () => MessagingCenter.Send(new MsgDemarrer(), "BgDownload_Demarrer")));
            ToolbarItems.Add(new ToolbarItem("Arrêter", null, () => MessagingCenter.Send(new MsgArreter(), "BgDownload_Arreter")));
            // Only a sender that uses this exact message name and type reaches the label.
            MessagingCenter.Subscribe<MsgAnnulation>(this, "BgDownload_Annulation", (msg) => message.Text = "Téléchargement annulé");
        }
    }
}
