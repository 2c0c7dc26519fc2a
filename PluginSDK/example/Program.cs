/*
 * Runs a minimal plugin over standard input and output. It first builds and signs one update
 * message describing a module named "Example" with a single "echo" command that takes a string
 * "message" parameter, and prints that message. It then reads requests until end of input and
 * checks each non-blank line with ValidateRequest against the same appGUID and access key. A
 * command request gets one signed ack with every command acked, and an alarm update gets one
 * signed alert per module that triggers each listed alarm. Any other line gets the validator's
 * error object, printed unsigned.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginSDK;

namespace PluginSDK.Example
{
    /// <summary>
    /// Prints a signed notifyPluginUpdate, then answers each JSON-RPC request read from standard
    /// input, one a line: a command ack, an alert, or the error object.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Exactly two arguments are needed; otherwise the usage goes to standard error, the
            // exit code is 2, and nothing reaches standard output.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: PluginSDK.Example <appGUID> <accessKey>");
                Environment.Exit(2);
            }
            string appGUID = args[0];
            string accessKey = args[1];

            var update = new UpdatePluginJson { AppGUID = appGUID, ModuleName = "example", AccessKey = accessKey };
            update.AddUpdateParams("Example", "Example plugin", Constants.Update.Type.InBand, "1.0.0");
            var cmdParams = new JArray { update.AddCommandParam("message", "Message", null, Constants.Commands.DisplayType.String, true, null, null) };
            // The four nulls before the command array leave out properties, states, events and
            // metrics, and the trailing null leaves out alarms.
            update.AddModuleObject("Example", null, null, null, null, new JArray { update.AddCommandJson("echo", null, "Echo", "Echoes its message", cmdParams) }, null);
            PrintSigned(update);

            // ReadLine returns null at end of input, which ends the loop and the program.
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A blank line gets no reply at all, not even an error object.
                if (line.Trim().Length == 0)
                    continue;
                var check = new ValidateRequest(line, accessKey, appGUID);
                if (check.Status == ValidateRequest.RequestStatus.Commands)
                {
                    // The ack needs the access key because PrintSigned signs with it.
                    var ack = new CommandAckPluginJson(check.RequestJson) { AccessKey = accessKey };
                    foreach (var command in ack.Commands)
                        ack.AddCommandAckObject((string)command[Constants.BasicKey.Name], Constants.CommandAcks.State.Acked);
                    ack.SetCommandState(Constants.CommandAcks.State.Acked);
                    PrintSigned(ack);
                }
                else if (check.Status == ValidateRequest.RequestStatus.AlarmUpdates)
                {
                    // One alert a module, since an alert names a single module.
                    foreach (var module in new AlertPluginJson(check.RequestJson).ModulesAlarms)
                    {
                        // A new alert is built for each module, so the alarms added for one module
                        // are never carried into another module's alert.
                        var alert = new AlertPluginJson(check.RequestJson) { AccessKey = accessKey, ModuleName = (string)module[Constants.ModuleKey.ModuleName] };
                        foreach (var alarm in module[Constants.ModuleKey.Alarms])
                            alert.AddAlarmObject((string)alarm[Constants.BasicKey.Name], Constants.Alerts.Action.Trigger, "triggered");
                        PrintSigned(alert);
                    }
                }
                else
                {
                    Console.WriteLine(check.Error.ToString(Formatting.None));
                }
            }
        }

        /// <summary>
        /// Signing rewrites the method and covers the whole object, so it must be the last change
        /// before the text is written; any later edit would fail verification.
        /// </summary>
        private static void PrintSigned(BasePluginJson message)
        {
            message.SignNTimeJsonRpc();
            Console.WriteLine(message.JsonObj.ToString(Formatting.None));
        }
    }
}
