/*
 * Holds the status bar height as one settable float value.
 */
namespace SELTEVO.MobileApps
{
    public class StatusBarFrame
    {
        public float Heigth { get; set; }
    }
}
