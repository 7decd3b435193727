/*
 * Keeps two in-memory lists of call records, dialed and received, loaded from JSON files in a log
 * directory when the service is built and written back to those files after each addition.
 * Received records come from the softphone's OnCalled event once a softphone arrives through the
 * status service's creation event. Dialed records come from callers of AddDialedCallInfo. Each
 * addition trims its list to the newest 20, saves, logs any save failure and then raises that
 * list's notification event.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using PELDEBEX.Client.Global;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;
using System;
using System.Linq;

namespace PELDEBEX.Client.Phone.Dialer;

public class CallLogService : ICallLogService
{
    private static readonly ILogger logger;

    private readonly string dialedCallInfosFilePath;

    private readonly string receivedCallInfosFilePath;

    private IList<CallInfo> dialedCallInfos;

    private IList<CallInfo> receivedCallInfos;

    private ISoftPhoneWrapper _softPhoneWrapper;

    /// <summary>
    /// The softphone subscription is made before the files are read, and a blank directory argument
    /// falls back to a folder under the telephony path.
    /// </summary>
    public CallLogService(ISoftPhoneStatusService softPhoneStatusService, string logDirectoryPath = null)
    {
        softPhoneStatusService.NewSoftPhoneCreatedEvent += SetSoftPhone;

        if (string.IsNullOrWhiteSpace(logDirectoryPath))
        {
            logDirectoryPath = Path.Combine(Global.Global.TelephonyPath, 0.Translate());
        }

        dialedCallInfosFilePath = Path.Combine(logDirectoryPath, "dialedCallInfos.json".Translate());
        receivedCallInfosFilePath = Path.Combine(logDirectoryPath, "receivedCallInfos.json".Translate());

        TryInitCallInfos();
    }

    /// <summary>
    /// Returns the held list itself rather than a copy; a later trim swaps in a new list, so an
    /// older reference stops seeing additions.
    /// </summary>
    public async Task<IList<CallInfo>> GetDialedCallInfos()
    {
        await Task.CompletedTask;
        return dialedCallInfos;
    }

    public async Task<IList<CallInfo>> GetReceivedCallInfos()
    {
        await Task.CompletedTask;
        return receivedCallInfos;
    }

    /// <summary>
    /// From here on, each incoming call start on this softphone becomes a received record.
    /// </summary>
    public void SetSoftPhone(ISoftPhoneWrapper softPhoneWrapper)
    {
        _softPhoneWrapper = softPhoneWrapper;
        _softPhoneWrapper.SoftPhone.OnCalled += MonitorReceivedCall;
    }

    public async Task AddDialedCallInfo(CallInfo callInfo)
    {
        dialedCallInfos.Add(callInfo);
        // Add appends, so the oldest entries sit at the front: with 21 entries, Skip(1) drops the
        // first and keeps the newest 20.
        if (dialedCallInfos.Count > 20)
        {
            dialedCallInfos = dialedCallInfos.Skip(dialedCallInfos.Count - 20).ToList();
        }

        // A failed save is only logged; the entry stays in memory and the event below is still
        // raised.
        try
        {
            await SaveCallInfosToFile(dialedCallInfos, dialedCallInfosFilePath);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, 8212.Translate());
        }

        NewDialedCallEvent?.Invoke(callInfo);
    }

    public async Task AddReceivedCallInfo(CallInfo callInfo)
    {
        receivedCallInfos.Add(callInfo);
        if (receivedCallInfos.Count > 20)
        {
            receivedCallInfos = receivedCallInfos.Skip(receivedCallInfos.Count - 20).ToList();
        }

        try
        {
            await SaveCallInfosToFile(receivedCallInfos, receivedCallInfosFilePath);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, 8212.Translate());
        }

        NewReceivedCallInfoEvent?.Invoke(callInfo);
    }

    public event Action<CallInfo> NewDialedCallEvent;

    public event Action<CallInfo> NewReceivedCallInfoEvent;

    /// <summary>
    /// Runs once per type, so every instance shares this logger.
    /// </summary>
    static CallLogService()
    {
        logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
    }

    /// <summary>
    /// The two files are read independently, so an unreadable or unparsable file empties only its
    /// own list; a missing file already yields an empty list without an error.
    /// </summary>
    private void TryInitCallInfos()
    {
        try
        {
            dialedCallInfos = ReadCallInfosFromFile(dialedCallInfosFilePath).Result;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, 98.Translate());
            dialedCallInfos = new List<CallInfo>();
        }

        try
        {
            receivedCallInfos = ReadCallInfosFromFile(receivedCallInfosFilePath).Result;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, 98.Translate());
            receivedCallInfos = new List<CallInfo>();
        }
    }

    private async Task<IList<CallInfo>> ReadCallInfosFromFile(string filePath)
    {
        await Task.CompletedTask;
        IList<CallInfo> callInfos;
        if (File.Exists(filePath))
        {
            callInfos = (File.ReadAllText(filePath).FromJson<IList<CallInfo>>(null));
        }
        else
        {
            callInfos = new List<CallInfo>();
        }

        return callInfos;
    }

    private async Task SaveCallInfosToFile(IList<CallInfo> callInfos, string filePath)
    {
        // The directory is created before writing so the first save into a new location succeeds.
        Disk.SafeCreateDirectory(Path.GetDirectoryName(filePath));
        await Task.CompletedTask;
        callInfos.ToJsonFile(filePath, null);
    }

    private void MonitorReceivedCall(object sender, CalledEventArgs e)
    {
        // Only the start of an incoming call is recorded; every other call event is ignored.
        if (e.IsIncoming && e.IsStart)
        {
            var callInfo = new CallInfo
            {
                IsIncoming = true,
                Remote = new Caller
                {
                    Name = e.CallerName,
                    Number = e.CallerNumber,
                },
                DateTime = DateTime.UtcNow,
            };
            // The event handler returns void, so it blocks here until the record is stored and
            // saved.
            AddReceivedCallInfo(callInfo).Wait();
        }
    }
}
