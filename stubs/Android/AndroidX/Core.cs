// Stand-in for Xamarin.AndroidX.Core: ContextCompat.CheckSelfPermission (every permission is granted) and the AndroidX activity base.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }
    }
}

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
    }
}
