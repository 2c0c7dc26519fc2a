/*
 * Builds "v2/notifyPluginMetric" messages: AddMetricObject appends name/value entries to a private
 * array. AddMetricsParams writes appGUID, moduleName and that array into params from the current
 * property values.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSDK
{
    public class MetricPluginJson : BasePluginJson
    {
        private JArray MetricsJson { get; set; }

        public MetricPluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginMetric);
            MetricsJson = new JArray();
        }

        public void AddMetricsParams()
        {
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            AddParamsProperty(Constants.ModuleKey.ModuleName, ModuleName);
            AddParamsProperty(Constants.ModuleKey.Metrics, MetricsJson);
        }

        /// <summary>
        /// Values are integers and are stored as JSON numbers, unlike the string values of event
        /// and state entries.
        /// </summary>
        public JObject AddMetricObject(string name, int value)
        {
            var metric = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.Properties.Key.Value] = value
            };
            MetricsJson.Add(metric);
            return metric;
        }
    }
}
