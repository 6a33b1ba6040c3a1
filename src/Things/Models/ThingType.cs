/*
 * Gives kinds of things value equality by their Uid string. Equals, the == operator and
 * GetHashCode all compare or hash only Uid, so separate instances with the same Uid match in
 * comparisons and as dictionary keys.
 */
namespace Things.Models
{
    /// <summary>
    /// Identity of a kind of thing; two ThingTypes are equal when their Uids are.
    /// </summary>
    public class ThingType
    {
        public ThingType(string uid)
        {
            Uid = uid;
        }

        public string Uid { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as ThingType;
            return other != null && other.Uid == Uid;
        }

        public override int GetHashCode()
        {
            // A null Uid hashes to 0, which stays consistent with Equals, where two null Uids
            // count as equal.
            return Uid == null ? 0 : Uid.GetHashCode();
        }

        public static bool operator ==(ThingType a, ThingType b)
        {
            // Checking references first makes null == null true before the one-side null check
            // below can return false.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.Uid == b.Uid;
        }

        public static bool operator !=(ThingType a, ThingType b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Uid;
        }
    }
}
