using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels
{
    /// <summary>
    /// Read-only wrapper over a saved card for display.
    /// </summary>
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

        /// <summary>
        /// Builds a new wrapper on every read.
        /// </summary>
        public static SavedCardViewModel Default => new SavedCardViewModel(SavedCard.Default);
    }
}
