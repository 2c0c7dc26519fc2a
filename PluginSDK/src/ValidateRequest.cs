/*
 * Parses a raw JSON-RPC request string and classifies it, setting Status and, on failure, an Error
 * object shaped as a JSON-RPC error reply. All work happens in the constructor, so callers read
 * Status, Error and RequestJson afterwards. The checks run in order and do not stop at the first
 * failure: jsonrpc version, then method prefix (command, alarm update or other), then params app
 * GUID, then the signature via BasePluginJson.ValidateSignature with the access key. Each failing
 * check overwrites Error and Status, so the last failure wins. Any exception, including malformed
 * JSON, turns into a -32700 parse error.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace PluginSDK
{
    public class ValidateRequest
    {
        /// <summary>
        /// Codes are kept as strings and match the "code" values placed in Error; every code used
        /// below has an entry.
        /// </summary>
        private static readonly Dictionary<string, string> errorMap = new Dictionary<string, string>() {
                    { "-32000", "Device offline" },
                    { "-32001", "Plugin offline" },
                    { "-32002", "License error" },
                    //Reply messages for V2
                    { "-32600", "Invalid Request (sign error or time error" },
                    { "-32601", "Method not found (V1 or method is no exist)" },
                    { "-32602", "Invalid params" },
                    { "-32603", "Internal error" },
                    { "-32604", "Unauthorized request" },
                    { "-32700", "Parse error" },
        };

        public JObject RequestJson { get; set; }
        /// <summary>
        /// Stays null only when the request passed every check.
        /// </summary>
        public JObject Error { get; set; }

        public enum RequestStatus
        {
            ParseJsonError,
            InvalidParams,
            InvalidSignature,
            Commands,
            AlarmUpdates,
            MethodNotFound,
            Others
        }

        public RequestStatus Status { get; set; }

        public ValidateRequest(string request, string accessKey, string appGUID)
        {
            try
            {

                RequestJson = JObject.Parse(request);

                if (RequestJson != null)
                {
                    // A wrong or missing version does not end processing; later checks still run.
                    // In the command and alarm branches this non-null Error keeps a success status
                    // from being set.
                    if (!RequestJson.ContainsKey(Constants.CommonKey.JSONRPC) || (string)(RequestJson[Constants.CommonKey.JSONRPC]) != Constants.JSONRPCVersion)
                    {

                        Console.WriteLine($"Invalid message\n{request}");
                        Error = new JObject()
                        {
                            [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                            ["error"] = new JObject()
                            {
                                ["code"] = "-32602",
                                ["message"] = GetCmdAckMsg("-32602")
                            }
                        };
                        Status = RequestStatus.InvalidParams;
                    }

                    // When the method is missing the cast yields null, StartsWith throws, and the
                    // catch block reports a -32700 parse error.
                    var method = (string)(RequestJson[Constants.CommonKey.Method]);

                    // A prefix match, so any method name beginning with the command API string is
                    // treated as a command.
                    if (method.StartsWith(Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginCommand)))
                    {
                        var paramsJson = RequestJson[Constants.CommonKey.Params] as JObject;
                        // Both a missing params object and an appGUID mismatch set -32602 here.
                        if (paramsJson == null || (string)paramsJson[Constants.CommonKey.AppGUID] != appGUID)
                        {

                            Error = new JObject()
                            {
                                [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                                ["error"] = new JObject()
                                {
                                    ["code"] = "-32602",
                                    ["message"] = GetCmdAckMsg("-32602")
                                }
                            };

                            Status = RequestStatus.InvalidParams;
                        }

                        //validate Signature
                        if (!BasePluginJson.ValidateSignature(request, accessKey))
                        {
                            Error = new JObject()
                            {
                                [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                                ["error"] = new JObject()
                                {
                                    ["code"] = "-32604",
                                    ["message"] = GetCmdAckMsg("-32604")
                                }
                            };
                            Status = RequestStatus.InvalidSignature;
                        }

                        // Error is null only if the version, app GUID and signature checks all
                        // passed, so only then is the request accepted as a command.
                        if (Error == null)
                            Status = RequestStatus.Commands;
                    }
                    else if (method.StartsWith(Constants.Methods.GetAPI(Constants.Methods.Version.V2, Constants.Methods.NotifyPluginAlarmUpdate)))
                    {
                        //validate App ID
                        var paramsJson = RequestJson[Constants.CommonKey.Params] as JObject;

                        // Same app GUID check as in the command branch: a missing params object
                        // counts as a mismatch.
                        if (paramsJson == null || (string)paramsJson[Constants.CommonKey.AppGUID] != appGUID)
                        {
                            Error = new JObject()
                            {
                                [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                                ["error"] = new JObject()
                                {
                                    ["code"] = "-32602",
                                    ["message"] = GetCmdAckMsg("-32602")
                                }
                            };
                            Status = RequestStatus.InvalidParams;
                        }

                        //validate Signature
                        if (!BasePluginJson.ValidateSignature(request, accessKey))
                        {
                            Error = new JObject()
                            {
                                [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                                ["error"] = new JObject()
                                {
                                    ["code"] = "-32604",
                                    ["message"] = GetCmdAckMsg("-32604")
                                }
                            };
                            Status = RequestStatus.InvalidSignature;
                        }

                        // As in the command branch, success is set only when no earlier check
                        // produced an Error.
                        if (Error == null)
                            Status = RequestStatus.AlarmUpdates;
                    }
                    else
                    {
                        //error
                        Error = new JObject()
                        {
                            [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                            ["error"] = new JObject()
                            {
                                ["code"] = "-32601",
                                ["message"] = GetCmdAckMsg("-32601")
                            }
                        };
                        Status = RequestStatus.MethodNotFound;
                    }
                }
            }
            catch (Exception)
            {
                //error
                Error = new JObject()
                {
                    [Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion,
                    ["error"] = new JObject()
                    {
                        ["code"] = "-32700",
                        ["message"] = GetCmdAckMsg("-32700"),
                    }
                };
                Status = RequestStatus.ParseJsonError;
            }

        }

        /// <summary>
        /// Builds a lookup over the map and takes the single value for the code; a code with no
        /// entry would make Single throw.
        /// </summary>
        private static string GetCmdAckMsg(string Code)
        {
            var lookup = errorMap.ToLookup(x => x.Key, x => x.Value);
            return lookup[Code].Single();
        }
    }
}
