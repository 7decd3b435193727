/*
 * Builds a soft phone by opening a socket through the connection service, logging in with the
 * company name, user name and password, and waiting up to 30 seconds for an "OK" reply. After
 * login succeeds it subscribes to the call-status and extension-status socket messages. It turns
 * those JSON messages into called events or extension status changes on the SoftPhone. The factory
 * hands itself to each phone as its method service, so dialing, closing and extension queries come
 * back here and act on that phone's socket wrapper. The login is sent again each time the socket
 * reports a reconnect.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;
using Quobject.SocketIoClientDotNet.Client;
using System.Text.RegularExpressions;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class SoftPhoneFactory : ISoftPhoneFactory, ISoftPhoneMethodService
    {
        /// <summary>
        /// One static logger is shared by all factory instances; reflection supplies the declaring
        /// type as its category.
        /// </summary>
        private static readonly ILogger _logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Supplies and closes socket wrappers for every phone this factory creates.
        /// </summary>
        private readonly ISocketConnectionService connectionService;

        public SoftPhoneFactory(ISocketConnectionService socketConnectionService)
        {
            connectionService = socketConnectionService;
        }

        /// <summary>
        /// ConnectAsync throws on a login timeout or a rejected login, so no SoftPhone is built in
        /// those cases; later setup errors close the connection and are rethrown.
        /// </summary>
        public async Task<ISoftPhone> CreateSoftPhone(SoftPhoneId softPhoneId, string password)
        {
            var socketWrapper = await ConnectAsync(softPhoneId, password);
            var softPhone = new SoftPhone()
            {
                SocketWrapper = socketWrapper,
                SoftPhoneMethodService = this,
            };
            // events will be triggered on connection status changed
            socketWrapper.SocketStatusEvent += (status) => softPhone.TriggerSoftPhoneConnectionStatusChanged(status == SocketStatus.Connect ? SoftPhoneConnectionStatus.Connect : SoftPhoneConnectionStatus.Close);
            // If registering handlers or reading the ready state fails, the connection is closed
            // before the exception is rethrown.
            try
            {
                // Each call-status message is one JSON PBXEvent dispatched on its Event field;
                // events not matched below are ignored.
                softPhone.SocketWrapper.Socket.On(SocketServiceMessages.Phone_CallStatus, (data) =>
                {
                    try
                    {
                        // Parse or handler errors are caught and logged below, so one bad message
                        // does not stop later ones from being handled.
                        PBXEvent model = JsonUtils.FromJson<PBXEvent>(data.ToString());
                        _logger.LogInformation("Get SIP message {message}", model);
                        var evt = model.Event;
                        if (evt == "Dial")
                        {
                            //subEvent == "Begin":有人打来分机，需要显示上连屏
                            if (model.SubEvent == "Begin" &&
                                model.DialString == softPhoneId.UserName &&
                                model.DialString == softPhoneId.UserName
                                )
                            {
                                //如果线路A是通过另外一条线路B拨获得的话，在接听还是振铃的过程中，CallerIdName与CallerIdNum变为相同
                                var calledDisplayCaller = StringUtils.EqualsInvariant(model.CallerIdName, model.CallerIdNum) ? string.Empty : model.CallerIdName;
                                // The caller number and display name are passed; the display name
                                // is empty when name and number are equal, e.g. name "8001" and
                                // number "8001" give an empty display name.
                                var calledEvent = new CalledEventArgs(true, true,
                                    model.CallerIdNum, calledDisplayCaller);
                                softPhone.TriggerOnCalled(calledEvent);
                            }
                        }
                        else if (evt == "Link")//电话被应答，需要连线
                        {
                            //这个地方需要判断一下，如果是被他人抢了，就不能显示连线了
                            if (model.ConnectedLineNum == softPhoneId.UserName)
                            {
                                // This differs from the ringing case only by the second flag being
                                // false and the caller fields being empty.
                                var calledEvent = new CalledEventArgs(true, false,
                                    string.Empty, string.Empty);
                                softPhone.TriggerOnCalled(calledEvent);
                            }
                        }
                        else if (evt == "ExtensionStatus")
                        {
                            // Extension status arriving on the call-status stream is forwarded
                            // from Exten and Status; unlike the extension-status handler, this
                            // path does not skip the phone's own line.
                            SendExtensionsStatusMessage(softPhone, new PBXExtension()
                            {
                                ObjectName = model.Exten,
                                Status = model.Status
                            });
                        }
                        else if (evt == "MeetMeJoin")
                        {
                            //会议
                            if (model.BridgedChannel.Contains("PJSIP/") &&
                            !model.BridgedChannel.Contains("PJSIP/demo"))
                            {
                                // Captures the digits between "PJSIP/" and the next
                                // dash-and-digits, e.g. "PJSIP/8002-00000123" yields "8002".
                                var regexOfExtensionNum = new Regex(@"PJSIP/(\d+)-\d+");
                                var matches = regexOfExtensionNum.Matches(model.BridgedChannel);
                                if (matches.Count > 0)
                                {
                                    // Only the first match's captured digits are used; the joined
                                    // extension is then reported with status "Busy".
                                    var extensionNum = matches[0].Groups[1].Value;
                                    var status = new PBXExtension()
                                    {
                                        ObjectName = extensionNum,
                                        Status = "Busy"
                                    };
                                    // "Busy" contains no "Ringing" and is not "ERROR", so the
                                    // status mapping leads to the Busy result unless it equals the
                                    // NotInUse constant.
                                    SendExtensionsStatusMessage(softPhone, status);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //序列化异常可能是空白，忽略就好
                        _logger.LogError(ex, "序列化电话状态错误");
                    }
                });
                //接受电话系统推送的分机状态
                softPhone.SocketWrapper.Socket.On(SocketServiceMessages.Phone_ExtensionStatus, (data) =>
                {
                    try
                    {
                        // Parse errors are caught and logged below rather than propagated to the
                        // socket library.
                        PBXExtension model = JsonUtils.FromJson<PBXExtension>(data.ToString());
                        _logger.LogInformation("Get PBXExtension message {message}", model);
                        //只向外呼线路返回分机状态，线路本身的分机状态不返回
                        if (model.ObjectName == softPhoneId.UserName ||
                        model.ObjectName == softPhoneId.UserName + "555")//实时监听线路
                            return;

                        // Only reached for extensions other than the phone's own user name and
                        // that name with "555" appended.
                        SendExtensionsStatusMessage(softPhone, model);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "序列化分机状态错误");
                    }
                });
                // The status-event subscription above only reports later changes, so the current
                // state is reported once here; any ready state other than OPEN is reported as
                // Close.
                var connectionStatus = softPhone.SocketWrapper.Socket.Io().ReadyState == Manager.ReadyStateEnum.OPEN ? SoftPhoneConnectionStatus.Connect : SoftPhoneConnectionStatus.Close;
                softPhone.TriggerSoftPhoneConnectionStatusChanged(connectionStatus);
                return softPhone;
            }
            catch (Exception ex)
            {
                // CloseSoftPhone logs its own errors and does not rethrow them, so the caller
                // still receives this original exception.
                _logger.LogError(ex, "注册线路出錯");
                // 出错的话关闭连接
                await CloseSoftPhone(softPhone);
                throw;
            }
        }

        /// <summary>
        /// 接入并连线
        /// </summary>
        /// <param name="softPhone"></param>
        /// <returns></returns>
        public async Task Call(ISoftPhone softPhone, string phoneNumber)
        {
            //过滤掉所有非数字
            var sb = new StringBuilder();
            // Keeps digits only, e.g. "+86 (010) 123-45" becomes "8601012345".
            foreach (var c in phoneNumber.Where(char.IsDigit))
            {
                sb.Append(c);
            }

            await Task.CompletedTask;
            try
            {
                // Phones that are not a SoftPhone are skipped without error; the dial emit does
                // not wait for any server reply.
                var softPhoneKatis = softPhone as SoftPhone;
                if (softPhoneKatis != null)
                {
                    softPhoneKatis.SocketWrapper
                                .Socket
                                .Emit(SocketServiceMessages.Phone_Dial, sb.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "拨出电话号码出错");
                throw;
            }
        }


        /// <summary>
        /// Close connection by SoftPhone
        /// </summary>
        /// <returns>The SoftPhone.</returns>
        /// <param name="softPhone">Soft phone.</param>
        public async Task CloseSoftPhone(ISoftPhone softPhone)
        {
            try
            {
                // Closing errors are logged and not rethrown, which lets CreateSoftPhone use this
                // on its failure path.
                var softPhoneKatis = softPhone as SoftPhone;
                if (softPhoneKatis != null)
                    await connectionService.CloseConnect(softPhoneKatis.SocketWrapper);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "关闭电话连接出错");
                //ignore error
            }
        }


        /// <summary>
        /// The result listener is registered before the first login is sent, so the reply cannot
        /// arrive before anyone is listening for it.
        /// </summary>
        private async Task<SocketWrapper> ConnectAsync(SoftPhoneId softPhoneId, string password)
        {
            var socketWrapper = await connectionService.Connect();

            _logger.LogInformation("成功连接电话服务器:Login");
            // This local function is shared by the first login and every reconnect login; it reads
            // the same credentials each time.
            void login()
            {
                PBXCredentials credentials = new PBXCredentials()
                {
                    CompanyName = softPhoneId.CompanyName,
                    Username = softPhoneId.UserName,
                    Password = password
                };
                socketWrapper
                    .Socket
                    //连上时调用"sys"方法进行账号密码验证
                    .Emit(SocketServiceMessages.Phone_Login, JsonUtils.ToJson(credentials));
            }

            // The result handler sets this event and writes receivedMsg through the closure; the
            // waiting code reads receivedMsg after the event is signaled.
            AutoResetEvent resetEvent = new AutoResetEvent(false);
            var receivedMsg = "";
            //服务器返回验证结果
            socketWrapper.Socket.On(SocketServiceMessages.Phone_LoginResult, (data) =>
            {
                // Later replies, such as those after reconnects, overwrite the message and set the
                // event again, but nothing waits for them after the first one.
                receivedMsg = data.ToString();
                _logger.LogInformation("收到电话服务器的返回结果");
                resetEvent.Set();
            });

            login();
            // On every reconnect the login is sent again; failures there are only logged, and
            // their results are not checked.
            socketWrapper.SocketStatusEvent += (status) =>
            {
                if (status == SocketStatus.Connect)
                {
                    try
                    {
                        login();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "重连注册失败");
                    }
                }
            };
            try
            {
                // WaitOne blocks the calling thread, not just the task; with no reply after 30
                // seconds a TimeoutException is thrown.
                if (!resetEvent.WaitOne(TimeSpan.FromSeconds(30)))
                {
                    throw new TimeoutException();
                }

                // Any reply that does not match "OK" under EqualsInvariant counts as a rejected
                // login, and that reply is included in the exception message.
                if (!receivedMsg.EqualsInvariant("OK"))
                {
                    throw new Exception("电话服务器返回错误：" + receivedMsg + "，请检查分机账号注册信息是否正确");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail register");

                // The socket is closed before rethrowing, so a failed login does not leave the
                // connection returned by Connect open.
                await connectionService.CloseConnect(socketWrapper);
                throw;
            }
            _logger.LogInformation("Establish Connected");
            return socketWrapper;
        }

        /// <summary>
        /// A null model or an empty ObjectName produces no event; otherwise the raw PBX status is
        /// mapped to one of three SoftPhone statuses.
        /// </summary>
        private void SendExtensionsStatusMessage(SoftPhone softPhone, PBXExtension model)
        {
            if (model == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(model.ObjectName))
            {
                return;
            }

            // The extension is lowercased, so "SIP8002" is reported as "sip8002".
            var softPhoneExtensionStatusInfo = new SoftPhoneExtensionStatusInfo()
            {
                Extension = model.ObjectName.ToLower(),
            };

            // An empty, whitespace or NotInUse status maps to Unknown.
            if (string.IsNullOrWhiteSpace(model.Status) || model.Status.EqualsInvariant(PBXExtensionStatus.NotInUse))
            {
                softPhoneExtensionStatusInfo.Status = SoftPhoneExtensionStatus.Unknown;
            }
            else if (model.Status.IndexOf("Ringing", StringComparison.OrdinalIgnoreCase) != -1 || model.Status == "ERROR")
            {
                // A status containing "Ringing" in any case, e.g. "RINGING", or exactly "ERROR"
                // maps to OK.
                softPhoneExtensionStatusInfo.Status = SoftPhoneExtensionStatus.OK;
            }
            //由于话机许多时候不发，服务器永远是OK，所以暂时不用判断服务器的状态
            else
            {
                // Every other status, e.g. "InUse", maps to Busy.
                softPhoneExtensionStatusInfo.Status = SoftPhoneExtensionStatus.Busy;
            }
            softPhoneExtensionStatusInfo.ExtensionName = model.ExtensionName;
            softPhone.TriggerSoftPhoneExtensionStatusChanged(softPhoneExtensionStatusInfo);
        }

        /// <summary>
        /// Two query requests are emitted in order on the phone's socket; any replies come back
        /// through socket handlers, not through this method's result.
        /// </summary>
        public async Task SendExtensionsMessage(ISoftPhone softPhone)
        {
            await Task.CompletedTask;
            var softPhoneKatis = softPhone as SoftPhone;
            if (softPhoneKatis != null)
            {
                softPhoneKatis.SocketWrapper
                            .Socket
                            .Emit(SocketServiceMessages.Phone_ExtensionChecking);

                softPhoneKatis.SocketWrapper
                            .Socket
                            .Emit(SocketServiceMessages.Phone_ExtensionStatusChecking);
            }
        }
    }
}
