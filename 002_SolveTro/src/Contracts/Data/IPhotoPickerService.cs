/*
 * Contract to pick an image as a stream, copy a stream into a byte array, and resize image bytes
 * to a given width and height.
 */
using System.IO;
using System.Threading.Tasks;

namespace SolveTro.Contracts.Data
{
    public interface IPhotoPickerService
    {
        Task<Stream> GetImageStreamAsync();
        byte[] ToByteArray(Stream stream);
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
