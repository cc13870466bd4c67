/*
 * A plain name and value string pair for one configuration setting.
 */
namespace SolveTro.Model.Class.OrderOnline
{
    public class ConfigurationAPI
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
