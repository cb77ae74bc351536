using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    /// <summary>
    /// Represents debug functions contained in an overlay file.
    /// </summary>
    public class DbgFunction : MnfFunction
    {
        /// <summary>
        /// Debug functions are built and executed the same way as manufacturing functions and
        /// differ only in Type and ToString.
        /// </summary>
        internal DbgFunction(Overlay overlay, string name, byte overlayNum, uint address) :
            base(overlay, name, overlayNum, address)
        {
        }

        /// <summary>
        /// Gets the type of the overlay function.
        /// </summary>
        public override FunctionType Type
        {
            get { return FunctionType.Debugging; }
        }

        /// <summary>
        /// Returns a string that represents the current debug overlay function.
        /// </summary>
        /// <returns>A string that represents the current debug overlay function.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "D: {0}", Name);
        }
    }
}
