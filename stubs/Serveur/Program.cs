// Stand-in for the app's web server: serves the livret's files of the folder FOLDER on
// 127.0.0.1:PORT. Start: dotnet run --project stubs/Serveur -- FOLDER [PORT]
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var dossier = Path.GetFullPath(args[0]);
var serveur = WebApplication.Create();
serveur.MapGet("/livret/fichiers", () => Directory.GetFiles(dossier).Select(Path.GetFileName).Order());
serveur.MapGet("/livret/fichiers/{nom}", (string nom) => File.Exists(Path.Combine(dossier, nom)) ? Results.File(Path.Combine(dossier, nom)) : Results.NotFound());
serveur.Run("http://127.0.0.1:" + (args.Length > 1 ? args[1] : "5080"));
