// Stand-ins for Syncfusion.Licensing (keeps the key it is given), Syncfusion.Data.Extensions.ForEach, and the Syncfusion namespaces the code only imports.
using System;
using System.Collections.Generic;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string registeredKey;

        public static void RegisterLicense(string licenseKey)
        {
            registeredKey = licenseKey;
        }
    }
}

namespace Syncfusion.Data.Extensions
{
    public static class FunctionalExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}

namespace Syncfusion.Data
{
    public class SortDescriptor
    {
    }
}

namespace Syncfusion.DataSource.Extensions
{
    public static class DataSourceExtensions
    {
    }
}

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class SfNumericTextBox
    {
    }
}
