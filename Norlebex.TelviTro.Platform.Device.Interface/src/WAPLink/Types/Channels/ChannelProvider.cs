using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Xml.Schema;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels
{
    /// <summary>
    /// A provider of channel list. 
    /// </summary>
    /// <remarks>
    /// Channels are read and validated from the configured XML source when the class containing 
    /// the provider is first accessed. Never changed / repopulated until the application is restarted.
    /// Any errors reading and validating the source will result in the channel 
    /// list being empty. No exceptions thrown.
    /// </remarks>
    public static class ChannelProvider
    {
        /// <summary>
        /// Loaded once by the static initializer and never reloaded afterwards.
        /// </summary>
        private static List<Channel> channels = ChannelProvider.LoadChannels();

        public static IList<Channel> Channels
        {
            // Read-only wrapper, so callers cannot change the shared list.
            get { return channels.AsReadOnly(); }
        }

	    private static List<Channel> LoadChannels()
        {
            List<Channel> list = new List<Channel>();            

            // Default channel if no others exists
            Channel defChannel = new Channel();
            defChannel.Band = ChannelBand.H;
            defChannel.Number = 0;
            defChannel.TransmitterFrequency = 0;
            defChannel.ReceiverFrequency = 0;

            list.Add(defChannel);

            try
            {
                // First load schema file
                XmlReaderSettings schemaReaderSettings = new XmlReaderSettings();
                schemaReaderSettings.CloseInput = true;
                // Validation runs against the embedded schema. Schema warnings are not reported
                // because no flags are set.
                schemaReaderSettings.ValidationFlags = XmlSchemaValidationFlags.None;
                schemaReaderSettings.ValidationType = ValidationType.Schema;

                // Have the resource as stream and create schema-aware reader
                using (XmlReader schemaReader = XmlReader.Create(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ChannelProvider), "ElrotoChannels.xsd"), 
                    schemaReaderSettings))
                {
                    // Now load channel file, with validation against schema
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.CloseInput = true;
                    readerSettings.IgnoreComments = true;
                    readerSettings.ValidationFlags = XmlSchemaValidationFlags.None;
                    readerSettings.ValidationType = ValidationType.Schema;
                    // The schema must be added before the channel reader is created, or the
                    // document would not be validated.
                    readerSettings.Schemas.Add(null, schemaReader);

                    using (XmlReader reader = XmlReader.Create(
                        Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ChannelProvider), "ElrotoChannels.xml"), 
                        readerSettings))
                    {
                        // Read all channel defintions in document
                        while (reader.Read())
                        {
                            // Only "channel" elements count; all other nodes are skipped.
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "channel")
                            {
                                // A bad channel entry (missing attribute, bad number or unknown
                                // band) is skipped without stopping the rest.
                                try
                                {
                                    Channel ch = new Channel();
                                    ch.TransmitterFrequency = UInt32.Parse(reader["frequencyTx"]);
                                    ch.ReceiverFrequency = UInt32.Parse(reader["frequencyRx"]);
                                    ch.Number = Byte.Parse(reader["number"]);
                                    ch.Band = (ChannelBand)Enum.Parse(typeof(ChannelBand), reader["band"]);
                                    // Added only after all four fields parsed, so a channel is
                                    // never half filled.
                                    list.Add(ch);
                                }
                                catch (Exception)
                                {
                                    // ignore, if element or attribute missing or not a value
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore all errors
                list.Clear();
            }

            return list;
        }


    }
}
