// Stand-in for Android.Runtime (Mono.Android): [GeneratedEnum] and the resource id manager of generated Resource classes.
namespace Android.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : System.Attribute
    {
    }

    public static class ResourceIdManager
    {
        // The ids of this build are final already; there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}
