/*
 * Builds "v2/notifyPluginUpdate" messages that describe a plugin and its modules. The AddProperty,
 * State, Event, Metric, Command and Alarm helpers only build and return standalone objects. The
 * caller collects them into JArrays and passes those to AddModuleObject, which appends a module to
 * a private list. AddUpdateParams writes the plugin fields and that list into params. Optional
 * string fields are written only when they are not null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSDK
{
    public class UpdatePluginJson : BasePluginJson
    {
        private JArray ModulesJson { get; set; }

        public UpdatePluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginUpdate);

            ModulesJson = new JArray();
        }

        /// <summary>
        /// The appGUID written here is read from the AppGUID property, so set it first. displayName
        /// is left out when null, while appName, type and version are always written;
        /// Constants.Update.Type offers "ib" and "oob" for type.
        /// </summary>
        public void AddUpdateParams(string appName, string displayName, string type, string version)
        {
            AddParamsProperty(Constants.Update.Key.AppName, appName);
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            if (displayName != null)
                AddParamsProperty(Constants.Update.Key.DisplayName, displayName);
            AddParamsProperty(Constants.Update.Key.Type, type);
            AddParamsProperty(Constants.Update.Key.Version, version);

            AddParamsProperty(Constants.Update.Key.Modules, ModulesJson);
        }

        /// <summary>
        /// Each module takes its name from the current ModuleName property, so set ModuleName
        /// before each call when describing several modules; that setter also writes moduleName
        /// into params. Any null array leaves its key out of the module.
        /// </summary>
        public JObject AddModuleObject(string displayName, JArray properties, JArray states, JArray events, JArray metrics, JArray commands, JArray alarms)
        {
            var module =new JObject { [Constants.ModuleKey.ModuleName] = ModuleName };
            if (displayName != null)
                module[Constants.ModuleKey.DisplayName] = displayName;
            if (properties != null)
                module[Constants.ModuleKey.Properties] = properties;
            if (states != null)
                module[Constants.ModuleKey.States] = states;
            if (events != null)
                module[Constants.ModuleKey.Events] = events;
            if (metrics != null)
                module[Constants.ModuleKey.Metrics] = metrics;
            if (commands != null)
                module[Constants.ModuleKey.Commands] = commands;
            if (alarms != null)
                module[Constants.ModuleKey.Alarms] = alarms;

            ModulesJson.Add(module);
            return module;
        }

        /// <summary>
        /// name, displayType and value are always present, and the other fields only when not null.
        /// The object joins this message only after it is put into an array passed to
        /// AddModuleObject.
        /// </summary>
        public JObject AddPropertyJson(string name, string displayCategory, string displayName, string description, string displayType, string value)
        {
            var prop = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Properties.Key.DisplayType] = displayType,
                [Constants.Properties.Key.Value] = value
            };
            if (displayCategory != null)
                prop[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                prop[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                prop[Constants.Properties.Key.Description] = description;
            return prop;
        }

        /// <summary>
        /// Same as the string overload, but the value is a JSON array.
        /// </summary>
        public JObject AddPropertyJson(string name, string displayCategory, string displayName, string description, string displayType, JArray value)
        {
            var prop = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Properties.Key.DisplayType] = displayType,
                [Constants.Properties.Key.Value] = value
            };
            if (displayCategory != null)
                prop[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                prop[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                prop[Constants.Properties.Key.Description] = description;
            return prop;
        }

        /// <summary>
        /// State descriptions carry no value; name and displayType are always written.
        /// </summary>
        public JObject AddStateJson(string name, string displayCategory, string displayName, string description, string displayType)
        {
            var state = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Properties.Key.DisplayType] = displayType
            };
            if (displayCategory != null)
                state[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                state[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                state[Constants.Properties.Key.Description] = description;
            return state;
        }

        public JObject AddEventJson(string name, string displayCategory, string displayName, string description)
        {
            var eve = new JObject
            {
                [Constants.BasicKey.Name] = name
            };
            if (displayCategory != null)
                eve[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                eve[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                eve[Constants.Properties.Key.Description] = description;
            return eve;
        }

        /// <summary>
        /// displayUnit is always written, while displayType, required in the other helpers, is
        /// written here only when not null.
        /// </summary>
        public JObject AddMetricJson(string name, string displayCategory, string displayName, string description, string displayUnit, string displayType)
        {
            var metric = new JObject
            {
                [Constants.Properties.Key.Name] = name,
                [Constants.Metrics.Key.DisplayUnit] = displayUnit
            };

            if (displayCategory != null)
                metric[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                metric[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                metric[Constants.Properties.Key.Description] = description;
            if (displayType != null)
                metric[Constants.Properties.Key.DisplayType] = displayType;
            return metric;
        }

        /// <summary>
        /// Every command gets type "asynchronous"; cmdParams, an array of objects such as those
        /// from AddCommandParam, goes under params only when given.
        /// </summary>
        public JObject AddCommandJson(string name, string displayCategory, string displayName, string description, JArray cmdParams)
        {
            var cmd = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.Commands.Key.Type] = Constants.Commands.TypeAsync
            };

            if (displayCategory != null)
                cmd[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                cmd[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                cmd[Constants.Properties.Key.Description] = description;
            if (cmdParams != null)
                cmd[Constants.CommonKey.Params] = cmdParams;
            return cmd;
        }

        /// <summary>
        /// required is always written as a boolean. displayFormat is kept only for displayType
        /// "datetime", and displayValues only for "switch", "checkbox" or "list", so for "string"
        /// both arguments are dropped.
        /// </summary>
        public JObject AddCommandParam(string name, string displayName, string description, string displayType, bool required, string displayFormat, JArray displayValues)
        {
            var param = new JObject
            {
                [Constants.Commands.Key.Name] = name,
                [Constants.Commands.Key.DisplayType] = displayType,
                [Constants.Commands.Key.Required] = required,
            };
            if (displayName != null)
                param[Constants.Commands.Key.DisplayName] = displayName;
            if (description != null)
                param[Constants.Commands.Key.Description] = description;
            if (Constants.Commands.DisplayType.DateTime.Equals(displayType))
            {
                param[Constants.Commands.Key.DisplayFormat] = displayFormat;
            }
            if (Constants.Commands.DisplayType.Switch.Equals(displayType) ||
                Constants.Commands.DisplayType.CheckBox.Equals(displayType) ||
                Constants.Commands.DisplayType.List.Equals(displayType))
            {
                param[Constants.Commands.Key.DisplayValues] = displayValues;
            }

            return param;
        }

        public JObject AddAlarmJson(string name, string displayCategory, string displayName, string description, JArray alarmParam)
        {
            // Unlike AddCommandJson, params is set without a null check.
            var alarm = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.CommonKey.Params] = alarmParam
            };

            if (displayCategory != null)
                alarm[Constants.Properties.Key.DisplayCategory] = displayCategory;
            if (displayName != null)
                alarm[Constants.Properties.Key.DisplayName] = displayName;
            if (description != null)
                alarm[Constants.Properties.Key.Description] = description;
            return alarm;
        }


        /// <summary>
        /// Alarm parameters share the command parameter shape and its displayType rules.
        /// </summary>
        public JObject AddAlarmParam(string name, string displayName, string description, string displayType, bool required, string displayFormat, JArray displayValues)
        {
            return AddCommandParam(name, displayName, description, displayType, required, displayFormat, displayValues);
        }
    }
}
