/*
 * Supplies the video duration limit dialog texts, reading each one from the Monetization resources
 * on every get. Unlike the audio counterpart, nothing is stored at construction, and the
 * properties are read-only.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders
{
    public class VideoDurationConstraintTextProvider : IVideoDurationConstraintTextProvider
    {
        public string VideoDurationConstraintHeader {
            get
            {
            return Resources.Monetization.FVDPremiumPackVideoDurationConstraintHeader;
        }}

        public string VideoDurationConstraintBodyText1 {
            get
            {
            return Resources.Monetization.FVDPremiumPackVideoDurationConstraintBodyText_1;
        }}

        /// <summary>
        /// The bold part is its own string, placed between body texts 1 and 3, so it can be shown
        /// with different styling.
        /// </summary>
        public string VideoDurationConstraintBodyText2Bold {
            get
            {
            return Resources.Monetization.FVDPremiumPackVideoDurationConstraintBodyText_2_bold;
        }}

        public string VideoDurationConstraintBodyText3 {
            get
            {
            return Resources.Monetization.FVDPremiumPackVideoDurationConstraintBodyText_3;
        }}

        public string VideoDurationConstraintBodyButton {
            get
            {
            return Resources.Monetization.FVDPremiumPackVideoDurationConstraintBodyButton;
        }}
    }
}
