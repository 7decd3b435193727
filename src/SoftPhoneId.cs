using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// SoftPhone id is consist by Company Name and User Name
    /// </summary>
    public class SoftPhoneId : IEquatable<SoftPhoneId>
    {
        /// <summary>
        /// SoftPhoneId
        /// </summary>
        /// <param name="companyName">companyName</param>
        /// <param name="userName">userName</param>
        public SoftPhoneId(string companyName, string userName)
        {
            CompanyName = companyName;
            UserName = userName;
        }

        /// <summary>
        /// CompanyName
        /// </summary>
        public string CompanyName { get; }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other">other</param>
        /// <returns>bool</returns>
        public bool Equals(SoftPhoneId other)
        {
            // The same reference, including this compared with itself, is equal without looking at
            // the names.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only the argument can be null here, since this is an instance call.
            if (other is null)
            {
                return false;
            }

            // Both CompanyName and UserName must match; a differing company makes two ids with the
            // same user name unequal.
            return CompanyName.IsObjectEqual(other.CompanyName) && UserName.IsObjectEqual(other.UserName);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>bool</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj is null)
            {
                return false;
            }

            // Exact type match keeps equality symmetric if a subclass is ever compared with a base
            // instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            SoftPhoneId other = (SoftPhoneId)obj;
            return Equals(other);
        }

        /// <summary>
        /// ==
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator ==(SoftPhoneId obj1, SoftPhoneId obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            // Two nulls already returned true above, so reaching here with one null means unequal.
            if (obj1 is null || obj2 is null)
            {
                return false;
            }

            return obj1.Equals(obj2);
        }

        /// <summary>
        /// !=
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator !=(SoftPhoneId obj1, SoftPhoneId obj2) => !(obj1 == obj2);

        /// <summary>
        /// ==
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator ==(SoftPhoneId obj1, object obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            // A null on either side after the reference check means unequal; both null returned
            // true.
            if (obj1 is null || obj2 is null)
            {
                return false;
            }

            // Non-SoftPhoneId objects go through Equals(object), whose type check returns false
            // for them.
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// !=
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator !=(SoftPhoneId obj1, object obj2) => !(obj1 == obj2);

        /// <summary>
        /// ==
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator ==(object obj1, SoftPhoneId obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            if (obj1 is null || obj2 is null)
            {
                return false;
            }

            // Comparison is delegated to the SoftPhoneId side so the object overload's type check
            // decides, keeping both operand orders in step.
            return obj2.Equals(obj1);
        }

        /// <summary>
        /// !=
        /// </summary>
        /// <param name="obj1">obj1</param>
        /// <param name="obj2">obj2</param>
        /// <returns>bool</returns>
        public static bool operator !=(object obj1, SoftPhoneId obj2) => !(obj1 == obj2);

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode() => (CompanyName.GetObjectHashCode() * 397) ^ UserName.GetObjectHashCode();
    }
}
