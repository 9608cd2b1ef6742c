/*
 * Read-only wrapper over a saved payment card, exposing its platform type and title, whether it is
 * saved, and its masked numbers. Pan is the last four characters of CardPanAnonym, so
 * "********1234" gives "1234". Text shorter than four characters makes Substring throw.
 */
using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SavedCardViewModel
    {
        private readonly SavedCard cardData;

        public SavedCardViewModel(SavedCard cardData)
        {
            this.cardData = cardData;
        }

        public PaidPlatforms PaidPlatformType => cardData.PaidPlatform.Type;

        public string PaidPlatformTitle => cardData.PaidPlatform.Title;

        public bool SardSaved => cardData.SardSaved;

        public string CardMasked => cardData.CardMasked;

        public static SavedCardViewModel Default => new SavedCardViewModel(SavedCard.Default);

        public SavedCard model => cardData;

        public string CardPanAnonym
        {
            get { return model.CardPanAnonym; }
        }

        public string Pan
        {
            get { 
                var pan = CardPanAnonym;
                return pan.Substring(pan.Length-4);
            }
        }
    }
}
