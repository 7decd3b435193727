// Stand-in for the CRM server's entity types (PELDEBEX.ServerCluster.Object and the older
// PELDEBEX.ServerCluster.Common): records read from the host's JSON file (StandIn.HostData).
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using StandIn;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>Every entity type either version of the dialer names.</summary>
    public enum EntityType
    {
        Contact, Company, User, Opportunity, Staff, Participant, Course, Enquiry,
        Customer, Employee, Reseller, Order, Companies, Deals,
        Enterprise, Call, Diary, Communicator, Entity, Reply, Sponsor,
        Individual, Organization, Agent, Consumer, Supporter, Vendor
    }

    /// <summary>A CRM record.</summary>
    public class Entity : Common.EntityBase
    {
        public Entity(EntityData data) : base(data) { }

        /// <summary>A blank 16x16 icon for the type (missing art is a blank placeholder).</summary>
        public static Image GetEntityImage(EntityType type) => new Bitmap(16, 16);
    }
}

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>The older versions' base of CRM records.</summary>
    public class EntityBase
    {
        public EntityBase(EntityData data) { Data = data; }

        public EntityData Data { get; }
        public int Id => Data.Id;
        public string Name => Data.Name;
        public Object.EntityType EntityType => (Object.EntityType)System.Enum.Parse(typeof(Object.EntityType), Data.Type);

        public override string ToString() => Name;
        public override bool Equals(object obj) => obj is EntityBase other && other.Id == Id;
        public override int GetHashCode() => Id;
    }

    /// <summary>
    /// The older name of the entity type: the same values as PELDEBEX.ServerCluster.Object.EntityType,
    /// under which the older classes compare and pass them.
    /// </summary>
    public readonly struct EntityType
    {
        private readonly Object.EntityType _value;
        private EntityType(Object.EntityType value) { _value = value; }

        public static readonly EntityType Contact = Object.EntityType.Contact;
        public static readonly EntityType Enterprise = Object.EntityType.Enterprise;
        public static readonly EntityType Call = Object.EntityType.Call;
        public static readonly EntityType Diary = Object.EntityType.Diary;
        public static readonly EntityType Communicator = Object.EntityType.Communicator;
        public static readonly EntityType Entity = Object.EntityType.Entity;
        public static readonly EntityType Reply = Object.EntityType.Reply;
        public static readonly EntityType Sponsor = Object.EntityType.Sponsor;
        public static readonly EntityType Individual = Object.EntityType.Individual;
        public static readonly EntityType Organization = Object.EntityType.Organization;
        public static readonly EntityType Agent = Object.EntityType.Agent;
        public static readonly EntityType Consumer = Object.EntityType.Consumer;
        public static readonly EntityType Supporter = Object.EntityType.Supporter;
        public static readonly EntityType Vendor = Object.EntityType.Vendor;

        public static implicit operator EntityType(Object.EntityType value) => new EntityType(value);
        public static implicit operator Object.EntityType(EntityType value) => value._value;
        public static bool operator ==(EntityType a, EntityType b) => a._value == b._value;
        public static bool operator !=(EntityType a, EntityType b) => a._value != b._value;
        public override bool Equals(object obj) => obj is EntityType other && other._value == _value;
        public override int GetHashCode() => (int)_value;
        public override string ToString() => _value.ToString();
    }

    /// <summary>Entity helpers of the older versions.</summary>
    public static class Entity
    {
        public static Image GetCurrentEntityImage(EntityType type) => new Bitmap(16, 16);
    }
}

namespace StandIn
{
    /// <summary>The CRM records of the host's JSON file, as the stand-in server keeps them.</summary>
    public static class Crm
    {
        public static IEnumerable<PELDEBEX.ServerCluster.Object.Entity> All =>
            HostData.Current.Entities.Select(e => new PELDEBEX.ServerCluster.Object.Entity(e));

        public static PELDEBEX.ServerCluster.Object.Entity Find(int id) => All.FirstOrDefault(e => e.Id == id);

        /// <summary>The digits of a number, the only part two numbers are matched on.</summary>
        public static string Digits(string number) => new string((number ?? "").Where(char.IsDigit).ToArray());

        /// <summary>
        /// Records holding the number: a stored number matches when its digits (country, area and
        /// local parts joined) end with the digits asked for, or the reverse, so a local number finds a
        /// stored international one.
        /// </summary>
        public static List<PELDEBEX.ServerCluster.Object.Entity> FindCallers(string number)
        {
            var wanted = Digits(number);
            if (wanted.Length == 0) return new List<PELDEBEX.ServerCluster.Object.Entity>();
            return All.Where(e => e.Data.Numbers.Any(n =>
            {
                var full = Digits(n.CountryCode + n.AreaCode + n.LocalNumber);
                return full.Length > 0 && (full.EndsWith(wanted) || wanted.EndsWith(full));
            })).ToList();
        }
    }
}
