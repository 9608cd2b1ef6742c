/*
 * Pairs a caption with an array of GroupViewModel items; both are set in the constructor and stay
 * writable.
 */
namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class DescriptionGroup
    {
        public DescriptionGroup(string caption, GroupViewModel[] items)
        {
            Caption = caption;
            Items = items;
        }

        public string Caption { get; set; }
        public GroupViewModel[] Items { get; set; }
    }
}
