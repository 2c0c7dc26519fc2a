/*
 * Tests the SDK's message builders and request checks through the JSON objects they produce.
 * SignedRequest plays the sending side: it copies a params object into a BasePluginJson, signs it,
 * and returns the compact text. That text is what ValidateRequest and the reply builders consume.
 * CommandParams and AlarmParams supply the two request bodies the plugin answers. The builder
 * tests read JsonObj back key by key. The signature test checks that a signature binds both the
 * key and the content. The request tests feed valid, re-signed and broken texts to ValidateRequest
 * and compare its Status and JSON-RPC error code.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginSDK;
using Xunit;

namespace Backend.Tests
{
    public class PluginSDKTests
    {
        /// <summary>
        /// A request passes ValidateRequest only when its appGUID equals the one given to the
        /// validator; the "wrong appGUID" case relies on this.
        /// </summary>
        private const string AppGUID = "5f0c6b2e-app";
        private const string Key = "access-key-1";

        /// <summary>A request as the agent sends it: params copied in, then signed and stamped.</summary>
        internal static string SignedRequest(string method, JObject paramsJson, string key = Key, string jsonrpc = "2.0")
        {
            var msg = new BasePluginJson { AccessKey = key };
            // Overwriting jsonrpc before signing gives the "jsonrpc 1.0" case a request that is
            // correctly signed yet still refused with -32602.
            msg.JsonObj[Constants.CommonKey.JSONRPC] = jsonrpc;
            msg.JsonObj[Constants.CommonKey.Method] = method;
            // Each property is copied into the existing ParamsJson rather than replacing it, so
            // anything the constructor put there stays.
            foreach (var p in paramsJson.Properties())
                msg.ParamsJson[p.Name] = p.Value;
            // Signing comes after every field is set, so the "tampered" case can break the
            // signature by editing the returned text.
            msg.SignNTimeJsonRpc();
            return msg.JsonObj.ToString(Formatting.None);
        }

        /// <summary>
        /// The two commands let the ack test check that acks keep the request's order, "reboot"
        /// then "scan".
        /// </summary>
        private static JObject CommandParams(string appGUID = AppGUID) => new JObject
        {
            ["appGUID"] = appGUID,
            ["moduleName"] = "disk",
            ["commandId"] = "c-7",
            ["commands"] = new JArray { new JObject { ["name"] = "reboot" }, new JObject { ["name"] = "scan" } }
        };

        private static JObject AlarmParams() => new JObject
        {
            ["appGUID"] = AppGUID,
            ["modules"] = new JArray { new JObject { ["moduleName"] = "disk", ["alarms"] = new JArray { new JObject { ["name"] = "hot", ["enabled"] = true } } } }
        };

        [Fact]
        public void UpdateMessageHoldsAppFieldsAndModule()
        {
            var update = new UpdatePluginJson { AppGUID = AppGUID, ModuleName = "disk" };
            update.AddUpdateParams("SSD", "SSD plugin", Constants.Update.Type.OutOfBand, "1.2");
            var cmdParam = update.AddCommandParam("when", "When", null, Constants.Commands.DisplayType.DateTime, true, "yyyy-MM-dd", null);
            var alarmParam = update.AddAlarmParam("level", null, null, Constants.Commands.DisplayType.List, false, null, new JArray("low", "high"));
            // The arrays go in this order: properties, states, events, metrics, commands, alarms.
            update.AddModuleObject("Disk",
                new JArray { update.AddPropertyJson("model", "info", "Model", null, Constants.Properties.DisplayType.String, "X1") },
                new JArray { update.AddStateJson("health", null, "Health", null, Constants.States.DisplayType.String) },
                new JArray { update.AddEventJson("plugged", null, null, "Drive plugged") },
                new JArray { update.AddMetricJson("temp", null, null, null, "C", Constants.Metrics.DisplayType.Temperature) },
                new JArray { update.AddCommandJson("backup", null, null, null, new JArray { cmdParam }) },
                new JArray { update.AddAlarmJson("hot", null, null, null, new JArray { alarmParam }) });

            var p = update.JsonObj["params"];
            Assert.Equal("v2/notifyPluginUpdate", (string)update.JsonObj["method"]);
            // The keys are read in a fixed order, so each expected value is compared with the key
            // at the same position; OutOfBand serializes as "oob".
            Assert.Equal(new[] { "SSD", AppGUID, "SSD plugin", "oob", "1.2" }, new[] { "appName", "appGUID", "displayName", "type", "version" }.Select(k => (string)p[k]));
            var module = p["modules"][0];
            Assert.Equal("disk", (string)module["moduleName"]);
            Assert.Equal("X1", (string)module["properties"][0]["value"]);
            Assert.Equal("health", (string)module["states"][0]["name"]);
            Assert.Equal("Drive plugged", (string)module["events"][0]["description"]);
            Assert.Equal("temperature", (string)module["metrics"][0]["displayType"]);
            // The command was built with nulls, yet it reads back the type "asynchronous".
            Assert.Equal("asynchronous", (string)module["commands"][0]["type"]);
            Assert.Equal("yyyy-MM-dd", (string)module["commands"][0]["params"][0]["displayFormat"]);
            Assert.Equal("high", (string)module["alarms"][0]["params"][0]["displayValues"][1]);
            // Assert.Null passes only if the displayFormat key is missing, because a key holding
            // JSON null would return a non-null JValue.
            Assert.Null(module["alarms"][0]["params"][0]["displayFormat"]);
        }

        [Fact]
        public void StateMetricAndEventMessagesCarryTheirRows()
        {
            // Each builder gets its params section before a row is added to it.
            var state = new StatePluginJson { AppGUID = AppGUID, ModuleName = "disk" };
            state.AddStatesParams();
            state.AddStateObject("health", "Good");
            var metric = new MetricPluginJson { AppGUID = AppGUID, ModuleName = "disk" };
            metric.AddMetricsParams();
            metric.AddMetricObject("temp", 41);
            var eve = new EventPluginJson { AppGUID = AppGUID, ModuleName = "disk" };
            eve.AddEventsParams();
            eve.AddEventObject("plugged", "slot 2");

            Assert.Equal("v2/notifyPluginState", (string)state.JsonObj["method"]);
            Assert.Equal("Good", (string)state.JsonObj["params"]["states"][0]["value"]);
            Assert.Equal("v2/notifyPluginMetric", (string)metric.JsonObj["method"]);
            // The metric value stays a JSON number, so it casts straight to int.
            Assert.Equal(41, (int)metric.JsonObj["params"]["metrics"][0]["value"]);
            Assert.Equal("v2/notifyPluginEvent", (string)eve.JsonObj["method"]);
            Assert.Equal("slot 2", (string)eve.JsonObj["params"]["events"][0]["value"]);
            Assert.Equal("disk", (string)eve.JsonObj["params"]["moduleName"]);
        }

        [Fact]
        public void AlertIsBuiltFreshOrFromAnAlarmUpdate()
        {
            var fresh = new AlertPluginJson { AppGUID = AppGUID, ModuleName = "disk" };
            fresh.AddAlertsParams();
            // Calling AddAlertsParams with no alarms yet writes no alarms key; the second call,
            // after AddAlarmObject, does write it.
            Assert.Null(fresh.JsonObj["params"]["alarms"]);
            fresh.AddAlarmObject("hot", Constants.Alerts.Action.Trigger, "72C");
            fresh.AddAlertsParams();
            Assert.Equal("v2/notifyPluginAlert", (string)fresh.JsonObj["method"]);
            Assert.Equal("72C", (string)fresh.JsonObj["params"]["alarms"][0]["message"]);

            var request = JObject.Parse(SignedRequest("v2/notifyPluginAlarmUpdate", AlarmParams()));
            // The alert built from a request keeps its appGUID but drops its modules list;
            // ModuleName still has to be set by the caller.
            var alert = new AlertPluginJson(request) { ModuleName = "disk" };
            alert.AddAlarmObject((string)alert.ModulesAlarms[0]["alarms"][0]["name"], Constants.Alerts.Action.Resolve, "ok");
            var p = alert.JsonObj["params"];
            Assert.Null(p["modules"]);
            Assert.Equal(AppGUID, (string)p["appGUID"]);
            Assert.Equal("disk", (string)p["moduleName"]);
            Assert.Equal("resolve", (string)p["alarms"][0]["action"]);
        }

        [Fact]
        public void CommandAckAnswersEachCommandOfTheRequest()
        {
            var request = JObject.Parse(SignedRequest("v2/notifyPluginCommand", CommandParams()));
            var ack = new CommandAckPluginJson(request);
            foreach (var command in ack.Commands)
                ack.AddCommandAckObject((string)command["name"], "done");
            ack.SetCommandState(Constants.CommandAcks.State.Acked);

            var p = ack.JsonObj["params"];
            Assert.Equal("v2/notifyPluginCommandAck", (string)ack.JsonObj["method"]);
            // The ack keeps the request's commandId but drops its commands array, replacing it
            // with commandAcks and commandState.
            Assert.Null(p["commands"]);
            Assert.Equal("c-7", (string)p["commandId"]);
            Assert.Equal("ACKED", (string)p["commandState"]);
            Assert.Equal(new[] { "reboot", "scan" }, p["commandAcks"].Select(a => (string)a["name"]));
        }

        [Fact]
        public void SignedMessageVerifiesWithItsKeyOnly()
        {
            var state = new StatePluginJson { AppGUID = AppGUID, ModuleName = "disk", AccessKey = Key };
            state.AddStatesParams();
            state.AddStateObject("health", "Good");
            state.SignNTimeJsonRpc();
            var text = state.JsonObj.ToString(Formatting.None);

            // Signing appends "?authorization=" and an argon2id hash string with fixed parameters
            // to the method. The character classes exclude '=', so both the salt and the hash must
            // appear without base64 padding.
            Assert.Matches(@"^v2/notifyPluginState\?authorization=\$argon2id\$v=19\$m=64,t=16,p=8\$[A-Za-z0-9+/]+\$[A-Za-z0-9+/]+$", (string)state.JsonObj["method"]);
            Assert.True(state.ValidateSignature(text));
            // The static overload takes the key explicitly; the same text fails under any other
            // key.
            Assert.False(BasePluginJson.ValidateSignature(text, "another-key"));
            // Changing one value after signing makes verification fail.
            Assert.False(state.ValidateSignature(text.Replace("Good", "Bad")));

            var request = JObject.Parse(text);
            // Verification still passes on the re-serialized text, which is indented rather than
            // compact, once GetSignedMethod's result is put back as the method.
            request["method"] = state.GetSignedMethod(request);
            Assert.True(BasePluginJson.ValidateSignature(request.ToString(), Key));
        }

        [Fact]
        public void ValidRequestsAreSortedByMethod()
        {
            var command = new ValidateRequest(SignedRequest("v2/notifyPluginCommand", CommandParams()), Key, AppGUID);
            var alarm = new ValidateRequest(SignedRequest("v2/notifyPluginAlarmUpdate", AlarmParams()), Key, AppGUID);

            Assert.Equal(ValidateRequest.RequestStatus.Commands, command.Status);
            Assert.Null(command.Error);
            Assert.Equal("c-7", (string)command.RequestJson["params"]["commandId"]);
            Assert.Equal(ValidateRequest.RequestStatus.AlarmUpdates, alarm.Status);
            Assert.Null(alarm.Error);
        }

        /// <summary>Signs as SignNTimeJsonRpc does, through the SDK's Argon2 code, with a salt the caller picks.</summary>
        private class SaltedSigner : BasePluginJson
        {
            internal static string Resign(string request, string salt)
            {
                var o = JObject.Parse(request);
                // Split('?')[0] removes the authorization suffix and leaves an unsigned method
                // unchanged.
                string method = o["method"].ToString().Split('?')[0];
                o["method"] = method;
                // The signature covers the compact text whose method is the bare name, and the
                // authorization prefix plus that signature then replace the method.
                o["method"] = Constants.Methods.Auth.MethodAuth(method) + Signature.CreateSignature(o.ToString(Formatting.None), salt, Key);
                return o.ToString(Formatting.None);
            }
        }

        [Fact]
        public void RequestSignedWithAnEightByteSaltIsAccepted()
        {
            // 8 salt bytes are 11 base64 digits: the one case where the padding is not the length mod 4
            string request = SaltedSigner.Resign(SignedRequest("v2/notifyPluginCommand", CommandParams()), "8bytesal");

            // With the salt chosen here, the request must still be read as a command request.
            Assert.Equal(ValidateRequest.RequestStatus.Commands, new ValidateRequest(request, Key, AppGUID).Status);
        }

        [Theory]
        [InlineData("wrong appGUID", ValidateRequest.RequestStatus.InvalidParams, "-32602")]
        [InlineData("tampered", ValidateRequest.RequestStatus.InvalidSignature, "-32604")]
        [InlineData("unknown method", ValidateRequest.RequestStatus.MethodNotFound, "-32601")]
        [InlineData("missing method", ValidateRequest.RequestStatus.ParseJsonError, "-32700")]
        [InlineData("unparsable", ValidateRequest.RequestStatus.ParseJsonError, "-32700")]
        [InlineData("jsonrpc 1.0", ValidateRequest.RequestStatus.InvalidParams, "-32602")]
        public void BadRequestsGetTheirErrorReply(string fault, ValidateRequest.RequestStatus status, string code)
        {
            // Each fault name maps to one request text. "tampered" swaps the commandId after
            // signing, "missing method" and "unparsable" both give -32700, and the default arm is
            // the jsonrpc 1.0 case.
            string request = fault switch
            {
                "wrong appGUID" => SignedRequest("v2/notifyPluginCommand", CommandParams("other-app")),
                "tampered" => SignedRequest("v2/notifyPluginCommand", CommandParams()).Replace("c-7", "c-8"),
                "unknown method" => SignedRequest("v2/notifyPluginReboot", CommandParams()),
                "missing method" => "{\"jsonrpc\":\"2.0\",\"params\":{}}",
                "unparsable" => "{\"jsonrpc\":",
                _ => SignedRequest("v2/notifyPluginCommand", CommandParams(), jsonrpc: "1.0"),
            };

            var check = new ValidateRequest(request, Key, AppGUID);

            Assert.Equal(status, check.Status);
            Assert.Equal(code, (string)check.Error["error"]["code"]);
            // The error reply says jsonrpc "2.0" even when the request claimed 1.0.
            Assert.Equal("2.0", (string)check.Error["jsonrpc"]);
        }
    }
}
