// Stand-in for UIKit and Xamarin.Forms' iOS platform: the view controllers, navigation items and
// bar button items that the page renderers use, and the creation of a page's exported renderer.
using System;
using System.Linq;
using UIKit;

namespace UIKit
{
    public class UIViewController
    {
        public UINavigationItem NavigationItem { get; } = new UINavigationItem();

        public UINavigationController NavigationController { get; internal set; }

        public virtual void ViewWillAppear(bool animated) { }
    }

    public class UINavigationController : UIViewController
    {
        public UINavigationController(UIViewController rootViewController)
        {
            TopViewController = rootViewController;
            rootViewController.NavigationController = this;
        }

        public UIViewController TopViewController { get; }
    }

    public class UINavigationItem
    {
        public UIBarButtonItem[] LeftBarButtonItems { get; set; }

        public UIBarButtonItem[] RightBarButtonItems { get; set; }
    }

    public class UIBarButtonItem
    {
        public string Title { get; set; }
    }
}

namespace Xamarin.Forms
{
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
            Vue = handler;
            Renderer = target;
        }

        public Type Vue { get; }

        public Type Renderer { get; }
    }
}

namespace Xamarin.Forms.Platform.iOS
{
    public class PageRenderer : UIViewController
    {
        public VisualElement Element { get; private set; }

        public void SetElement(VisualElement element) => Element = element;
    }

    public static class ToolbarItemExtensions
    {
        /// <summary>
        /// Copies only the text; the Xamarin.Forms version also sets the icon and activates the
        /// item when it is tapped.
        /// </summary>
        public static UIBarButtonItem ToUIBarButtonItem(this ToolbarItem item) => new UIBarButtonItem { Title = item.Text };
    }

    public static class Platform
    {
        /// <summary>
        /// Crée le renderer que [assembly: ExportRenderer(vue, renderer)] exporte pour le type de l'élément
        /// </summary>
        public static PageRenderer CreateRenderer(VisualElement element)
        {
            // Takes the first matching export in assembly load order, and First throws when none
            // matches, whereas Xamarin.Forms falls back to a default renderer.
            var export = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes(typeof(ExportRendererAttribute), false))
                .Cast<ExportRendererAttribute>().First(e => e.Vue.IsInstanceOfType(element));
            var renderer = (PageRenderer)Activator.CreateInstance(export.Renderer);
            renderer.SetElement(element);
            return renderer;
        }
    }
}
