/*
 * Supplies the audio duration limit dialog texts. They are copied from the Monetization resources
 * once, in the constructor.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders
{
    public class AudioDurationConstraintTextProvider : IAudioDurationConstraintTextProvider
    {
        /// <summary>
        /// The resources are read only at construction. The public setters let callers replace any
        /// text afterwards, and these values are what the properties then return.
        /// </summary>
        public string AudioDurationConstraintHeader { get; set; }
        public string AudioDurationConstraintBodyText_1 { get; set; }
        public string AudioDurationConstraintBodyText_2_bold { get; set; }
        public string AudioDurationConstraintBodyText_3 { get; set; }
        public string AudioDurationConstraintBodyButton { get; set; }

        public AudioDurationConstraintTextProvider()
        {
            AudioDurationConstraintHeader = Resources.Monetization.FACInfinitePackAudioDurationConstraintHeader;
            AudioDurationConstraintBodyText_1 = Resources.Monetization.FACInfinitePackAudioDurationConstraintBodyText_1;
            AudioDurationConstraintBodyText_2_bold = Resources.Monetization.FACInfinitePackAudioDurationConstraintBodyText_2_bold;
            AudioDurationConstraintBodyText_3 = Resources.Monetization.FACInfinitePackAudioDurationConstraintBodyText_3;
            AudioDurationConstraintBodyButton = Resources.Monetization.FACInfinitePackAudioDurationConstraintBodyButton;
        }
    }
}
