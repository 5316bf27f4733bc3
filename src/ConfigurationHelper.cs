/*
 * Reads a single appSettings value from the executable's configuration, logging any failure and
 * returning null.
 */
using System;

namespace NovelUserLogin
{
    public class ConfigurationHelper
    {
        public static string GetConfigurationByKey(string key)
        {
            try
            {
                // The configuration file is reopened on every call, so edits made while the
                // program runs are picked up.
                System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

                // A missing key makes the indexer return null, so .Value throws; this is caught
                // below.
                return configuration.AppSettings.Settings[key].Value;
            }
            catch(Exception ex)
            {
                NovelLogManagement.NovelLog.WriteLog(NovelLogManagement.Log4NetLevel.Error,
                    "NovelMedicalStation",
                    "NovelUserLogin",
                    "Failed to find configuration for key {0}, error: {1}", key, ex.Message);
            }
            // Reached only after an error has been logged.
            return null;
        }
    }
}
