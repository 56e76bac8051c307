/*
 * Subclasses Xamarin.Forms ToolbarItem without adding members or behavior.
 */
using Xamarin.Forms;

namespace IOSToolbarExtensions
{
    public class LeftHandToolbarItem : ToolbarItem
    {
        /// <summary>
        /// Does nothing beyond the base ToolbarItem construction.
        /// </summary>
        public LeftHandToolbarItem()
        {
        }
    }
}
