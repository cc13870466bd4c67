using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    /// <summary>
    /// Configuration here resolves to SolveTro.Model.Configuration through the using above. Its ids
    /// are strings.
    /// </summary>
    public interface IConfigurationRepository: IDisposable
    {
        List<Configuration> GetAllConfigurationsData();

        Configuration GetConfigurationData(string ConfigurationID);

        void DeleteAllConfigurations();

        void DeleteConfiguration(string ConfigurationID);

        void InsertConfiguration(Configuration Configuration);

        void UpdateConfiguration(Configuration Configuration);
    }
}
