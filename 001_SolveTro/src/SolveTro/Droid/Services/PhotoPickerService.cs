/*
 * Android picture picking for the shared code, registered with the Xamarin.Forms
 * DependencyService. An image GET_CONTENT intent goes out through MainActivity, and the returned
 * task waits on MainActivity's completion source.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.Content;

using SolveTro.Contracts.Data;

using Xamarin.Forms;

[assembly: Dependency(typeof(SolveTro.Droid.Services.PhotoPickerService))]
namespace SolveTro.Droid.Services
{
    public class PhotoPickerService : IPhotoPickerService
    {
        /// <summary>
        /// Opens the picture picker; MainActivity.OnActivityResult completes the task with the
        /// chosen picture's stream, or with null when the pick is cancelled.
        /// </summary>
        public Task<Stream> GetImageStreamAsync()
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);

            // Set before starting the activity so the result handler finds it; a pick started
            // while another is pending replaces the pending source.
            MainActivity.Instance.PickImageTaskCompletionSource = new TaskCompletionSource<Stream>();
            MainActivity.Instance.StartActivityForResult(intent, MainActivity.PickImageId);
            return MainActivity.Instance.PickImageTaskCompletionSource.Task;
        }

        public byte[] ToByteArray(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                // Copies from the stream's current position to its end; the stream is not disposed
                // here.
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            throw new NotImplementedException();
        }
    }
}
