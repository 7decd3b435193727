// Stand-in for the host's shared client cache (PELDEBEX.Client.Access.Cache.Shared): entity names,
// list items and relations, read from the CRM records of the host's JSON file (StandIn.Crm).
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Client.Framework.Business;
using EntityBase = PELDEBEX.ServerCluster.Common.EntityBase;
using CrmEntity = PELDEBEX.ServerCluster.Object.Entity;
using CrmEntityType = PELDEBEX.ServerCluster.Object.EntityType;

namespace PELDEBEX.Client.Access.Cache.Shared
{
    public static class CommonDB
    {
        public static string GetEntityName(EntityBase entity) => entity.Name;

        /// <summary>The record as a list item; null when the login user may not see it.</summary>
        public static IEntityItem GetEntityItem(EntityBase entity)
        {
            if (entity == null || !entity.Data.Visible) return null;
            return new EntityItem(entity as CrmEntity ?? new CrmEntity(entity.Data));
        }
    }

    public enum EntityRelationType { Contact_Company }

    public static class EntityRelationDB
    {
        /// <summary>The records related to the given one (its "Related" ids in the JSON file).</summary>
        public static IEnumerable<CrmEntity> ListAllEntities(CrmEntityType type, int id, EntityRelationType relation)
        {
            var entity = StandIn.Crm.Find(id);
            if (entity == null) return Enumerable.Empty<CrmEntity>();
            return entity.Data.Related.Select(StandIn.Crm.Find).Where(e => e != null).ToList();
        }
    }
}
