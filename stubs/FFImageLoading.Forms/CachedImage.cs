// Stand-in for FFImageLoading.Forms.CachedImage: a Forms Image (no cache, no downsampling).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
        public double DownsampleWidth { get; set; }
        public double DownsampleHeight { get; set; }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
    }
}
