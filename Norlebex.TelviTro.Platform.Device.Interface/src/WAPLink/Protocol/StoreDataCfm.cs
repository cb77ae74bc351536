/*
 * Reads the confirmation of a configuration store: command at offset 16 and status at 17.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class StoreDataCfm : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
        }

        public StoreDataCfm( byte[] data, bool crcCheck )
            : base(data, crcCheck)
        {
        }

        public ConfigurationCommand Command
        {
            get
            { return (ConfigurationCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte Status
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Status ); }

            set
            { this.SetInt8U( (int) FieldOffset.Status, value ); }
        }

        public override bool IsValid
        {
            // Requires status 1 on top of the header checks.
            get
            { return base.IsValid && this.Header.Type == ProtocolType.Configuration && this.Command == ConfigurationCommand.StoreDataCfm && this.Status == 1; }
        }

        /// <summary>
        /// Runs the same checks as IsValid without the status test. A caller can use it to tell a
        /// well-formed reply reporting a failure status from a packet of the wrong type or command.
        /// </summary>
        public bool IsBaseValid
        {
            get { return base.IsValid && this.Header.Type == ProtocolType.Configuration && this.Command == ConfigurationCommand.StoreDataCfm; }
        }
    }
}
