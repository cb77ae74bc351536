/*
 * Three-part firmware version that can be built from numbers or parsed from a dotted string,
 * printed back as "Major.Intermediate.Minor", ordered part by part and compared by value. Equality
 * and hashing use all three parts, and == and != go through the static object.Equals, so null
 * operands are handled before the instance Equals runs.
 */
using System;
using System.Globalization;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public sealed class FirmwareVersion : IComparable<FirmwareVersion>
    {
        public readonly uint Major;
        public readonly uint Intermediate;
        public readonly uint Minor;

        public FirmwareVersion(uint major, uint intermediate, uint minor)
        {
            Major = major;
            Intermediate = intermediate;
            Minor = minor;
        }

        public FirmwareVersion(string version)
        {
            //accepts strings of the format: MajorVer.IntermediateVer.MinorVer
            //Ex: "4.0.9" ==> 4.0.9      *  "4.0" ==> 4.0.0     * "4" ==> 4.0.0
            if (version.Length > 0)
            {
                try
                {
                    string[] versionNbs = version.Split('.');

                    Major = (versionNbs != null && versionNbs.Length > 0) ? Convert.ToUInt32(versionNbs[0]) : 0;
                    Intermediate = (versionNbs != null && versionNbs.Length > 1) ? Convert.ToUInt32(versionNbs[1]) : 0;
                    Minor = (versionNbs != null && versionNbs.Length > 2) ? Convert.ToUInt32(versionNbs[2]) : 0;
                }
                catch (IndexOutOfRangeException)
                {
                    Major = Intermediate = Minor = 0;
                }
                catch (OverflowException)
                {
                    Major = Intermediate = Minor = 0;
                }
                catch (FormatException)
                {
                    Major = Intermediate = Minor = 0;
                }
            }
            else
            {
                Major = Intermediate = Minor = 0;
            }
        }

        //returns a string of the format: MajorVer.IntermediateVer.MinorVer
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Major, Intermediate, Minor);
        }

        /// <summary>
        /// Compares Major first, then Intermediate, then Minor, and returns the first nonzero
        /// result; 4.1.0 against 4.0.9 is positive because Intermediate 1 exceeds 0. other must not
        /// be null.
        /// </summary>
        public int CompareTo(FirmwareVersion other)
        {
            int majorComparison = Major.CompareTo(other.Major);
            if (majorComparison != 0) return majorComparison;

            int intermediateComparison = Intermediate.CompareTo(other.Intermediate);
            if (intermediateComparison != 0) return intermediateComparison;

            return Minor.CompareTo(other.Minor);
        }

        #region Generated Equals operator
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((FirmwareVersion)obj);
        }

        /// <summary>
        /// Combines the parts with multiply-and-xor inside unchecked, so overflow wraps instead of
        /// throwing; equal versions always give equal hashes, which matches Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (int)Major;
                hashCode = (hashCode * 397) ^ (int)Intermediate;
                hashCode = (hashCode * 397) ^ (int)Minor;
                return hashCode;
            }
        }

        /// <summary>
        /// Static object.Equals returns true for two nulls and false for one null, and otherwise
        /// calls the Equals(object) override.
        /// </summary>
        public static bool operator ==(FirmwareVersion left, FirmwareVersion right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(FirmwareVersion left, FirmwareVersion right)
        {
            return !Equals(left, right);
        }

        private bool Equals(FirmwareVersion other)
        {
            return Major == other.Major && Intermediate == other.Intermediate && Minor == other.Minor;
        }
        #endregion Generated Equals operator
    }
}
