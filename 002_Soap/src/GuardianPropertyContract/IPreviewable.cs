/*
 * Exposes an item's regular and wide preview bitmaps, a flag for whether previewing applies, a
 * reset, and an explicit fetch.
 */
namespace Soap.GuardianPropertyContract
{
    using System.Drawing;

    public interface IPreviewable
    {
        bool IsPreviewable { get; }

        Bitmap PreviewImage { get; }

        Bitmap PreviewImageWide { get; }

        void ResetPreviewImages();

        Bitmap GetPreviewImage(bool awaitOperation = false);
    }
}
