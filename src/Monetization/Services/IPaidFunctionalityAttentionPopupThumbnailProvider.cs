/*
 * Supplies the attention popup's thumbnail as a System.Drawing Image.
 */
using System.Drawing;

namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupThumbnailProvider
    {
        Image Thumbnail { get; }
    }
}
