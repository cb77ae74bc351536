using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// Rx load data for updating hearing device based on product ID
    /// </summary>
    public class RxLoadData
    {
        /// <summary>
        /// A byte symbol index; the range listed in the summary is not enforced here.
        /// </summary>
        private byte rxLoad;
        private byte easyGainOffset;

        /// <summary>
        /// Gets or sets the Rx load symbol.
        ///"0..5"      => attach appropriate symbol to hearing device.
        ///"none"      => attach general symbol.
        ///"toolarge"  => do not update the symbol.
        /// </summary>
        public byte RxLoad
        {
            get { return rxLoad; }
            set { rxLoad = value; }
        }

        /// <summary>
        /// Gets or sets the Easy Gain Offset.
        /// </summary>
        public byte EasyGainOffset
        {
            get { return easyGainOffset; }
            set { easyGainOffset = value; }
        }

        /// <summary>
        /// Gets this Rx load data as a string.
        /// </summary>
        public string RxLoadString
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Checks if two rx load structures are the same.
        /// </summary>
        /// <param name="rxload">The rx load structure to compare this rx load structure with.</param>
        /// <returns>True if rx load structures are equal.</returns>
        public bool Equals(RxLoadData rxload)
        {
            // Compares both fields; null yields false. object.Equals is not overridden.
            return (rxload != null) &&
                (rxload.rxLoad == rxLoad) &&
                (rxload.easyGainOffset == easyGainOffset);
        }

        /// <summary>
        /// Returns a string representation of a rx load structure.
        /// </summary>
        /// <returns>String representation of a rx load structure.</returns>
        public override string ToString()
        {
            // Format is "rxLoad:easyGainOffset", e.g. "3:10", with invariant digits.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}:{1}", RxLoad, EasyGainOffset);
        }
    }
}
