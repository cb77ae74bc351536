/*
 * Base for messages whose wire layout is two ordered lists of steps: each write step appends its
 * field to the buffer, and each read step consumes its field from the front and returns the rest.
 */
using System.Collections.Generic;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols
{
    public abstract class Convertable
    {
        protected List<WriteEntry> Writers { get; set; }
        protected List<ReadEntry> Readers { get; set; }

        public Convertable()
        {
            Writers = new List<WriteEntry>();
            Readers = new List<ReadEntry>();
        }

        public delegate List<byte> WriteEntry(List<byte> buffer);

        public List<byte> WriteToBuffer(List<byte> buffer)
        {
            // Entries run in the order they were added, so the order of Add calls in constructors
            // fixes the byte order; with no entries the buffer comes back unchanged.
            return Writers.Aggregate(buffer, 
                    (buf, writer) => writer(buf));
        }

        public delegate List<byte> ReadEntry(List<byte> buffer);

        public List<byte> ReadFromBuffer(List<byte> buffer)
        {
            return Readers.Aggregate(buffer, 
                (buf, reader) => reader(buf));
        }
    }
}
