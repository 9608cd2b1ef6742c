/*
 * Mutable holder for a single piece of cell text.
 */
namespace SELTEVO.MobileApps.Models
{
    public class TextCell
    {
        public string Text { get; set; }
        public TextCell(string text) => Text = text;
    }
}
