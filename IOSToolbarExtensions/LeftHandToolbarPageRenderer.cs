using System.Linq;
using IOSToolbarExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;

[assembly: ExportRenderer(typeof(ContentPage), typeof(LeftHandToolbarPageRenderer))]

namespace IOSToolbarExtensions
{
    /// <summary>
    /// Place les LeftHandToolbarItem de la page à gauche de la barre de navigation, et les autres
    /// éléments de la barre d'outils à droite, chacun dans l'ordre de la page.
    /// </summary>
    public class LeftHandToolbarPageRenderer : PageRenderer
    {
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            var items = ((Page)Element).ToolbarItems;
            var navigationItem = NavigationController.TopViewController.NavigationItem;
            navigationItem.LeftBarButtonItems = items.OfType<LeftHandToolbarItem>().Select(item => item.ToUIBarButtonItem()).ToArray();
            navigationItem.RightBarButtonItems = items.Where(item => !(item is LeftHandToolbarItem)).Select(item => item.ToUIBarButtonItem()).ToArray();
        }
    }
}
