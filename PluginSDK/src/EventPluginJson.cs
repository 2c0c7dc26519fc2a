/*
 * Builds "v2/notifyPluginEvent" messages: AddEventObject appends name/value entries to a private
 * array. AddEventsParams then writes appGUID, moduleName and that array into params from the
 * current property values, so set AppGUID and ModuleName first.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSDK
{
    public class EventPluginJson : BasePluginJson
    {
        private JArray EventsJson { get; set; }

        public EventPluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginEvent);
            EventsJson = new JArray();
        }

        public void AddEventsParams()
        {
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            AddParamsProperty(Constants.ModuleKey.ModuleName, ModuleName);
            AddParamsProperty(Constants.ModuleKey.Events, EventsJson);
        }

        public JObject AddEventObject(string name, string value)
        {
            var eve = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.Properties.Key.Value] = value
            };
            // Each call appends; entries are never merged or removed, so a repeated name appears
            // twice.
            EventsJson.Add(eve);
            return eve;
        }
    }
}
