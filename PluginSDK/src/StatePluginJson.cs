/*
 * Builds "v2/notifyPluginState" messages: each AddStateObject overload appends a name/value entry
 * to a private array. AddStatesParams writes appGUID, moduleName and the array into params from
 * the current AppGUID and ModuleName values.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSDK
{
    public class StatePluginJson : BasePluginJson
    {
        private JArray StatesJson { get; set; }

        public StatePluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginState);

            StatesJson = new JArray();
        }

        public void AddStatesParams()
        {
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            AddParamsProperty(Constants.ModuleKey.ModuleName, ModuleName);
            AddParamsProperty(Constants.ModuleKey.States, StatesJson);
        }

        /// <summary>
        /// Entries are appended in call order, and a repeated name is kept as a separate entry.
        /// </summary>
        public JObject AddStateObject(string name, string value)
        {
            var state = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Properties.Key.Value] = value
            };
            StatesJson.Add(state);
            return state;
        }

        /// <summary>
        /// This overload stores a JSON array as the value instead of a string.
        /// </summary>
        public JObject AddStateObject(string name, JArray value)
        {
            var state = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Properties.Key.Value] = value
            };
            StatesJson.Add(state);
            return state;
        }
    }
}
