/*
 * Looks up which stored entity a phone number belongs to, and brings a given entity up in the
 * entity list. FindCallerEntity asks the server for the entities that own the parsed number,
 * prefers a contact, and fills in that contact's company if it can find one. It returns null when
 * there is no connection, no match or an error, and those cases cannot be told apart. FocusEntity
 * accepts four entity types, shows a message when no item can be loaded for the entity, and
 * otherwise sends the item to the "CrmList" "SelectItem" action.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Event;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class PhoneRelatedEntityService : IPhoneRelatedEntityService
    {
        /// <summary>
        /// Shared by every instance and set once by the static constructor.
        /// </summary>
        private static readonly ILogger Log;

        public PhoneRelatedEntityService()
        {
        }

        static PhoneRelatedEntityService()
        {
            // Inside the static constructor the declaring type is this class, so log entries are
            // grouped under it.
            Log = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        }

        public EntityInfo FindCallerEntity(string phoneNumberString)
        {
            try
            {
                // Returns before any server call when offline. Callers get the same null as for an
                // unknown number.
                if (ClientEvent.Instance.IfConnected != Framework.Default.Types.ConnectionStatus.Connected)
                {
                    return null;
                }

                // Parsing is inside the try block, so a number that cannot be parsed is logged and
                // gives null instead of throwing.
                var phoneNumber = PhoneNumber.ParsePhoneNumber(phoneNumberString);
                var callers = ServerProvider.Server.PhoneNumberDB.FindCallers(Global.Global.LoginUserId, phoneNumber);
                // An empty caller list falls through to the null return at the end.
                if (callers.Count != 0)
                {
                    var result = new EntityInfo();
                    // A contact wins even when it is not first. For example, callers [Company A,
                    // Contact B] give Entity = B and Company = A.
                    var contact = callers.FirstOrDefault(e => e.EntityType == EntityType.Contact);
                    if (contact != null)
                    {
                        result.Entity = contact;
                        result.Name = result.EntityName = CommonDB.GetEntityName(contact);

                        // A company returned by the same number lookup takes precedence over the
                        // relation lookup below.
                        var company = callers.FirstOrDefault(e => e.EntityType == EntityType.Company);
                        if (company != null)
                        {
                            result.Company = company;
                            result.CompanyName = CommonDB.GetEntityName(company);
                        }
                        else
                        {
                            // Otherwise the first company among the contact's Contact_Company
                            // relations is used. If there is none, Company and CompanyName stay
                            // unset.
                            company = EntityRelationDB.ListAllEntities(contact.EntityType, contact.Id, EntityRelationType.Contact_Company).
                                FirstOrDefault(e => e.EntityType == EntityType.Company);
                            if (company != null)
                            {
                                result.Company = company;
                                result.CompanyName = CommonDB.GetEntityName(company);
                            }
                        }
                    }
                    else
                    {
                        // With no contact, the first caller is used whatever its type, and the
                        // company fields are left empty even when that caller is a company.
                        result.Entity = callers[0];
                        result.Name = result.EntityName = CommonDB.GetEntityName(callers[0]);
                    }

                    return result;
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, so callers only ever see null.
                Log.LogError(e, "FindCallerEntity");
            }

            return null;
        }

        public void FocusEntity(Entity entity)
        {
            // Only Contact, Company, User and Opportunity are mapped, each to its own type. Any
            // other type returns silently, with no message.
            EntityType type;
            if (entity.EntityType == EntityType.Contact)
            {
                type = EntityType.Contact;
            }
            else if (entity.EntityType == EntityType.Company)
            {
                type = EntityType.Company;
            }
            else if (entity.EntityType == EntityType.User)
            {
                type = EntityType.User;
            }
            else if (entity.EntityType == EntityType.Opportunity)
            {
                type = EntityType.Opportunity;
            }
            else
            {
                return;
            }

            // A null item is treated as missing permission and the user is told so.
            var item = CommonDB.GetEntityItem(entity);
            if (item == null)
            {
                PELDEBEXMessageBox.Show(LanguageService.GetString("Phone.iPhone.NoPermission"),
                    LanguageService.GetString("Phone.iPhone.NoPermissionCaption"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            // The single item is wrapped in an array and passed with this service as the sender.
            var args = new SelectItemsArgs(type, new IEntityItem[] { item });
            Actions.PerformAction("CrmList", "SelectItem", this, args);
        }
    }
}
