/*
 * Serves HAP controllers over TCP. Each connection's first request is read as plain HTTP and
 * routed by name. Pair-setup goes to HandlePairSetup, and only one setup may run at a time,
 * guarded by mPairingInProgress. Pair-verify goes to HandleConnection, which runs the verify
 * handshake and then treats the same socket as an encrypted session. In that session DecodeData
 * decrypts requests, the handler dispatches them by method and path, and EncodeHttpFrame seals
 * each reply with ChaCha20-Poly1305 in chunks of up to 1024 bytes. Characteristic changes reported
 * through ListCharacteristicChange collect in one list shared by all connections; each session
 * pulls its own changes on a timer and pushes them as EVENT frames.
 */
using System.Net.Sockets;
using System.Text;
using BOSCommon.Interfaces;
using BOSCommon.Log.Data;
using BOSCommon.Services.Http;
using ZalraNor.Common;
using ZalraNor.Driver.Common;
using ZalraNor.Driver.Enums;
using ZalraNor.Driver.Pairing;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using NaCl.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BOSCommon.Drivers;
using System;
using ZalraNor.Devices.Base;

namespace ZalraNor.Driver
{
    /// <summary>
    /// One instance serves every connection, so the pairing flag and the change list below are
    /// shared across connections, while per-session keys and subscriptions live in each loop's
    /// HAPSessionData.
    /// </summary>
    class HAPServer : BOSTcpServer
    {
        /// <summary>
        /// Source of configuration, logging, devices and paired users, and also the endpoint set
        /// handed to the base TCP server.
        /// </summary>
        private readonly Endpoints mEndpoints;
        /// <summary>
        /// True while a pair-setup loop is running. Any other pair-setup request that arrives
        /// meanwhile is answered with a Busy error instead of starting a second setup.
        /// </summary>
        private bool mPairingInProgress;
        /// <summary>
        /// Shared by all sessions. Changes are added by ListCharacteristicChange and read per
        /// session in HandleConnection through GetChanges(authData); the delay it is built with is
        /// the same interval HandleConnection uses between event checks.
        /// </summary>
        private readonly CharacteristicsChangeList mCharacteristicsChangeList;

        public HAPServer(Endpoints endpoints, int port = 0) : base(endpoints, port)
        {
            mEndpoints = endpoints;
            mPairingInProgress = false;
            mCharacteristicsChangeList = new CharacteristicsChangeList(mEndpoints.GetDelayBetweenEventsInMs());
        }

        /// <summary>
        /// Handles one accepted connection from start to end. Only the first request is read here,
        /// unencrypted. A request named neither pair-setup nor pair-verify gets no reply, and the
        /// method just logs the close and returns.
        /// </summary>
        public override void BeginReceive(NetworkStream stream, TcpClient client)
        {
            mEndpoints.WriteDebug(DebugLogSourceType.Driver, $"New connection to HAPServer from {client.Client.RemoteEndPoint}");

            var req = new BosHttpRequest();
            // No session keys exist yet, so this first request is parsed as plain HTTP straight
            // from the stream.
            req.FromStream(stream);

            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Received " + req.Name);

            if (req.Name == Constants.HttpRequestPairSetup)
            {
                if (mPairingInProgress)
                {
                    // Device is busy
                    var data = PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.Forbidden403, ErrorCode.Busy);
                    // The busy reply is sent without touching mPairingInProgress, so the setup
                    // that is already running keeps ownership of the flag.
                    Send(stream, data);
                }
                else
                {
                    // The request already read is passed on so the handler processes it as its
                    // first message before reading more from the stream.
                    HandlePairSetup(client, stream, req);
                }
            }
            else if (req.Name == Constants.HttpRequestPairVerify)
            {
                // Pair-verify starts a long-lived session: the same connection later carries the
                // encrypted accessory, characteristic and pairing requests.
                HandleConnection(client, stream, req);
            }

            // Reached whether the handler loop ended by break, by cancellation, or after logging a
            // caught exception.
            mEndpoints.WriteDebug(DebugLogSourceType.Driver, $"HAPServer connection closed for {client.Client.RemoteEndPoint}");
        }

        /// <summary>
        /// Only queues the change. Connected controllers receive it later, when their
        /// HandleConnection loop next reaches its event-check interval.
        /// </summary>
        public void ListCharacteristicChange(uint aid, uint iid, object value)
        {
            mCharacteristicsChangeList.CharacteristicChanged(aid, iid, value);
        }

        /// <summary>
        /// Runs the M1/M3/M5 pair-setup exchange on one connection until PairSetup asks to close,
        /// the server aborts, or the client disconnects.
        /// </summary>
        private void HandlePairSetup(TcpClient client, NetworkStream stream, BosHttpRequest firstRequest)
        {
            // Set before the try so the finally block always clears it, even when a step throws.
            mPairingInProgress = true;
            try
            {
                // One PairSetup object per connection carries the state that links M1, M3 and M5
                // together.
                var pairSetup = new PairSetup(mEndpoints);

                // Counts consecutive 100 ms idle waits so that the liveness check below runs only
                // now and then.
                var writesWithoutRead = 0;

                while (!AbortSource.IsCancellationRequested)
                {
                    // The first request is handled on the first pass even when no new bytes are
                    // waiting on the stream.
                    if (stream.DataAvailable || firstRequest != null)
                    {
                        var req = new BosHttpRequest();
                        if (firstRequest != null)
                        {
                            // The pre-read request is used once and then set to null, so every
                            // later pass reads from the stream.
                            req = firstRequest;
                            firstRequest = null;
                        }
                        else
                        {
                            req.FromStream(stream);
                        }
                        // The body is TLV8. The first byte of its State item selects which pairing
                        // step to run.
                        var reqTlv = Tlv.Decode(req.ReadContent().ToList());
                        var state = reqTlv[TlvType.State][0];

                        // A state other than 1, 3 or 5 leaves this empty, and the empty array is
                        // still passed to Send.
                        var toSend = Array.Empty<byte>();
                        if (state == 0x01)
                        {
                            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Handle Pairing M1");
                            toSend = pairSetup.HandleM1();
                        }
                        if (state == 0x03)
                        {
                            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Handle Pairing M3");
                            toSend = pairSetup.HandleM3(reqTlv);
                        }
                        if (state == 0x05)
                        {
                            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Handle Pairing M5");
                            toSend = pairSetup.HandleM5(reqTlv);
                        }

                        Send(stream, toSend);

                        // PairSetup sets CloseConnection when the exchange has finished or failed,
                        // and that ends the loop.
                        if (pairSetup.CloseConnection)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // With no data waiting, the loop sleeps 100 ms. After more than 10 such
                        // waits in a row (about 1.1 s) it checks whether the client is still
                        // connected.
                        Task.Delay(100).Wait();
                        writesWithoutRead++;

                        if (writesWithoutRead > 10)
                        {
                            if (!IsConnected(client))
                            {
                                break;
                            }
                            // The client is still there, so the idle count starts over and the
                            // next check comes after another 11 waits.
                            writesWithoutRead = 0;
                        }                  
                    }
                
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so a failed step simply ends this
                // connection's loop.
                mEndpoints.WriteDebug(DebugLogSourceType.Error, e.ToString());
            }
            finally
            {
                mEndpoints.WriteDebug(DebugLogSourceType.Driver, $"HandlePairSetup loop exited for {client.Client.RemoteEndPoint}.");

                // Releasing the flag lets the next pair-setup request begin.
                mPairingInProgress = false;
            }
        }

        /// <summary>
        /// Works in two phases on one connection. While authData is null, requests are plain
        /// pair-verify TLV messages. Once verify M3 creates authData, every request is decrypted,
        /// dispatched by method and path, and answered with encrypted frames, and pending
        /// characteristic events are pushed between requests.
        /// </summary>
        private void HandleConnection(TcpClient client, NetworkStream stream, BosHttpRequest firstRequest)
        {
            // Stays null until verify M3 has been handled. Its being non-null is the only thing
            // that switches the loop into encrypted mode.
            HAPSessionData? authData = null;
            // Kept for the whole connection: its User is checked later to authorise /pairings
            // requests.
            var pairVerify = new PairVerify(mEndpoints);
            // Idle counter for the liveness check. It is reset after every 51st wait, so it never
            // comes near the ushort limit.
            ushort writesWithoutRead = 0;

            // Event pushes are spaced by the same delay the shared change list was built with.
            var lastChangeCheck = DateTime.UtcNow;
            var timeBetweenChangeCheck = mEndpoints.GetDelayBetweenEventsInMs();

            try
            {
                while (!AbortSource.IsCancellationRequested)
                {
                    // Runs only after verification, and at most once per interval. An idle loop
                    // passes here roughly every 100 ms, so pushes fall close to the interval.
                    if ((DateTime.UtcNow - lastChangeCheck).TotalMilliseconds >= timeBetweenChangeCheck && authData != null)
                    {
                        // The session is passed in so that the pending changes are taken for this
                        // controller's session.
                        var changes = mCharacteristicsChangeList.GetChanges(authData);
                        if (changes.Characteristics.Count > 0)
                        {
                            // Leaving out null properties keeps unset optional fields out of the
                            // event JSON.
                            var serializerSettings = new JsonSerializerSettings
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            };

                            var jsonStr = JsonConvert.SerializeObject(changes, Newtonsoft.Json.Formatting.None, serializerSettings);
                            // Events use the EVENT/1.0 protocol version where ordinary responses
                            // use HTTP/1.1; the JSON body has the same layout as a characteristics
                            // response.
                            var packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.OK200, HttpProtocolVersion.Event10, mEndpoints);

                            // Events and responses are encrypted through the same
                            // accessory-to-controller counter, so frames must be sent in the order
                            // they are encrypted.
                            var data = EncodeHttpFrame(packet, authData);
                            Send(stream, data);
                        }
                        // The timestamp moves forward even when nothing changed, so an empty check
                        // still waits a full interval before the next one.
                        lastChangeCheck = DateTime.UtcNow;
                    }

                    if (stream.DataAvailable||firstRequest!=null)
                    {
                        // After verification every request is encrypted. DecodeData blocks until
                        // it has decrypted one complete HTTP message.
                        if (authData != null)
                        {
                            var decodedData = DecodeData(stream, authData);

                            var req = new HttpRequestHAP();
                            req.FromBytes(decodedData);

                            if (req.Type == "GET")
                            {
                                // Returns the full accessory tree. GetAccessoriesData builds and
                                // encrypts it, so it is sent as is.
                                if (req.Name == "accessories")
                                {
                                    var data = GetAccessoriesData(authData);
                                    Send(stream, data);
                                }
                                else if (req.Name == "characteristics")
                                {
                                    var responseCharacteristics = new CharacteristicsList();

                                    // The id parameter lists comma-separated aid.iid pairs. For
                                    // example, "1.9,2.10" gives the lookups (aid 1, iid 9) and
                                    // (aid 2, iid 10).
                                    var characteristics = req.ParametersWithNames["id"].Split(',');
                                    var includeMeta = false;
                                    var includePerms = false;
                                    var includeType = false;
                                    var includeEv = false;

                                    // Each optional flag counts only when its value is exactly
                                    // "1". A missing parameter or any other value leaves it false.
                                    req.ParametersWithNames.TryGetValue("meta", out var metaValue);
                                    req.ParametersWithNames.TryGetValue("perms", out var permsValue);
                                    req.ParametersWithNames.TryGetValue("type", out var typeValue);
                                    req.ParametersWithNames.TryGetValue("ev", out var evValue);

                                    if (metaValue != null && metaValue == "1")
                                    {
                                        includeMeta = true;
                                    }

                                    if (permsValue != null && permsValue == "1")
                                    {
                                        includePerms = true;
                                    }

                                    if (typeValue != null && typeValue == "1")
                                    {
                                        includeType = true;
                                    }

                                    if (evValue != null && evValue == "1")
                                    {
                                        includeEv = true;
                                    }

                                    foreach (var ch in characteristics)
                                    {
                                        var charUrl = ch.Split('.');
                                        // uint.Parse throws on a part that is not a number. The
                                        // outer catch then logs it and the session loop ends.
                                        var c = GetCharacteristic(uint.Parse(charUrl[0]), uint.Parse(charUrl[1]), includeMeta, includePerms, includeType, includeEv, authData);
                                        responseCharacteristics.Characteristics.Add(c);
                                    }

                                    byte[] packet;
                                    // If every status is 0, the statuses are set to null so they
                                    // are left out of the JSON, and the reply is 200. If any entry
                                    // has another status, for example one 0 and one device-missing
                                    // code, every status is kept and the reply is 207
                                    // Multi-Status.
                                    if (!responseCharacteristics.Characteristics.Any(x => x.Status != 0))
                                    {
                                        foreach (var ch in responseCharacteristics.Characteristics)
                                        {
                                            ch.Status = null;
                                        }

                                        var serializerSettings = new JsonSerializerSettings
                                        {
                                            NullValueHandling = NullValueHandling.Ignore
                                        };

                                        var jsonStr = JsonConvert.SerializeObject(responseCharacteristics, Newtonsoft.Json.Formatting.None, serializerSettings);
                                        packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
                                    }
                                    else
                                    {
                                        var serializerSettings = new JsonSerializerSettings
                                        {
                                            NullValueHandling = NullValueHandling.Ignore
                                        };

                                        var jsonStr = JsonConvert.SerializeObject(responseCharacteristics, Newtonsoft.Json.Formatting.None, serializerSettings);
                                        packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.MultiStatus207, HttpProtocolVersion.Http11, mEndpoints);
                                    }

                                    // Both branches share this encryption and send step.
                                    var data = EncodeHttpFrame(packet, authData);
                                    Send(stream, data);
                                }
                            }

                            if (req.Type == "PUT")
                            {
                                if (req.Name == "characteristics")
                                {
                                    // Data2 holds the request body, which is parsed as a
                                    // characteristics list. A null result skips every write and
                                    // leads to a 204 with no content.
                                    var reqChar = JsonConvert.DeserializeObject<CharacteristicsList>(Encoding.UTF8.GetString(req.Data2));
                                    var chars = new CharacteristicsList();

                                    var chaList = new List<HAPCharacteristic>();

                                    // Defaults to allowed. Only a request that carries a pid is
                                    // checked against the timed writes recorded earlier by a
                                    // prepare request.
                                    var validTimedPUT = true;

                                    if (reqChar != null && reqChar.PID != null)
                                    {
                                        // authData is non-null here because this branch runs only
                                        // inside the encrypted session.
                                        validTimedPUT = authData.IsTimedWriteOperationValid((ulong)reqChar.PID);
                                    }

                                    if (reqChar != null)
                                    {
                                        foreach (var ch in reqChar.Characteristics)
                                        {
                                            // Both stay null when an entry has neither a value nor
                                            // ev, and that case is given a status further down.
                                            HAPStatusCodes? result = null;
                                            object? val = null;

                                            if (validTimedPUT)
                                            {
                                                // The device is looked up by aid for each entry. A
                                                // missing device makes the ?. calls yield null, so
                                                // result stays null.
                                                var device = mEndpoints.GetDeviceByAid((uint)ch.Aid);

                                                if (ch.Value != null)
                                                {
                                                    // The device's update result becomes this entry's
                                                    // status. A read-back follows only when the entry
                                                    // also sets r to true.
                                                    result = device?.UpdateValueByIid(ch.Iid, ch.Value);

                                                    if (ch.R != null)
                                                    {
                                                        if ((bool)ch.R)
                                                        {
                                                            val = device?.GetValueByIid(ch.Iid);
                                                        }
                                                    }
                                                }
                                                // Subscriptions belong to this session only. A
                                                // status set here replaces any result from the value
                                                // update, so an entry with both value and ev reports
                                                // Success.
                                                if (ch.EventNotifications != null)
                                                {
                                                    if ((bool)ch.EventNotifications)
                                                    {
                                                        authData.AddCharacteristicSubscription((uint)ch.Aid, ch.Iid);
                                                    }
                                                    else
                                                    {
                                                        authData.RemoveCharacteristicSubscription((uint)ch.Aid, ch.Iid);
                                                    }

                                                    result = HAPStatusCodes.Success;
                                                }
                                            }
                                            else
                                            {
                                                // Every entry in a PUT whose timed-write check
                                                // failed is reported as InvalidValue, and nothing is
                                                // written.
                                                result = HAPStatusCodes.InvalidValue;
                                            }

                                            // Entries in the write response carry only aid, iid
                                            // and status.
                                            var responseCharacteristic = new HAPCharacteristicInt
                                            {
                                                Aid = ch.Aid,
                                                Iid = ch.Iid
                                            };

                                            if (val != null)
                                            {
                                                ch.Value = val;
                                            }

                                            if (result != null)
                                            {
                                                responseCharacteristic.Status = (int)result;
                                            }
                                            else
                                            {
                                                // With no status from any step, aid 1 counts as
                                                // success and every other aid is reported as
                                                // missing.
                                                if (ch.Aid == 1)
                                                {
                                                    responseCharacteristic.Status = 0;
                                                }
                                                else
                                                {
                                                    responseCharacteristic.Status = (int)HAPStatusCodes.DoesNotExists; //Device not present
                                                }
                                            }

                                            chaList.Add(responseCharacteristic);
                                        }
                                    }

                                    byte[]? packet;
                                    //If all statuses are code 0 (SUCCESS)
                                    //Return no content
                                    if (!chaList.Any(x => x.Status != 0))
                                    {
                                        // All succeeded, so the reply is 204 with an empty body.
                                        // This is also the reply when the body held no
                                        // characteristics at all.
                                        packet = HapHttpFrame.CreateFrame(new List<byte>(), HapContentType.HapJson, HttpStatusCode.NoContent204, HttpProtocolVersion.Http11, mEndpoints);
                                    }
                                    else
                                    {
                                        // Any failure sends back the whole list, successes
                                        // included, as a 207 body.
                                        chars.Characteristics = chaList;

                                        var serializerSettings = new JsonSerializerSettings
                                        {
                                            NullValueHandling = NullValueHandling.Ignore
                                        };

                                        var jsonStr = JsonConvert.SerializeObject(chars, Newtonsoft.Json.Formatting.None, serializerSettings);
                                        packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.MultiStatus207, HttpProtocolVersion.Http11, mEndpoints);
                                    }

                                    var data = EncodeHttpFrame(packet, authData);
                                    Send(stream, data);
                                }

                                // Records a timed-write pid with its TTL in this session. A later
                                // PUT carrying that pid is checked against this record through
                                // IsTimedWriteOperationValid.
                                if (req.Name == "prepare")
                                {
                                    if (req.Data2 != null)
                                    {
                                        var prepReq = JsonConvert.DeserializeObject<PrepareRequest>(Encoding.UTF8.GetString(req.Data2));
                                        if (prepReq != null)
                                        {
                                            authData.AddOrUpdateTimedWrite(prepReq.PID, prepReq.TTL);
                                            // The fixed reply body is {"status":0}.
                                            JObject rsp = new()
                                            {
                                                { "status", 0 }
                                            };

                                            var jsonStr = JsonConvert.SerializeObject(rsp);

                                            var packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
                                            var data = EncodeHttpFrame(packet, authData);
                                            Send(stream, data);
                                        }
                                    }
                                }
                            }

                            if (req.Type == "POST")
                            {
                                // Holds the reply frame in plain form. It is encrypted only at
                                // send time, and it stays null when no branch produces a reply, in
                                // which case nothing is sent.
                                byte[]? encrypted = null;
                                if (req.Name == "pairings")
                                {
                                    // pairVerify.User was set during this connection's verify
                                    // exchange. Only an admin controller may add, remove or list
                                    // pairings.
                                    if (!pairVerify.User.Admin)
                                    {
                                        encrypted = PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.OK200, ErrorCode.Authentication);
                                    }
                                    else if (req.Data2 != null)
                                    {
                                        var tlvData = Tlv.Decode(req.Data2.ToList());
                                        // The first byte of the Method TLV item selects add,
                                        // remove or list. Any other value produces no reply.
                                        var method = tlvData[TlvType.Method][0];

                                        mEndpoints.WriteDebug(DebugLogSourceType.Driver, Enum.GetName(typeof(TlvMethods), method));

                                        if (method == (byte)TlvMethods.AddPairing)
                                        {
                                            // The identifier bytes become uppercase hex with the
                                            // dashes removed. For example, bytes 0x1A and 0x2B
                                            // become "1A2B", the same form used for the user
                                            // lookups and stored keys.
                                            var identifierString = BitConverter.ToString(tlvData[TlvType.Identifier].ToArray()).Replace("-", string.Empty);
                                            var publicKeyString = BitConverter.ToString(tlvData[TlvType.PublicKey].ToArray()).Replace("-", string.Empty);
                                            // Only the first byte of the Permissions item is used.
                                            var permissions = tlvData[TlvType.Permissions][0];

                                            
                                            var pairedUser = mEndpoints.GetUserByPairingId(identifierString);
                                            // An identifier already paired under a different
                                            // public key is refused. The same key updates only the
                                            // permissions, and an unknown identifier is added with
                                            // false and this permissions byte.
                                            if (pairedUser != null && publicKeyString != pairedUser.DeviceLTPK)
                                            {
                                                encrypted = PairingHelpers.AuthenticationError(2, mEndpoints, HttpStatusCode.OK200, ErrorCode.Unknown);
                                            }
                                            else
                                            {
                                                if (pairedUser != null)
                                                {
                                                    mEndpoints.UpdateUser(identifierString, permissions: permissions);
                                                }
                                                else
                                                {
                                                    mEndpoints.AddUser(identifierString, publicKeyString, false, permissions);
                                                }
                                                    
                                                var responseTLV = new List<byte>();

                                                responseTLV.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x02 })); //State M2

                                                encrypted = HapHttpFrame.CreateFrame(responseTLV, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
                                            }
                                            
                                            
                                        }
                                        else if (method == (byte)TlvMethods.RemovePairing)
                                        {
                                            var identifierString = BitConverter.ToString(tlvData[TlvType.Identifier].ToArray()).Replace("-", string.Empty);

                                            var pairedUser = mEndpoints.GetUserByPairingId(identifierString);
                                            if (pairedUser != null)
                                            {
                                                // If a controller removes its own pairing, all users
                                                // are cleared and the accessory is marked unpaired.
                                                // Removing another controller deletes only that
                                                // user.
                                                if (pairedUser.DevicePairingID==pairVerify.User.DevicePairingID) 
                                                { 
                                                    mEndpoints.Users.Clear();
                                                    mEndpoints.SetPaired(false);
                                                }
                                                else
                                                {
                                                    mEndpoints.RemoveUser(pairedUser.DevicePairingID);
                                                }
                                            }

                                            // An M2 reply is sent even when the identifier was not
                                            // found, so removing an unknown pairing looks the same
                                            // as removing a known one.
                                            var responseTLV = new List<byte>();

                                            responseTLV.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x02 })); //State M2

                                            encrypted = HapHttpFrame.CreateFrame(responseTLV, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
                                        }
                                        else if (method == (byte)TlvMethods.ListPairings)
                                        {
                                            // Builds one TLV8 body: State M2, then identifier,
                                            // public key and permissions for each stored user.
                                            var responseTLV = new List<byte>();

                                            responseTLV.AddRange(Tlv.Encode(TlvType.State, new List<byte> { 0x02 })); //State M2

                                            foreach (var u in mEndpoints.Users)
                                            {
                                                if (responseTLV.Count > 1)
                                                {
                                                    responseTLV.AddRange(Tlv.Encode(TlvType.Separator, new List<byte>())); //Separator TLV8
                                                }

                                                responseTLV.AddRange(Tlv.Encode(TlvType.Identifier, u.DevicePairingID.ToByteArray().ToList())); //Identifier
                                                responseTLV.AddRange(Tlv.Encode(TlvType.PublicKey, u.DeviceLTPK.ToByteArray().ToList())); //Public key
                                                responseTLV.AddRange(Tlv.Encode(TlvType.Permissions, new List<byte> { u.Permissions })); //Permissions
                                            }


                                            encrypted = HapHttpFrame.CreateFrame(responseTLV, HapContentType.PairingTlv8, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);
                                        }
                                    }

                                    if (encrypted != null)
                                    {
                                        var data = EncodeHttpFrame(encrypted, authData);
                                        Send(stream, data);
                                        mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Sent response to /pairings POST.");
                                    }
                                }
                            }

                            // Encrypted requests never fall through to the pair-verify handling
                            // below.
                            continue;
                        }
                        // Pre-session path: the pre-read request is handled first, then later
                        // plain requests are read from the stream.
                        var newData = new BosHttpRequest();
                        if (firstRequest != null)
                        {
                            newData = firstRequest;
                            firstRequest = null;
                        }
                        else
                        {
                            newData.FromStream(stream);
                        }
                        // Pair-verify bodies are TLV8, and their State byte selects the M1 or M3
                        // handler.
                        var reqTlv = Tlv.Decode(newData.ReadContent().ToList());
                        var state = reqTlv[TlvType.State][0];

                        var toSend = Array.Empty<byte>();
                        if (state == 0x01)
                        {
                            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Handle Pair Verify M1");
                            toSend = pairVerify.HandleM1(reqTlv);
                        }

                        if (state == 0x03)
                        {
                            mEndpoints.WriteDebug(DebugLogSourceType.Driver, "Handle Pair Verify M3");
                            toSend = pairVerify.HandleM3(reqTlv);

                            // The session keys come from pairVerify only after M3 has been
                            // handled. From the next pass on, the loop decrypts requests and can
                            // push events.
                            authData = new HAPSessionData(pairVerify.AccessoryToControllerKey, pairVerify.ControllerToAccessoryKey);
                        }

                        // Verify replies are sent in plain form, because authData is not used on
                        // this path.
                        Send(stream, toSend);

                        // A failed verify step ends the connection.
                        if (pairVerify.IsError)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // The idle timeout here is longer than in pair-setup: more than 50 waits,
                        // about 5.1 s, pass before IsConnected is checked.
                        Task.Delay(100).Wait();
                        writesWithoutRead++;

                        if (writesWithoutRead > 50)
                        {
                            if (!IsConnected(client))
                            {
                                break;
                            }
                            writesWithoutRead = 0;
                        }                      
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure in the session, including a closed stream during decryption, is
                // logged here and ends the loop with no reply.
                mEndpoints.WriteDebug(DebugLogSourceType.Error, e.ToString());
            }
        }

        /// <summary>
        /// Aid 1 is answered by mEndpoints itself, and every other aid by its device. The ev flag
        /// is applied only for device characteristics, and an unknown aid gets an entry with an
        /// error status instead of null.
        /// </summary>
        private HAPCharacteristic? GetCharacteristic(uint aid, uint iid, bool includeMeta, bool includePerms, bool includeType, bool includeEv, HAPSessionData session)
        {
            if (aid == 1)
            {
                return mEndpoints.GetCharacteristics(aid, iid, includeMeta, includePerms, includeType);
            }

            var dev = mEndpoints.GetDeviceByAid(aid);
            if (dev == null)
            {
                return new HAPCharacteristic
                {
                    Aid = aid,
                    Iid = iid,
                    Status = -70409 //Device not present
                };
            }

            // The device builds the entry. EventNotifications is then set only when this session
            // has a subscription for the pair.
            var data = dev.GetCharacteristics(aid, iid, includeMeta, includePerms, includeType);

            //Handle subscriptions
            if (includeEv)
            {
                // SingleOrDefault relies on each aid/iid pair appearing at most once in the
                // session's subscriptions.
                var result = session.CharacteristicsEventSubscriptions.SingleOrDefault(x => x.Aid == aid && x.Iid == iid);
                if (result != null)
                {
                    data.EventNotifications = true;
                }
            }

            return data;
        }

        /// <summary>
        /// Builds the accessory tree, marks every characteristic this session subscribes to,
        /// serialises it without nulls and returns the frame already encrypted.
        /// </summary>
        private byte[] GetAccessoriesData(HAPSessionData authData)
        {
            var accessories = mEndpoints.GetAccessories();

            //Handle subscriptions
            foreach (var subscription in authData.CharacteristicsEventSubscriptions) 
            { 
                // Subscriptions whose aid is not in the tree are skipped.
                var acc = accessories.AccessoriesList.SingleOrDefault(x => x.Aid == subscription.Aid);
                if (acc != null)
                {
                    foreach (var serv in acc.Services)
                    {
                        var characteristic = serv.Characteristics.SingleOrDefault(x => x.Iid == subscription.Iid);
                        if (characteristic != null)
                        {
                            characteristic.EventNotifications = true;
                            // Marking stops at the first service that holds the iid, so the search
                            // does not continue through the rest of that accessory.
                            break;
                        }
                    }
                }
            }

            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            var jsonStr = JsonConvert.SerializeObject(accessories, Newtonsoft.Json.Formatting.None, serializerSettings);

            //There is a bug in the service that triggers iOS to reject the response.
            //This explicitly handles the problem.
            jsonStr = jsonStr.Replace("\"null\"", "null");

            var packet = HapHttpFrame.CreateFrame(Encoding.UTF8.GetBytes(jsonStr).ToList(), HapContentType.HapJson, HttpStatusCode.OK200, HttpProtocolVersion.Http11, mEndpoints);

            // The caller sends this result as is, with no further encryption.
            return EncodeHttpFrame(packet, authData);
        }

        /// <summary>
        /// Splits the frame into chunks of at most 1024 bytes and seals each one separately. For
        /// example, 2500 bytes become chunks of 1024, 1024 and 452, and the output is 2500 + 3 × 18
        /// = 2554 bytes. An empty frame produces an empty array.
        /// </summary>
        private byte[] EncodeHttpFrame(byte[] frameData, HAPSessionData authData)
        {
            var retVal = new List<byte>();

            for (var i = 0; i < frameData.Length; i += 1024)
            {
                var bytes = EncodeBytes(frameData.Skip(i).Take(1024).ToArray(), authData);
                retVal.AddRange(bytes);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Seals one chunk as [2-byte little-endian length][ciphertext][16-byte tag]. The length
        /// bytes are also the associated data, so they are authenticated along with the payload.
        /// </summary>
        private byte[] EncodeBytes(byte[] data, HAPSessionData authData)
        {
            // Each chunk takes its nonce from the session's accessory-to-controller counter, so
            // chunks must be sent in the order they are encrypted.
            var n = CounterToNounce(authData.GetAccessoryToControllerCounter());
            var cipher = new ChaCha20Poly1305(authData.AccessoryToControllerKey);
            // Chunks are at most 1024 bytes, so the length always fits in a short.
            var aad = Short2Le((short)data.Length);
            var cipherText = new byte[data.Length];
            var mac = new byte[16];

            cipher.Encrypt(n, data, cipherText, mac, aad);

            var retVal = cipherText.ToList();
            // Prefixing the length lets the reader know how many ciphertext bytes come before the
            // tag.
            retVal.InsertRange(0, aad);
            retVal.AddRange(mac);

            return retVal.ToArray();
        }

        /// <summary>
        /// Reads length-prefixed encrypted chunks and decrypts them until the collected plaintext
        /// holds a complete HTTP message. The chunk layout mirrors EncodeBytes, using the
        /// controller-to-accessory key and counter.
        /// </summary>
        private byte[] DecodeData(NetworkStream stream, HAPSessionData authData)
        {
            var result = new List<byte>();

            while (true)
            {
                var aad = ReadExact(stream, 2);
                // The length is little-endian. For example, the bytes 0x2A and 0x01 give 42 + 256
                // = 298 ciphertext bytes.
                var length = aad[0] | (aad[1] << 8);
                // The chunk's ciphertext plus its 16-byte tag are read in one go.
                var dataRead = ReadExact(stream, length + 16);

                var n = CounterToNounce(authData.GetControllerToAccessoryCounter());
                var cipherText = dataRead.Take(length).ToArray();
                var mac = dataRead.Skip(length).ToArray();

                var cipher = new ChaCha20Poly1305(authData.ControllerToAccessoryKey);
                var plainText = new byte[cipherText.Length];

                // The two length bytes are passed again as associated data, matching how the
                // sender sealed the chunk.
                cipher.Decrypt(n, cipherText, mac, plainText, aad);

                result.AddRange(plainText);

                // A message split across several chunks is rebuilt by appending each decrypted
                // chunk until the header and the declared body are all present.
                if (IsHttpMessageComplete(result))
                {
                    return result.ToArray();
                }
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked for, so it is looped. A return of 0 means
        /// the peer closed the connection, and the EndOfStreamException ends the session through
        /// HandleConnection's catch.
        /// </summary>
        private static byte[] ReadExact(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// A message counts as complete once the blank line after the headers has arrived together
        /// with Content-Length bytes of body. For example, if the header ends at index 100 with
        /// Content-Length 20, 124 bytes are needed.
        /// </summary>
        private static bool IsHttpMessageComplete(List<byte> data)
        {
            var text = Encoding.ASCII.GetString(data.ToArray());
            var headerEnd = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headerEnd < 0)
            {
                return false;
            }

            var contentLength = 0;
            foreach (var line in text.Substring(0, headerEnd).Split("\r\n"))
            {
                var sep = line.IndexOf(':');
                if (sep > 0 && line.Substring(0, sep).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    // A missing or unparsable Content-Length leaves 0, so a message with headers
                    // only counts as complete.
                    int.TryParse(line.Substring(sep + 1).Trim(), out contentLength);
                }
            }

            return data.Count >= headerEnd + 4 + contentLength;
        }

        /// <summary>
        /// Builds the 12-byte ChaCha20-Poly1305 nonce: four zero bytes, then the 64-bit counter in
        /// little-endian order. For example, counter 1 gives 00 00 00 00 01 00 00 00 00 00 00 00.
        /// </summary>
        private byte[] CounterToNounce(long counter)
        {
            return new byte[]
            {
            0x00, 0x00, 0x00, 0x00,
            (byte)(counter & 0xFF),
            (byte)((counter >> 8) & 0xFF),
            (byte)((counter >> 16) & 0xFF),
            (byte)((counter >> 24) & 0xFF),
            (byte)((counter >> 32) & 0xFF),
            (byte)((counter >> 40) & 0xFF),
            (byte)((counter >> 48) & 0xFF),
            (byte)((counter >> 56) & 0xFF)

            };
        }

        /// <summary>
        /// Puts the low byte first. For example, 1024 gives 00 04; &gt;&gt;&gt; shifts without sign
        /// extension.
        /// </summary>
        private byte[] Short2Le(short data)
        {
            return new byte[] { (byte)(data), (byte)((data >>> 8) & 0xFF) };
        }
    }
}
