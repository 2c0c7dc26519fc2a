/*
 * Holds the string literals of the plugin message protocol: JSON-RPC envelope keys, method names
 * with their version prefix, the authorization suffix used in signing, and the keys and allowed
 * values for modules, commands, acks, states, events, metrics, configurations, alarms and alerts.
 * Nested Key classes derive from BasicKey, so shared names such as Name or Value can be reached
 * through each of them; for example, Commands.Key.Name is "name".
 */
using System;

namespace PluginSDK
{
    public static class Constants
    {
        public const string JSONFile = "PluginDef.json";

        public const string JSONRPCVersion = "2.0";

        /// <summary>
        /// The pattern gives a four-digit year, month and day with no separators, then 24-hour time
        /// to the second.
        /// </summary>
        public static readonly String logDateTimeFormat = "yyyyMMdd HH:mm:ss";

        public class Methods
        {
            /// <summary>
            /// Joins a version and an API name with '/': GetAPI("v2", "notifyPluginEvent") returns
            /// "v2/notifyPluginEvent", the form the message classes store in method.
            /// </summary>
            public static string GetAPI(string version, string api)
            {
                return version + "/" + api;
            }

            public class Version
            {
                public const string V1 = "v1";
                public const string V2 = "v2";
            }

            public class Auth
            {
                /// <summary>
                /// Signing and checking both depend on this value: MethodAuth appends it, and
                /// ValidateSignature searches for it followed by '=' to cut out the encoded
                /// signature, so both sides must use the same text.
                /// </summary>
                public const string Suffix = "authorization";

                public static string MethodAuth(string API)
                {
                    // Example: MethodAuth("v2/notifyPluginState") returns
                    // "v2/notifyPluginState?authorization=", and the Argon2 encoded string is
                    // appended after it.
                    return API + "?" + Suffix + "=";
                }
            }

            /// <summary>
            /// These API names carry no version prefix; combine them with a Version value through
            /// GetAPI.
            /// </summary>
            public const string NotifyPluginUpdate = "notifyPluginUpdate";
            public const string NotifyPluginCommand = "notifyPluginCommand";
            public const string NotifyPluginCommandAck = "notifyPluginCommandAck";
            public const string NotifyPluginConfigurationAck = "notifyPluginConfigurationAck";
            public const string NotifyPluginState = "notifyPluginState";
            public const string NotifyPluginMetric = "notifyPluginMetric";
            public const string NotifyPluginEvent = "notifyPluginEvent";
            public const string NotifyPluginConfigration = "notifyPluginConfiguration";
            public const string NotifyPluginAlarmUpdate = "notifyPluginAlarmUpdate";
            public const string NotifyPluginAlert = "notifyPluginAlert";
        }

        public class CommonKey
        {
            public const string JSONRPC = "jsonrpc";
            public const string Method = "method";
            public const string Params = "params";
            public const string AppGUID = "appGUID";
            /// <summary>
            /// Written into params on each signing as Unix seconds; ValidateSignature rejects any
            /// message whose params lacks this key.
            /// </summary>
            public const string Epoch = "epoch";
        }

        public class Update
        {
            public class Key
            {
                public const string AppName = "appName";
                public const string DisplayName = "displayName";
                public const string Type = "type";
                public const string Version = "version";
                public const string Modules = "modules";
            }

            /// <summary>
            /// Values offered for the type argument of UpdatePluginJson.AddUpdateParams.
            /// </summary>
            public class Type
            {
                public const string InBand = "ib";
                public const string OutOfBand = "oob";
            }
        }

        /// <summary>
        /// Keys inside a module object, also used as the names of the arrays the message classes
        /// place in params, such as states or metrics.
        /// </summary>
        public class ModuleKey
        {
            public const string ModuleName = "moduleName";
            public const string DisplayName = "displayName";
            public const string Properties = "properties";
            public const string Commands = "commands";
            public const string Configurations = "configurations";
            public const string States = "states";
            public const string Events = "events";
            public const string Metrics = "metrics";
            public const string Alarms = "alarms";
        }

        public class BasicKey
        {
            public const string Name = "name";
            public const string DisplayName = "displayName";
            public const string Description = "description";
            public const string DisplayCategory = "displayCategory";
            public const string DisplayType = "displayType";
            public const string Value = "value";
        }

        public class Properties
        {
            /// <summary>
            /// Empty subclass that exposes only the BasicKey names.
            /// </summary>
            public class Key : BasicKey
            {
            }

            public class DisplayType
            {
                public const string String = "string";
                public const string Table = "table";
            }
        }

        public class Commands
        {
            public class Key : BasicKey
            {
                public const string Type = "type";
                public const string DisplayFormat = "displayFormat";
                public const string DisplayValues = "displayValues";
                public const string Required = "required";
                public const string SerialNumber = "serialNumber";
            }

            /// <summary>
            /// These displayType values change what AddCommandParam writes: "datetime" adds
            /// displayFormat, and "switch", "checkbox" and "list" add displayValues; the comparison
            /// is exact and case-sensitive.
            /// </summary>
            public class DisplayType
            {
                public const string String = "string";
                public const string DateTime = "datetime";
                public const string Switch = "switch";
                public const string CheckBox = "checkbox";
                public const string List = "list";
                public const string TFile = "file";
                public const string BlobStore = "blobstore";
            }

            /// <summary>
            /// Type value written into every command built by AddCommandJson.
            /// </summary>
            public const string TypeAsync = "asynchronous";
        }

        public class CommandAcks
        {
            public class Key : BasicKey
            {
                public const string CommandId = "commandId";
                public const string CommandSource = "commandSource";
                public const string CommandState = "commandState";
                public const string CommandAcks = "commandAcks";
                public const string ClientAppGUID = "clientAppGUID";
                public const string Result = "result";
                public const string Status = "status";
                public const string Error = "error";
                public const string Message = "message";
                public const string Code = "code";
                public const string Reason = "reason";
            }

            /// <summary>
            /// AddCommandAcksParams treats "ACCEPTED" on its own and attaches the acks array only
            /// for the other states.
            /// </summary>
            public class State
            {
                public const string Accepted = "ACCEPTED";
                public const string Rejected = "REJECTED";
                public const string Acked = "ACKED";
                public const string Errored = "ERRORED";
            }

            /// <summary>
            /// Values offered for the cmdSrc argument of AddCommandAcksParams.
            /// </summary>
            public class Source
            {
                public const string Local = "local";
                public const string Remote = "remote";
            }
        }

        public class States
        {
            public class Key : BasicKey
            {
            }

            public class DisplayType
            {
                public const string String = "string";
                public const string Table = "table";
            }
        }

        public class Events
        {
            public class Key : BasicKey
            {
            }
        }

        public class Metrics
        {
            public class Key : BasicKey
            {
                public const string DisplayUnit = "displayUnit";
            }

            public class DisplayType
            {
                public const string Temperature = "temperature";
            }
        }

        public class Configurations
        {
            public class Key : BasicKey
            {
                public const string DisplayFormat = "displayFormat";
                public const string DisplayValues = "displayValues";
                public const string Enabled = "enabled";
            }

            public class DisplayType
            {
                public const string String = "string";
                public const string DateTime = "datetime";
                public const string Switch = "switch";
                public const string CheckBox = "checkbox";
                public const string List = "list";
            }
        }

        public class Alarms
        {
            public class Key : BasicKey
            {
                public const string Enabled = "enabled";
                public const string Modules = "modules";
            }
        }

        public class Alerts
        {
            public class Key : BasicKey
            {
                public const string Alarms = "alarms";
                public const string Action = "action";
                public const string Time = "time";
                public const string Message = "message";
            }

            /// <summary>
            /// Values for an alert's action key.
            /// </summary>
            public class Action
            {
                public const string Trigger = "trigger";
                public const string Resolve = "resolve";
            }
        }
    }
}
