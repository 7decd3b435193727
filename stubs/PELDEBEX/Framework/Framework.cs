// Stand-in for the host's module framework (PELDEBEX.Client.Framework): modules with actions and
// events, the action router, and the entity-search module the address books host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using EntityType = PELDEBEX.ServerCluster.Object.EntityType;

namespace PELDEBEX.Client.Framework
{
    public delegate System.EventArgs ActionModuleHandler(string key, object sender, System.EventArgs e);
    public delegate System.EventArgs EventModuleHandler(string key, object sender, System.EventArgs e);

    /// <summary>
    /// A module: keeps its actions (key -> handler) and the subscribers of its events. A module whose
    /// class has a ModuleAttribute registers itself under that key when built.
    /// </summary>
    public class BaseClass
    {
        private readonly Dictionary<string, ActionModuleHandler> actions = new Dictionary<string, ActionModuleHandler>();
        private readonly Dictionary<string, List<EventModuleHandler>> events = new Dictionary<string, List<EventModuleHandler>>();

        public BaseClass()
        {
            var attribute = GetType().GetCustomAttribute<ModuleAttribute>();
            if (attribute != null) Actions.Register(attribute.Key, this);
        }

        public virtual void RegisterHandlers() { }

        public void AddSupportedAction(string key, ActionModuleHandler handler, bool flag) => actions[key] = handler;

        public void AddSupportedEvent(string key, EventModuleHandler handler) => AddSupportedEvent(key, handler, false);

        public void AddSupportedEvent(string key, EventModuleHandler handler, bool flag)
        {
            if (!events.TryGetValue(key, out var list)) events[key] = list = new List<EventModuleHandler>();
            list.Add(handler);
        }

        public void RaiseSupportedEvent(string key, object sender, System.EventArgs e)
        {
            if (events.TryGetValue(key, out var list))
                foreach (var handler in list.ToArray()) handler(key, sender, e);
        }

        /// <summary>Runs the action added under the key.</summary>
        public System.EventArgs PerformAction(string key, object sender, System.EventArgs e)
        {
            if (!actions.TryGetValue(key, out var handler))
                throw new KeyNotFoundException("The module has no action " + key);
            return handler(key, sender, e);
        }
    }

    public static class Actions
    {
        private static readonly Dictionary<string, BaseClass> modules = new Dictionary<string, BaseClass>();

        internal static void Register(string key, BaseClass module)
        {
            lock (modules) modules[key] = module;
        }

        /// <summary>
        /// Runs the action of a registered module. The host's own panels (CrmList, BusinessPanel, ...)
        /// are not here: for them one line naming the panel, the action and the entities is written
        /// to standard output, where the real host would open the record.
        /// </summary>
        public static System.EventArgs PerformAction(string module, string action, object sender, System.EventArgs args)
        {
            BaseClass target;
            lock (modules) modules.TryGetValue(module, out target);
            if (target != null) return target.PerformAction(action, sender, args);

            var line = module + " " + action;
            if (args is SelectItemsArgs select)
                line += " " + select.EntityType + " " + string.Join(" ", select.Items.Select(i => i == null ? "-" : i.Entity.Id + " " + i.Entity.Name));
            else if (args != null)
                line += " " + args.GetType().Name;
            Console.WriteLine(line);
            return null;
        }
    }

    public interface IModule
    {
        void ShowUI(bool modal, Control parent);
        void ShowUI(bool modal, Control parent, bool flag);
        void AddSupportedEvent(string key, EventModuleHandler handler);
        void AddSupportedEvent(string key, EventModuleHandler handler, bool flag);
    }

    public static class ModuleName
    {
        public const string DLT = "DLT";
    }

    public static class EventName
    {
        public static class DLT
        {
            public const string SelectedEntityChange = "DLT.SelectedEntityChange";
        }
    }

    public static class ActionConsts
    {
        public const string ITEM_SELECT = "SelectItem";
    }

    public static class ModuleConsts
    {
        public const string CORE_PANEL_BUSINESS = "BusinessPanel";
    }

    /// <summary>The modules the host can build, by key.</summary>
    public class ModuleInfoCollection
    {
        private static readonly ModuleInfoCollection instance = new ModuleInfoCollection();
        public static ModuleInfoCollection InstanceOf() => instance;

        public ModuleInfo this[string key]
        {
            get
            {
                switch (key)
                {
                    // Each module names the panel a record is shown in after its own vocabulary.
                    case ModuleName.DLT:
                        return new ModuleInfo(EventName.DLT.SelectedEntityChange, new Dictionary<EntityType, EntityType>
                            { [EntityType.Company] = EntityType.Companies });
                    case "Main.BusinessPanel.Modules.ctrlBusinessPanel":
                        return new ModuleInfo("Main.BusinessPanel.EventKeys.SelectedEntitiesChanged", new Dictionary<EntityType, EntityType>
                            { [EntityType.Contact] = EntityType.Individual, [EntityType.Company] = EntityType.Organization });
                    default: throw new KeyNotFoundException("No module " + key);
                }
            }
        }
    }

    public class ModuleInfo
    {
        private readonly string selectionEvent;
        private readonly Dictionary<EntityType, EntityType> panelTypes;

        internal ModuleInfo(string selectionEvent, Dictionary<EntityType, EntityType> panelTypes)
        {
            this.selectionEvent = selectionEvent;
            this.panelTypes = panelTypes;
        }

        public IModule CreateModule(LoadOptionsArgs options, bool flag) => new EntitySearchModule(selectionEvent, panelTypes);
    }

    /// <summary>
    /// The entity search: a list of the CRM records in the panel it is given; picking records raises
    /// its selection event with MultiEntityArgs, whose panel type is that of the first record picked
    /// (Company records are shown in the "Companies" panel of DLT, for instance).
    /// </summary>
    internal sealed class EntitySearchModule : BaseClass, IModule
    {
        private readonly string selectionEvent;
        private readonly Dictionary<EntityType, EntityType> panelTypes;

        public EntitySearchModule(string selectionEvent, Dictionary<EntityType, EntityType> panelTypes)
        {
            this.selectionEvent = selectionEvent;
            this.panelTypes = panelTypes;
        }

        public void ShowUI(bool modal, Control parent) => ShowUI(modal, parent, false);

        public void ShowUI(bool modal, Control parent, bool flag)
        {
            var list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false, FormattingEnabled = true };
            list.Format += (s, e) => e.Value = ((IEntityItem)e.ListItem).Entity.Name + " (" + ((IEntityItem)e.ListItem).EntityType + ")";
            foreach (var entity in StandIn.Crm.All)
            {
                var item = CommonDB.GetEntityItem(entity);
                if (item != null) list.Items.Add(item);
            }
            list.SelectedIndexChanged += (s, e) =>
            {
                var picked = list.SelectedItems.Cast<IEntityItem>().ToList();
                var type = picked.Count == 0 ? default
                    : panelTypes.TryGetValue(picked[0].EntityType, out var panel) ? panel : picked[0].EntityType;
                RaiseSupportedEvent(selectionEvent, this, new MultiEntityArgs(type, picked));
            };
            parent.Controls.Add(list);
        }
    }
}

namespace PELDEBEX.Client.Framework.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string key) { Key = key; }
        public string Key { get; }
    }
}
