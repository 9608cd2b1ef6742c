using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Keeps the entry's text in the shape of Mask: each UnMaskedCharacter of the mask takes the
    /// next typed character, the other mask characters are put in between.
    /// </summary>
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        public char UnMaskedCharacter { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(entry.Text) || string.IsNullOrEmpty(Mask))
                return;

            var input = entry.Text.Where(c => c == UnMaskedCharacter || Mask.IndexOf(c) < 0).ToArray();
            var text = new StringBuilder();
            int next = 0;
            foreach (var maskChar in Mask)
            {
                if (next == input.Length)
                    break;
                text.Append(maskChar == UnMaskedCharacter ? input[next++] : maskChar);
            }

            if (text.ToString() != entry.Text)
                entry.Text = text.ToString();
        }
    }
}
