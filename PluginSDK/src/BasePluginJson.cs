/*
 * Builds JSON-RPC 2.0 plugin requests and signs or verifies them with an access key. The
 * constructor places a shared params object inside the envelope, and the AppGUID and ModuleName
 * setters and AddParamsProperty write into it, so derived message types only set a method and fill
 * params. SignNTimeJsonRpc stamps an epoch, serializes the whole envelope and rewrites method as
 * "api?authorization=" plus an Argon2id encoded string. That string is computed over the SHA-1
 * digest of the text joined with the access key. ValidateSignature splits a received method, takes
 * the salt from the encoded string and recomputes the same value.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace PluginSDK
{
    public class BasePluginJson
    {
        private string _appGUID;
        private string _moduleName;

        public JObject JsonObj { get; set; }
        public JObject ParamsJson { get; set; }

        public string AccessKey { get; set; }

        /// <summary>
        /// Chooses compact or indented text when signing; a verifier hashes the exact text it
        /// receives, so both sides must see the same serialization.
        /// </summary>
        public bool UnformattedJson { get; set; }
        

        public BasePluginJson()
        {
            UnformattedJson = true;
            JsonObj = new JObject {[Constants.CommonKey.JSONRPC] = Constants.JSONRPCVersion};
            ParamsJson = new JObject();

            // ParamsJson is placed under params here, so values written later through the setters
            // and AddParamsProperty appear in JsonObj and in the text that gets signed.
            JsonObj[Constants.CommonKey.Params] = ParamsJson;
        }

        public string AppGUID
        {
            get => _appGUID;
            set
            {
                _appGUID = value;
                ParamsJson[Constants.CommonKey.AppGUID] = _appGUID;
            }
        }

        public string ModuleName
        {
            get => _moduleName;
            set
            {
                _moduleName = value;
                ParamsJson[Constants.ModuleKey.ModuleName] = _moduleName;
            }
        }

        public virtual void AddParamsProperty(string key, string value)
        {
            ParamsJson[key] = value;
        }

        public virtual void AddParamsProperty(string key, JArray value)
        {
            ParamsJson[key] = value;
        }

        /// <summary>
        /// Signs a caller-supplied request instead of JsonObj: it strips any query suffix from the
        /// request's method in place and returns the authorized method string, which the caller
        /// must store. Unlike SignNTimeJsonRpc, it adds no epoch and hashes request.ToString(),
        /// which Newtonsoft formats indented.
        /// </summary>
        public string GetSignedMethod(JObject request)
        {
            request[Constants.CommonKey.Method] = request[Constants.CommonKey.Method].ToString().Split('?')[0];
            return Constants.Methods.Auth.MethodAuth(request[Constants.CommonKey.Method].ToString()) + Signature.CreateSignature(request.ToString(), Utility.RandomSalt(16), AccessKey);
        }

        public void SignNTimeJsonRpc()
        {
            // Cutting at '?' removes an earlier "?authorization=..." suffix, so a message can be
            // re-signed and the signature covers only the bare API name, e.g.
            // "v2/notifyPluginState".
            JsonObj[Constants.CommonKey.Method] = JsonObj[Constants.CommonKey.Method].ToString().Split('?')[0];
            ParamsJson[Constants.CommonKey.Epoch] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            // The result looks like
            // "v2/notifyPluginState?authorization=$argon2id$v=19$m=64,t=16,p=8$<salt>$<hash>",
            // with a new 16-character salt on each call, so two signings of the same content
            // differ.
            JsonObj[Constants.CommonKey.Method] = Constants.Methods.Auth.MethodAuth(JsonObj[Constants.CommonKey.Method].ToString()) + Signature.CreateSignature(JsonObj.ToString(UnformattedJson ? Formatting.None : Formatting.Indented), Utility.RandomSalt(16), AccessKey);
        }

        public bool ValidateSignature(string input)
        {
            return ValidateSignature(input, AccessKey);
        }

        public static bool ValidateSignature(string input, string accessKey)
        {
            var o = JObject.Parse(input);
            var paramsobj = o[Constants.CommonKey.Params] as JObject;
            if (paramsobj == null || !paramsobj.ContainsKey(Constants.CommonKey.Epoch))
                return false;
            string method = (string)o[Constants.CommonKey.Method];
            if (method == null || !method.Contains("?"))
                return false;
            string apiMethod = method.Substring(0, method.IndexOf("?", StringComparison.InvariantCulture));
            string authorization = method.Substring(method.IndexOf(Constants.Methods.Auth.Suffix + "=", StringComparison.InvariantCulture) + (Constants.Methods.Auth.Suffix + "=").Length);
            o[Constants.CommonKey.Method] = apiMethod;
            // The digest is taken over the received text with only the method value swapped back,
            // so the check passes only if the sender signed exactly this serialization, with the
            // same whitespace and key order.
            input = input.Replace(method, apiMethod);

            // Splitting the encoded string on '$' gives an empty first item, then type, version
            // and costs, the salt at index 4 and the hash; the salt is unpadded Base64 and decodes
            // back to the salt string used when signing.
            var subSig = authorization.Split('$');
            var salt = Utility.FromBase64NoPadding(subSig[4]);
            // With the recovered salt and the same fixed costs, matching text and key reproduce
            // the identical encoded string, so a plain string comparison decides the result.
            var signature = Signature.CreateSignature(input, salt, accessKey);

            if (signature != authorization)
                return false;

            return true;

        }


        protected static class Signature
        {
            private const string argon2Dll = "Argon2OptDll.dll";
            [DllImport(argon2Dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            private static extern int argon2_hash(
                                                  int t_cost,                 // number of iterations  //little endian 
                                                  int m_cost,                 // memory usage in kibibytes
                                                  int parallelism,            // number of threads and lanes
                                                  IntPtr pwd, nint pwdlen,     // password/message as bin
                                                  IntPtr salt, nint saltlen,   // salt, at least 8 bytes as bin
                                                  IntPtr hash, nint hashlen,   // min 4 bytes as bin, output signature
                                                  IntPtr encoded, nint encodedlen,
                                                  int type, int version
                                                 );

            [DllImport(argon2Dll, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            private static extern int argon2_encodedlen(int t_cost, int m_cost, int parallelism,
                int saltlen, int hashlen, int type);

            public static string Argon2Signature(string password, string salt, int mem, int iteration, int hashLen, int parallelism)
            {
                const int ArgonType = 2; // Id : 2 / i : 1  / d : 0
                const int ArgonVersion = 0x13;  // 0x13

                int encodedLen = argon2_encodedlen(iteration, mem, parallelism, salt.Length, hashLen, ArgonType);       // ref : https://github.com/P-H-C/phc-winner-argon2/blob/master/include/argon2.h

                IntPtr pwd = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(password);
                IntPtr saltBinPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(salt);
                IntPtr hash = System.Runtime.InteropServices.Marshal.AllocHGlobal(hashLen);
                IntPtr encoded = System.Runtime.InteropServices.Marshal.AllocHGlobal(encodedLen);

                int re = argon2_hash(iteration, mem, parallelism, pwd, password.Length, saltBinPtr, salt.Length, hash, hashLen, encoded, encodedLen, ArgonType, ArgonVersion);
                // A nonzero return code yields null rather than an exception; on success the
                // encoded text is copied into a managed string before the four unmanaged buffers
                // are freed.
                string encodeResult = re == 0 ? System.Runtime.InteropServices.Marshal.PtrToStringAnsi(encoded) : null;
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pwd);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(saltBinPtr);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(hash);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(encoded);

                return encodeResult;
            }

            public static string CreateSignature(string input, string salt, string accesskey)
            {
                string jsonSHA1DigestLower = Utility.SHA1HexDigest(input);
                // Fixed costs: 64 KiB memory, 16 iterations, a 16-byte hash and 8 lanes; signer
                // and verifier must use the same values.
                return Argon2Signature($"{jsonSHA1DigestLower}|{accesskey}", salt, 64, 16,
                    16, 8);
            }
        }
    }
}
