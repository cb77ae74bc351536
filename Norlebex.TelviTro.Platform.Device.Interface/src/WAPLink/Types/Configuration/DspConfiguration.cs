namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
    /// <summary>
    /// The DSP algorithm configuration.
    /// </summary>
    public class DspConfiguration
    {
        /// <summary>
        /// Single byte: the low bits under DspMode.Mask hold the mode, and the remaining bits are
        /// DspAttributes flags.
        /// </summary>
        private byte configuration;

        /// <summary>
        /// Gets or sets the DSP mode.
        /// </summary>
        public DspMode Mode
        {
            // Masks off the attribute bits so only the mode is returned.
            get { return (DspMode)(byte)(configuration & (byte)DspMode.Mask); }
            set
            {
                // Clears the old mode bits and ORs in the new mode masked to its field, which
                // keeps every attribute flag intact.
                configuration =
                    (byte)(configuration & ~(byte)DspMode.Mask |
                    (byte)((byte)value & (byte)DspMode.Mask));
            }
        }

        /// <summary>
        /// Gets the DSP mode additional attributes.
        /// </summary>
        public DspAttributes Attributes
        {
            // All bits outside the mode mask, returned together as a flag set.
            get { return (DspAttributes)(byte)(configuration & ~(byte)DspMode.Mask); }
        }

        /// <summary>
        /// Gets or sets whether VAD is enabled.
        /// </summary>
        public bool Vad
        {
            get { return ((configuration & (byte)DspAttributes.Vad) > 0); }
            set
            {
                // Sets or clears only the Vad bit; mode and other flags are left untouched.
                if (value == true) { configuration = (byte)(configuration | (byte)DspAttributes.Vad); }
                else { configuration = (byte)(configuration & ~(byte)DspAttributes.Vad); }
            }
        }

        /// <summary>
        /// Gets or sets whether SNC is enabled.
        /// </summary>
        public bool Snc
        {
            get { return ((configuration & (byte)DspAttributes.Snc) > 0); }
            set
            {
                if (value == true) { configuration = (byte)(configuration | (byte)DspAttributes.Snc); }
                else { configuration = (byte)(configuration & ~(byte)DspAttributes.Snc); }
            }
        }

        /// <summary>
        /// Gets or sets whether NoiseCanceller is enabled.
        /// </summary>
        public bool NoiseCanceller
        {
            get { return ((configuration & (byte)DspAttributes.NoiseCanceller) > 0); }
            set
            {
                if (value == true) { configuration = (byte)(configuration | (byte)DspAttributes.NoiseCanceller); }
                else { configuration = (byte)(configuration & ~(byte)DspAttributes.NoiseCanceller); }
            }
        }

        /// <summary>
        /// Gets or sets whether AntiShock is enabled.
        /// </summary>
        public bool AntiShock
        {
            get { return ((configuration & (byte)DspAttributes.AntiShock) > 0); }
            set
            {
                if (value == true) { configuration = (byte)(configuration | (byte)DspAttributes.AntiShock); }
                else { configuration = (byte)(configuration & ~(byte)DspAttributes.AntiShock); }
            }
        }

        /// <summary>
        /// Gets or sets whether BodyNoiseSuppression is enabled.
        /// </summary>
        public bool BodyNoiseSuppression
        {
            get { return ((configuration & (byte)DspAttributes.BodyNoiseSuppression) > 0); }
            set
            {
                if (value == true) { configuration = (byte)(configuration | (byte)DspAttributes.BodyNoiseSuppression); }
                else { configuration = (byte)(configuration & ~(byte)DspAttributes.BodyNoiseSuppression); }
            }
        }

        /// <summary>
        /// Raw byte as exchanged with the device; setting it replaces mode and all flags at once.
        /// </summary>
        internal byte Configuration { get { return configuration; } set { configuration = value; } }

        /// <summary>
        /// Returns a string representation of the DSP configuration.
        /// </summary>
        /// <returns>The mode, followed by the attributes if any are set.</returns>
        public override string ToString()
        {
            // The attributes are only printed when some flag is set, e.g. "Mode" or "Mode + Vad,
            // Snc".
            return string.Format((Attributes == 0) ? "{0:G}" : "{0:G} + {1:F}", Mode, Attributes);
        }
    }
}
