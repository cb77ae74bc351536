/*
 * Builds, once, a lookup from one-byte debug event ids to descriptions read from two resources
 * embedded beside this type: an XML definition file and the XSD that validates it.
 * LoadDebugEntries reads the XML in a single forward pass. It first collects named EntryType
 * formatters built from Field and Format elements, then creates a DebugEntryDesc for each
 * DebugEntry element and attaches the formatter named by its type attribute. GetEntry only reads
 * the finished dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData
{
  /// <summary>
  /// <para>This class holds a list of all supported debug entry types.</para>
  /// </summary>
  public static class DebugEntries
  {
    /// <summary>
    /// Filled by the static initializer before any member is used; a failed load leaves it empty,
    /// not null.
    /// </summary>
    private static IDictionary<byte, DebugEntryDesc> entries = LoadDebugEntries();

    /// <summary>
    /// <para>Returns the item with the index into the enty list is required</para>
    /// </summary>
    /// <param name="evt">The id of the requested item.</param>
    /// <returns>The item with the id matching.</returns>
    public static DebugEntryDesc GetEntry(byte evt)
    {
      DebugEntryDesc desc;

      // An id with no loaded definition yields null instead of an exception, and so does every id
      // if the resources could not be read.
      if (!entries.TryGetValue(evt, out desc))
      {
        return null;
      }

      return desc;
    }

    private static IDictionary<byte, DebugEntryDesc> LoadDebugEntries()
    {
      IDictionary<byte, DebugEntryDesc> result = new Dictionary<byte, DebugEntryDesc>();
      // A formatter is stored only when its EntryType end tag is read, so a DebugEntry can use a
      // type only if that type is defined earlier in the XML.
      IDictionary<string, DebugEntryFormatter> formatters = new Dictionary<string, DebugEntryFormatter>();

      // load the debug entry descriptions defined in the XML resource file
      // if it cannot be loaded, the list is empty

      try
      {
        XmlReaderSettings schemaReaderSettings = new XmlReaderSettings();
        schemaReaderSettings.CloseInput = true;
        schemaReaderSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
        // With schema validation on and no ValidationEventHandler attached, the reader raises
        // validation errors as exceptions.
        schemaReaderSettings.ValidationType = ValidationType.Schema;

        using (XmlReader schemaReader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DebugEntries), "DebugEntryDefinition.xsd"), schemaReaderSettings))
        {
          XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
          xmlReaderSettings.CloseInput = true;
          xmlReaderSettings.IgnoreComments = true;
          xmlReaderSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
          xmlReaderSettings.ValidationType = ValidationType.Schema;
          xmlReaderSettings.Schemas.Add(null, schemaReader);

          using (XmlReader reader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DebugEntries), "DebugEntryDefinition.xml"), xmlReaderSettings))
          {
            // Field and Format elements add to currentFormatter, which is null outside an
            // EntryType.
            string currentTypeName = null;
            DebugEntryFormatter currentFormatter = null;

            while (reader.Read())
            {
              switch (reader.NodeType)
              {
                case XmlNodeType.Element:

                  // A failure inside one element drops only that element, and parsing continues.
                  // Examples are a missing or non-numeric attribute, an unknown field type, a
                  // Field outside an EntryType, or a DebugEntry index that was already added.
                  try
                  {
                    if (reader.Name == "EntryType")
                    {
                      currentFormatter = new DebugEntryFormatter();
                      currentTypeName = reader["name"];
                    }
                    else if (reader.Name == "Field")
                    {
                      DebugEntryFormatter.Field field = new DebugEntryFormatter.Field();

                      string attr = reader["offset"];
                      // Without an offset attribute, a field starts right after the previous one.
                      // A previous INT16U field at offset 2 with length 3 spans 6 bytes, so this
                      // field gets offset 8; the first field defaults to 0.
                      field.Offset = (attr == null) ? ((currentFormatter.Fields.Count == 0) ? (byte)0 : (byte)(currentFormatter.Fields[currentFormatter.Fields.Count - 1].Offset + currentFormatter.Fields[currentFormatter.Fields.Count - 1].Length)) : byte.Parse(attr);
                      field.Type = (DebugEntryFormatter.FieldType)Enum.Parse(typeof(DebugEntryFormatter.FieldType), reader["type"]);

                      attr = reader["length"];
                      // The length attribute is an item count, not a byte count; Field.Length
                      // turns it into bytes according to the type.
                      field.Count = (attr == null) ? (byte)1 : byte.Parse(attr);

                      currentFormatter.Fields.Add(field);
                    }
                    else if (reader.Name == "Format")
                    {
                      // This call consumes the element's text and its end tag; newlines become
                      // CRLF.
                      currentFormatter.CustomFormat = reader.ReadElementContentAsString().Trim().Replace("\n", "\r\n");
                    }
                    else if (reader.Name == "DebugEntry")
                    {
                      DebugEntryDesc entry = new DebugEntryDesc();

                      byte index = byte.Parse(reader["index"]);
                      entry.Name = reader["name"];

                      string attr = reader["type"];

                      // A missing or unknown type leaves Formatter null, which DebugEntry reports
                      // as having no custom data.
                      if ((attr != null) && formatters.ContainsKey(attr))
                      {
                        entry.Formatter = formatters[attr];
                      }

                      entry.Description = reader.ReadElementContentAsString().Trim().Replace("\n", "\r\n");

                      result.Add(index, entry);
                    }
                  }
                  catch (Exception)
                    {}

                  break;

                case XmlNodeType.EndElement:

                  if (reader.Name == "EntryType")
                  {
                    // This Add is outside the per-element catch. A duplicate or missing EntryType
                    // name therefore reaches the outer handler, which empties the whole table.
                    formatters.Add(currentTypeName, currentFormatter);

                    currentTypeName = null;
                    currentFormatter = null;
                  }

                  break;
              }
            }
          }
        }
      }
      catch (Exception)
      {
        // if something is wrong with the resource file, the entry list is empty
        result.Clear();
      }

      return result;
    }
  }
}
