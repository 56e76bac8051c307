namespace elevesTel.Droid
{
    /// <summary>
    /// Identifiants des ressources Android de l'application
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_notification = 0x7f020000;
        }
    }
}
