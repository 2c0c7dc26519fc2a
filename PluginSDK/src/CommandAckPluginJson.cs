/*
 * Builds "v2/notifyPluginCommandAck" messages that answer a received command. The copying
 * constructor takes the incoming params as a base, moves its commands into the Commands list and
 * puts a commandAcks array in their place. Acks added later go into that array, and
 * AddCommandAcksParams fills the identifying fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSDK
{
    public class CommandAckPluginJson : BasePluginJson
    {
        private JArray CommandAcksJson { get; set; }
        public readonly List<JObject> Commands = new List<JObject>();
        public CommandAckPluginJson()
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginCommandAck);
        }

        /// <summary>
        /// The incoming request must contain a params object with a commands array; entries that
        /// are not objects are stored in Commands as null.
        /// </summary>
        public CommandAckPluginJson(JObject commandJson)
        {
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginCommandAck);

            //Copy to JsonObj.ParamsJson
            foreach (JProperty p in ((JObject)commandJson[Constants.CommonKey.Params]).Properties()) {
                if (ParamsJson.ContainsKey(p.Name))
                    ParamsJson[p.Name] = p.Value;
                else 
                    ParamsJson.Add(p);
            }

            foreach(var command in ParamsJson[Constants.ModuleKey.Commands])
            {
                Commands.Add(command as JObject);
            }

            ParamsJson.Remove(Constants.ModuleKey.Commands);
            if (CommandAcksJson == null)
                CommandAcksJson = new JArray();
            // This array is already under params, so acks added later with AddCommandAckObject are
            // included in the message with no further step.
            ParamsJson[Constants.CommandAcks.Key.CommandAcks] = CommandAcksJson;
        }

        public void SetCommandState(string commandState)
        {
            if (ParamsJson != null)
                ParamsJson[Constants.CommandAcks.Key.CommandState] = commandState;
            else
                Console.WriteLine("Please init ParamsJson before set commandState");
        }

        /// <summary>
        /// The appGUID written here is the AppGUID property's stored value, which the copying
        /// constructor never fills, so set AppGUID first or the copied appGUID is replaced.
        /// </summary>
        public void AddCommandAcksParams(string moduleName, string cmdId, string cmdSrc, string cmdState)
        {
            AddParamsProperty(Constants.CommonKey.AppGUID, AppGUID);
            AddParamsProperty(Constants.ModuleKey.ModuleName, moduleName);
            AddParamsProperty(Constants.CommandAcks.Key.CommandId, cmdId);
            AddParamsProperty(Constants.CommandAcks.Key.CommandSource, cmdSrc);
            AddParamsProperty(Constants.CommandAcks.Key.CommandState, cmdState);

            // Only states other than the exact string "ACCEPTED" attach the acks array; with the
            // parameterless constructor this is also skipped while no ack has been added.
            if (!Constants.CommandAcks.State.Accepted.Equals(cmdState))
            {
                if(CommandAcksJson != null)
                    AddParamsProperty(Constants.CommandAcks.Key.CommandAcks, CommandAcksJson);
            }
        }

        public JObject AddCommandAckObject(string name,string result)
        {
            var cmdAck = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.CommandAcks.Key.Result] = result
            };

            // Created on first use, because the parameterless constructor never creates the array.
            if (CommandAcksJson == null)
                CommandAcksJson = new JArray();
            CommandAcksJson.Add(cmdAck);

            return cmdAck;
        }

        public JObject AddCommandAckObject(string name, JObject result)
        {
            var cmdAck = new JObject
            {
                [Constants.BasicKey.Name] = name,
                [Constants.CommandAcks.Key.Result] = result
            };

            if (CommandAcksJson == null)
                CommandAcksJson = new JArray();
            CommandAcksJson.Add(cmdAck);

            return cmdAck;
        }
    }
}
