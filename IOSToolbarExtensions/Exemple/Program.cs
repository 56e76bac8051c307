// Exemple : une page avec un LeftHandToolbarItem et un ToolbarItem, affichée par son renderer iOS
// dans une barre de navigation.
using System;
using System.Linq;
using IOSToolbarExtensions;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;

var page = new ContentPage { Title = "Exemple" };
page.ToolbarItems.Add(new LeftHandToolbarItem { Text = "Retour" });
page.ToolbarItems.Add(new ToolbarItem { Text = "Enregistrer" });

var renderer = Platform.CreateRenderer(page);
new UINavigationController(renderer);
renderer.ViewWillAppear(false);

Console.WriteLine("À gauche : " + string.Join(", ", renderer.NavigationItem.LeftBarButtonItems.Select(b => b.Title)));
Console.WriteLine("À droite : " + string.Join(", ", renderer.NavigationItem.RightBarButtonItems.Select(b => b.Title)));
