/*
 * Wraps a hardware version string, prints it unchanged and compares instances by the value of that
 * string.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class HardwareVersion
    {
        public readonly string Version;

        public HardwareVersion(string version)
        {
            Version = version;
        }

        public override string ToString()
        {
            return Version;
        }

        #region Generated Equals operator
        /// <summary>
        /// Static string.Equals is ordinal and case-sensitive and treats two null strings as equal,
        /// so "A1" and "a1" differ.
        /// </summary>
        protected bool Equals(HardwareVersion other)
        {
            return string.Equals(Version, other.Version);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived class never equals a base
            // HardwareVersion holding the same string.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HardwareVersion)obj);
        }

        public override int GetHashCode()
        {
            // A null Version hashes to 0, which keeps the hash consistent with two null-versioned
            // instances being equal.
            return Version?.GetHashCode() ?? 0;
        }

        public static bool operator ==(HardwareVersion left, HardwareVersion right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(HardwareVersion left, HardwareVersion right)
        {
            return !Equals(left, right);
        }
        #endregion Generated Equals operator
    }
}
