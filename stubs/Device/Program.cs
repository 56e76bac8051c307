// The start: runs the app on the stand-in Android device and passes it the commands typed on
// standard input, until "quit".
using Android.App;

var appareil = new Appareil(args);
appareil.Demarrer(typeof(elevesTel.Droid.MainActivity).Assembly);
string ligne;
while ((ligne = System.Console.ReadLine()) != null && ligne != "quit")
{
    appareil.Executer(ligne);
}
appareil.Executer("");
