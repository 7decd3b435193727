/*
 * Opens and reuses one dialer window and one extension window, clearing each field when its window
 * closes so the next request builds a new one. Dialer requests come from callers or from changes
 * in the softphone calling list. The number-loading path moves itself onto the main form's thread,
 * while the address-book path invokes on the dialer form only when needed. Both paths show the
 * window, restore it from minimized, bring it forward and set whether it closes on hangup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Global;

namespace PELDEBEX.Client.Phone.Dialer;

public class DialerService : IDialerService
{
    private FrmDialer _frmDialer;

    private FrmExtension _frmExtension;

    public DialerService(ISoftPhoneCallingService softPhoneCallingService)
    {
        softPhoneCallingService.CallingInfosChangedEvent += OnCallingStatusChanged;
    }

    /// <summary>
    /// The address-book path sets the dialer to close on hangup whether or not it was already open.
    /// </summary>
    public void ShowFrmDialer(DialerLoadArgs args)
    {
        if (_frmDialer == null)
        {
            _frmDialer = new FrmDialer();
            _frmDialer.FormClosing += frmDialer_FormClosing;
        }

        if (_frmDialer.InvokeRequired)
        {
            _frmDialer.Invoke((Action<DialerLoadArgs>)LoadDialerFormAction, args);
        }
        else
        {
            LoadDialerFormAction(args);
        }
    }

    public void ShowFrmDialer(PhoneNumberLoadArgs args, bool closeWhenNoPhone)
    {
        // The form is built on the main form's thread, never on a phone or background thread.
        if (Global.Global.FrmMain.InvokeRequired)
        {
            Global.Global.FrmMain.Invoke(new Action(() => ShowFrmDialer(args, closeWhenNoPhone)));
            return;
        }

        // Records whether the dialer existed before this call, so LoadDialerFormAction can leave
        // the hangup behaviour of an existing window unchanged.
        DialerStatus dialerStatus = new();
        if (_frmDialer == null)
        {
            _frmDialer = new FrmDialer();
            _frmDialer.FormClosing += frmDialer_FormClosing;

            dialerStatus.IsDialerFormOpen = false;
        }
        else
        {
            dialerStatus.IsDialerFormOpen = true;
            dialerStatus.DialerWindowState = _frmDialer.WindowState;
        }

        LoadDialerFormAction(args, closeWhenNoPhone, dialerStatus);
    }

    /// <summary>
    /// Invoke runs the opening synchronously on the main form's thread.
    /// </summary>
    public void ShowFrmExtensions()
    {
        Global.Global.FrmMain.Invoke(new Action(OpenFrmExtension));
    }

    private void frmExtension_Closed(object sender, EventArgs e)
    {
        _frmExtension = null;
    }

    private void OnCallingStatusChanged(IList<CallInfo> callInfos)
    {
        // Any non-empty change in the calling list brings the dialer up, not only a new call. A
        // form opened here is then marked to close on hangup.
        if (PELDEBEX.Client.Config.SoftPhoneConfig.InstanceOf().ShowPhoneDialerWhenIncoming && callInfos.Count > 0)
        {
            ShowFrmDialer(null, true);
        }
    }

    private void LoadDialerFormAction(DialerLoadArgs args)
    {
        // The timer is reset on every call here, whereas the number-loading path resets it only
        // when a number is given.
        _frmDialer.ResetTimer();
        if (args != null)
        {
            _frmDialer.LoadAddressBook(args);
        }

        _frmDialer.Show();

        // Load closes the dialer when the softphone cannot be opened, and the field is cleared.
        if (_frmDialer == null)
        {
            return;
        }

        if (_frmDialer.WindowState == FormWindowState.Minimized)
        {
            _frmDialer.WindowState = FormWindowState.Normal;
        }

        _frmDialer.BringToFront();
        // Overrides any earlier setting, including one made by the number-loading path.
        _frmDialer.CloseWhenHangup = true;
    }

    private void LoadDialerFormAction(PhoneNumberLoadArgs args, bool closeWhenNoPhone, DialerStatus dialerStatus)
    {
        // Show can close the dialer and clear the field, as on the address-book path, so the field
        // is checked again right after.
        _frmDialer.Show();

        if (_frmDialer == null)
        {
            return;
        }

        if (args != null)
        {
            _frmDialer.ResetTimer();
        }

        if (_frmDialer.WindowState == FormWindowState.Minimized)
        {
            _frmDialer.WindowState = FormWindowState.Normal;
        }

        _frmDialer.BringToFront();

        // 将这个号码加载到拨号盘界面
        if (null != args)
        {
            _frmDialer.LoadPhoneNumber(args);
        }

        // A dialer that was already open keeps how it closes.
        if (!dialerStatus.IsDialerFormOpen)
        {
            // An incoming call passes true here, so a dialer it opens closes on hangup, while a
            // window the user already had open keeps its setting.
            _frmDialer.CloseWhenHangup = closeWhenNoPhone;
        }
    }

    /// <summary>
    /// Clearing the field on closing makes the next request build a fresh form instead of reusing a
    /// disposed one.
    /// </summary>
    private void frmDialer_FormClosing(object sender, FormClosingEventArgs e)
    {
        _frmDialer = null;
    }

    private void OpenFrmExtension()
    {
        // An existing extension window is restored from minimized but is not brought to the front.
        if (_frmExtension != null)
        {
            if (_frmExtension.WindowState == FormWindowState.Minimized)
            {
                _frmExtension.WindowState = FormWindowState.Normal;
            }
        }
        else
        {
            var frmExtension = new FrmExtension();
            frmExtension.Closed += frmExtension_Closed;
            // Shown with the main form as its owner.
            frmExtension.Show(Global.Global.FrmMain);
            _frmExtension = frmExtension;
        }
    }
}
