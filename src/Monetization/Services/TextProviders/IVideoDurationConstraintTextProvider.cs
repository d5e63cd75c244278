/*
 * Read-only texts for the video duration limit notice: a header, three body parts with the second
 * bold, and a button label.
 */
namespace Monetization.Services.TextProviders
{
    public interface IVideoDurationConstraintTextProvider
    {
        string VideoDurationConstraintHeader { get; }

        string VideoDurationConstraintBodyText1 { get; }

        string VideoDurationConstraintBodyText2Bold { get; }

        string VideoDurationConstraintBodyText3 { get; }

        string VideoDurationConstraintBodyButton { get; }
    }
}
