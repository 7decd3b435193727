// Stand-in for the host framework's event arguments of the business panel
// (PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs) and of the line manager
// (PELDEBEX.Client.Framework.Phone.LineManager.EventArgs), and its connection status type.
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using CrmEntityType = PELDEBEX.ServerCluster.Object.EntityType;
using PropertyPhoneNumber = PELDEBEX.ServerCluster.Property.PhoneNumber;

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs
{
    /// <summary>Records to select in a panel.</summary>
    public class SelectItemsArgs : System.EventArgs
    {
        public SelectItemsArgs(CrmEntityType entityType, IEntityItem[] items)
        {
            EntityType = entityType;
            Items = items;
        }

        public CrmEntityType EntityType { get; }
        public IEntityItem[] Items { get; }
    }

    /// <summary>The records picked in an entity-search panel.</summary>
    public class MultiEntityArgs : System.EventArgs
    {
        public MultiEntityArgs(CrmEntityType type, IEnumerable<IEntityItem> entities)
        {
            PanelEntityType = type;
            Entities = new EntityList();
            Entities.AddRange(entities);
        }

        public EntityList Entities { get; }
        public CrmEntityType PanelEntityType { get; }
        public CrmEntityType Type => PanelEntityType;

        /// <summary>A list read by Count (current callers) or Length (older callers).</summary>
        public sealed class EntityList : List<IEntityItem>
        {
            public int Length => Count;
        }
    }

    /// <summary>Options a business panel module is created with.</summary>
    public class LoadOptionsArgs : System.EventArgs
    {
        public LoadOptionsArgs(bool a, bool b, bool c, bool advancedSearch, bool e) { }
    }
}

namespace PELDEBEX.Client.Framework.Phone.LineManager.EventArgs
{
    public class LineStatusArgs : System.EventArgs
    {
        public LineStatusArgs(bool ifEnabled, bool ifConnected, string account)
        {
            IfEnabled = ifEnabled;
            IfConnected = ifConnected;
            Account = account;
        }

        public bool IfEnabled { get; }
        public bool IfConnected { get; }
        public string Account { get; }
    }

    /// <summary>Opens the dialer on a record and one of its numbers.</summary>
    public class DialerLoadArgs : System.EventArgs
    {
        public DialerLoadArgs() { }

        public DialerLoadArgs(IEntityItem entity, PropertyPhoneNumber selectedNumber)
        {
            Entity = entity;
            SelectedNumber = selectedNumber;
        }

        public IEntityItem Entity { get; set; }
        public PropertyPhoneNumber SelectedNumber { get; set; }
    }

    /// <summary>Opens the dialer on a number and dials it.</summary>
    public class PhoneNumberLoadArgs : System.EventArgs
    {
        public PhoneNumberLoadArgs() { }
        public PhoneNumberLoadArgs(string phoneNumber) { PhoneNumber = phoneNumber; }

        public string PhoneNumber { get; set; }
    }
}

namespace PELDEBEX.Client.Framework.Default.Types
{
    public enum ConnectionStatus { Disconnected, Connected }
}
