/*
 * Builds a JSON-RPC message whose method is the V2 alert-notification API, either empty or seeded
 * from an incoming alarm-update request. The second constructor copies that request's params,
 * moves its modules list into ModulesAlarms and puts an alarms array in its place. AddAlarmObject
 * appends timestamped entries to the alarms array, and AddAlertsParams writes the app ID, the
 * module name and any alarms into the params.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PluginSDK
{
    public class AlertPluginJson : BasePluginJson
    {

        public AlertPluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginAlert);
        }

        /// <summary>
        /// The request must hold a params object with a modules entry, or one of the loops below
        /// throws a NullReferenceException.
        /// </summary>
        public AlertPluginJson(JObject alarmUpdateJson)
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginAlert);

            foreach (JProperty prop in (alarmUpdateJson[Constants.CommonKey.Params] as JObject).Properties())
            {
                // A name already present is overwritten, so update values win over existing ones
                // while other existing params stay.
                if (ParamsJson.ContainsKey(prop.Name))
                    ParamsJson[prop.Name] = prop.Value;
                else
                    ParamsJson.Add(prop);
            }

            //collect the module alarm list
            foreach (JToken row in ParamsJson[Constants.Alarms.Key.Modules])
            {
                // Rows that are not JSON objects are added as null entries.
                ModulesAlarms.Add(row as JObject);
            }

            // Any incoming module name is replaced with this instance's ModuleName.
            ParamsJson[Constants.ModuleKey.ModuleName] = ModuleName;

            // The raw modules list is dropped from the params once copied, so it is not sent back
            // out.
            ParamsJson.Remove(Constants.Alarms.Key.Modules);

            if (AlarmsJson == null)
                AlarmsJson = new JArray();
            ParamsJson[Constants.Alerts.Key.Alarms] = AlarmsJson;
        }

        private JArray AlarmsJson { get; set; }

        public readonly List<JObject> ModulesAlarms = new List<JObject>();
        


        public void AddAlertsParams()
        {
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            AddParamsProperty(Constants.ModuleKey.ModuleName, ModuleName);
            if (AlarmsJson != null)
            {
                AddParamsProperty(Constants.Alerts.Key.Alarms, AlarmsJson);
            }
        }

        /// <summary>
        /// Creates the alarms array on first use, so alarms can be added with either constructor.
        /// </summary>
        public JObject AddAlarmObject(string name, string action, string message)
        {
            JObject alarm = new JObject()
            {
                [Constants.Alerts.Key.Name] = name,
                [Constants.Alerts.Key.Action] = action,
                [Constants.Alerts.Key.Time] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
                [Constants.Alerts.Key.Message] = message,
            };

            if (AlarmsJson == null)
                AlarmsJson = new JArray();

            AlarmsJson.Add(alarm);
            return alarm;
        }
    }
}
