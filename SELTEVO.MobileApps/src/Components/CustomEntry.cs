/*
 * Defines an Entry subclass that adds no members or behavior yet.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
        }
    }
}
