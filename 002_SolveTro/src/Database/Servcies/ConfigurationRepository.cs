/*
 * Configuration table access via the shared Repository base, with every method forwarding to it;
 * rows are looked up by name rather than by a numeric id.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class ConfigurationRepository : Repository<Configuration>, IConfigurationRepository
    {
        /// <summary>
        /// ConfigurationName is the key, so GetConfigurationData takes a name, and
        /// UpdateConfiguration, on a table without a primary key, replaces the rows with that name.
        /// </summary>
        public ConfigurationRepository() : base(nameof(Configuration.ConfigurationName))
        {
        }

        public List<Configuration> GetAllConfigurationsData()
        {
            return GetAll();
        }

        public Configuration GetConfigurationData(string ConfigurationID)
        {
            return Get(ConfigurationID);
        }

        public void DeleteAllConfigurations()
        {
            DeleteAll();
        }

        public void DeleteConfiguration(string ConfigurationID)
        {
            Delete(ConfigurationID);
        }

        public void InsertConfiguration(Configuration Configuration)
        {
            Insert(Configuration);
        }

        public void UpdateConfiguration(Configuration Configuration)
        {
            Update(Configuration);
        }
    }
}
