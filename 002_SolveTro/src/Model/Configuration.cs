/*
 * SQLite row storing one configuration value under its name, the primary key.
 */
using SQLite;

namespace SolveTro.Model
{
    public class Configuration
    {
        [PrimaryKey]
        public string ConfigurationName { get; set; }
        public string ConfigurationValue { get; set; }
    }
}
