/*
 * Base for WACP messages. Its constructor registers the command byte steps before any subclass
 * adds its own, so the command is always the first byte written and read.
 */
using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    public abstract class WACPMessage : Convertable
    {
        private WACPCommand _command;

        protected WACPMessage(WACPCommand command)
        {
            _command = command;

            Writers.Add(
                (buffer) =>
                {
                    buffer.Add((byte) _command);
                    return buffer;
                });

            Readers.Add((buffer) =>
            {
                // Reading replaces the constructor's command with the received byte, so ToString
                // names what actually arrived.
                _command = (WACPCommand) buffer.First();
                return buffer.Skip(1).ToList();
            });
        }

        private WACPCommand Command
        {
            get { return _command; }
        }


        public override string ToString()
        {
            return Enum.GetName(typeof(WACPCommand), Command);
        }
    }
}
