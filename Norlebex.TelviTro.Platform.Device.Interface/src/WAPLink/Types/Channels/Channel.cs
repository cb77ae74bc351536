using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels
{
    /// <summary>
    /// Definition of a hearing device channel
    /// </summary>
    public class Channel
    {
        private UInt32 transmitterFrequency;
        private UInt32 receiverFrequency;
        private Byte number;
        private ChannelBand band;

        /// <summary>
        /// Gets or sets hearing device transmitter frequency in Hz.
        /// </summary>
        public UInt32 TransmitterFrequency
        {
            get { return transmitterFrequency; }
            set { transmitterFrequency = value; }
        }

        /// <summary>
        /// Gets or sets hearing device receiver frequency in Hz.
        /// </summary>
        public UInt32 ReceiverFrequency
        {
            get { return receiverFrequency; }
            set { receiverFrequency = value; }
        }

        /// <summary>
        /// Gets or sets the channel number.
        /// </summary>
        public byte Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Gets or sets the type (band) of the channel as defined in <see cref="Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels.ChannelBand"/>.
        /// </summary>
        public ChannelBand Band
        {
            get { return band; }
            set { band = value; }
        }

        /// <summary>
        /// Gets a string representation of the channel band.
        /// </summary>
        public String BandString
        {
            get
            {
                switch (band)
                {
                    // Several band variants share one display letter, so BandString alone cannot
                    // tell them apart.
                    case ChannelBand.H:
                    case ChannelBand.HX:
                    case ChannelBand.HY:
                        return "H";
                    case ChannelBand.N:
                    case ChannelBand.NPP:
                    case ChannelBand.NG1:
                        return "N";
                    case ChannelBand.J:
                        return "J";
                    default:
                        // Bands not listed here show as "?".
                        return "?";
                }
            }
        }

        /// <summary>
        /// Gets the channel DSM code as read from the hearing devices control registers.
        /// </summary>
        public UInt32 DsmCode
        {
            get
            {
                // Worked only from the receive frequency; the transmit frequency plays no part.
                UInt32 freqRef = receiverFrequency;
                // Below 196608000 Hz the value is shifted up by 65536000; at or above, it is
                // shifted down by 196608000.
                if (freqRef < 196608000)
                {
                    freqRef = freqRef + 65536000;
                }
                else
                {
                    freqRef = freqRef - 196608000;
                }

                // Multiplies by 4, divides by 125 and sets bit 0. Example: 200000000 Hz becomes
                // 3392000, then 108544 | 1 = 108545. The shift overflows uint for references of
                // 2^30 Hz and above.
                return (freqRef << 2) / 125 | 1;
            }
        }

        /// <summary>
        /// Gets this channel as a string.
        /// </summary>
        public String ChannelString
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Checks if two channels are the same.
        /// </summary>
        /// <param name="chn">The channel to compare this channel with.</param>
        /// <returns>True if channels are equal.</returns>
        public bool Equals(Channel chn)
        {
            // Band, number and both frequencies must all match; null gives false.
            return (chn != null) &&
                (chn.band == band) &&
                (chn.number == number) &&
                (chn.transmitterFrequency == transmitterFrequency) &&
                (chn.receiverFrequency == receiverFrequency);
        }

        /// <summary>
        /// Returns a string representation of the channel.
        /// </summary>
        /// <returns>String representation of the channel.</returns>
        public override string ToString()
        {
            // Two-digit number after the band letter, e.g. "H05". Variant bands print the same
            // letter.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}{1:d2}", BandString, number);
        }
    }
}
