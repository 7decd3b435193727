/*
 * A pop-up alerter tied to one entity item. It shows the given caption and text together with the
 * phone icon from the 32-pixel icon list. When the alert is opened, it activates the business
 * panel with that entity selected.
 */
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Object;
using PELDEBEXActions = PELDEBEX.Client.Framework.Actions;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELDEBEX.Client.Phone.Dialer;

public class PhoneAlerter : Alerter<IEntityItem>
{
    public PhoneAlerter(Form form, IEntityItem args, string caption, string text)
        : base(form, args, caption, text)
    {
    }

    protected override void Open()
    {
        // A null item makes opening the alert a no-op.
        if (null == m_args)
            return;

        EntityType type;

        switch (m_args.EntityType)
        {
            case EntityType.Staff:
                type = EntityType.Staff;
                break;
            case EntityType.Participant:
                type = EntityType.Participant;
                break;
            case EntityType.Course:
                type = EntityType.Course;
                break;
            case EntityType.Enquiry:
                type = EntityType.Enquiry;
                break;
            default:
                // Any type outside the four supported ones throws instead of opening the panel.
                throw new ArgumentOutOfRangeException();
        }

        // The collection expression wraps the single entity into the selection passed to the
        // panel.
        PELDEBEXActions.PerformAction("BusinessPanel", "Activate", this,
            new SelectItemsArgs(type, [m_args]));
    }

    protected override string Text => m_text;

    protected override string Caption => m_caption;

    protected override Image? Image => m_imageList.Images[Control32IconList.Phone];
}
