using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PluginSDK
{
    /// <summary>
    /// Builds a notifyPluginAlert message; alarms are collected in one array that is attached to
    /// params under "alarms".
    /// </summary>
    public class AlertPluginJson : BasePluginJson
    {

        public AlertPluginJson()
        {
            JsonObj["method"] = Constants.Methods.GetAPI("v2", "notifyPluginAlert"); ;
        }

        /// <summary>
        /// Copies every params property from an alarm-update request, then swaps its "modules" list
        /// for moduleName and an empty alarms array. Throws if params or modules is missing.
        /// </summary>
        public AlertPluginJson(JObject alarmUpdateJson)
        {
            JsonObj["method"] = Constants.Methods.GetAPI("v2", "notifyPluginAlert"); ;

            foreach (JProperty prop in (alarmUpdateJson["params"] as JObject).Properties())
            {
                if (ParamsJson.ContainsKey(prop.Name))
                    ParamsJson[prop.Name] = prop.Value;
                else
                    ParamsJson.Add(prop);
            }

            //collect the module alarm list
            foreach (JToken row in ParamsJson["modules"])
            {
                // Rows that are not objects are stored as null.
                ModulesAlarms.Add(row as JObject);
            }

            // Reads ModuleName after the copy, so a moduleName from the request is overwritten.
            ParamsJson["moduleName"] = ModuleName;

            ParamsJson.Remove("modules");

            if (AlarmsJson == null)
                AlarmsJson = new JArray();
            // The same array instance is referenced, so later AddAlarmObject calls show up in
            // params.
            ParamsJson["alarms"] = AlarmsJson;
        }

        private JArray AlarmsJson { get; set; }

        public readonly List<JObject> ModulesAlarms = new List<JObject>();
        


        /// <summary>
        /// Only adds alarms when at least one alarm was created or the alarm-update constructor
        /// ran.
        /// </summary>
        public void AddAlertsParams()
        {
            AddParamsProperty("appGUID", AppGUID);
            AddParamsProperty("moduleName", ModuleName);
            if (AlarmsJson != null)
            {
                AddParamsProperty("alarms", AlarmsJson);
            }
        }

        /// <summary>
        /// Time is Unix seconds as an invariant-culture string, e.g. 1700000000 becomes
        /// "1700000000". Returns the added object so callers can add fields.
        /// </summary>
        public JObject AddAlarmObject(string name, string action, string message)
        {
            JObject alarm = new JObject()
            {
                ["name"] = name,
                ["action"] = action,
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
                ["message"] = message,
            };

            if (AlarmsJson == null)
                AlarmsJson = new JArray();

            AlarmsJson.Add(alarm);
            return alarm;
        }
    }
}
