/*
 * Holds capture page values. Unlike the other members, PageData is a public field, not a property.
 */
using System;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
    [Serializable]
    public class PageInfos
    {
        public byte ProcessingStatus { get; set; }
        public byte PageLen { get; set; }
        public Byte[] PageData;
        public byte PageIdentifier { get; set; }
        public byte MaxPages { get; set; }
    }
}
