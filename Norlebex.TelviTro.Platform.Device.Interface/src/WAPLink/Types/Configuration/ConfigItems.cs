/*
 * Holds an in-memory table of configuration item descriptors, loaded once from XML layout files
 * when the class is first used, and builds typed ConfigItem objects from it. The table is keyed by
 * device type, then by layout kind ("version" or "commonVersion"), then by layout version, then by
 * item index. Lookup by index sends indexes of 2048 and above to the commonVersion table and lower
 * ones to the version table, while lookup by name tries commonVersion first. CreateItem picks the
 * ConfigItem subclass from a descriptor's type and length, and the import and export methods move
 * lists of items to and from an XML stream through their XmlString values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
	public static class ConfigItems
	{
		/// <summary>
		/// Walks the table for dev.AccessoryInfo.DeviceType and returns a newly created item, or
		/// null when the device type, layout kind, layout version or index is missing, or when
		/// CreateItem cannot build the type; only a null dev throws. For example, index 2050 is
		/// looked up in the commonVersion table under dev.commonLayoutVersion, and index 10 in the
		/// version table under dev.LayoutVersion.
		/// </summary>
		public static ConfigItem GetItem(IWAPlinkBaseClass dev, ushort index)
		{
			if (dev == null)
			{
				throw new ArgumentNullException("dev");
			}

			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion;

			if (!layouts.TryGetValue(dev.AccessoryInfo.DeviceType, out layoutsPerLayoutVersion))
			{
				return null;
			}

            // Indexes from 2048 upward are looked up in the commonVersion layouts and lower ones
            // in the version layouts; both GetItem overloads taking an index use this same
            // boundary.
            if (index >= 2048)
			{
				IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion;

				if (!layoutsPerLayoutVersion.TryGetValue("commonVersion", out itemsPerLayoutVersion))
				{
					return null;
				}

				IDictionary<UInt16, ConfigItemDesc> items;

				if (!itemsPerLayoutVersion.TryGetValue(dev.commonLayoutVersion, out items))
				{
					return null;
				}

				ConfigItemDesc desc;

				if (!items.TryGetValue(index, out desc))
				{
					return null;
				}

				return CreateItem(desc);
			}
			else
			{
				IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion;

				if (!layoutsPerLayoutVersion.TryGetValue("version", out itemsPerLayoutVersion))
				{
					return null;
				}

				IDictionary<UInt16, ConfigItemDesc> items;

				if (!itemsPerLayoutVersion.TryGetValue(dev.LayoutVersion, out items))
				{
					return null;
				}

				ConfigItemDesc desc;

				if (!items.TryGetValue(index, out desc))
				{
					return null;
				}

				return CreateItem(desc);
			}
		}

		/// <summary>
		/// Performs the same lookup as the device overload, but takes the device type and both
		/// layout versions as arguments, so no device object is needed.
		/// </summary>
		public static ConfigItem GetItem(UInt16 devType, Int32 layoutVersion, Int32 commonLayoutVersion, UInt16 index)
		{
			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion;

			if (!layouts.TryGetValue(devType, out layoutsPerLayoutVersion))
			{
				return null;
			}

            if (index >= 2048)
			{
				IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion;

				if (!layoutsPerLayoutVersion.TryGetValue("commonVersion", out itemsPerLayoutVersion))
				{
					return null;
				}

				IDictionary<UInt16, ConfigItemDesc> items;

				if (!itemsPerLayoutVersion.TryGetValue(commonLayoutVersion, out items))
				{
					return null;
				}

				ConfigItemDesc desc;

				if (!items.TryGetValue(index, out desc))
				{
					return null;
				}

				return CreateItem(desc);
			}
			else
			{
				IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion;

				if (!layoutsPerLayoutVersion.TryGetValue("version", out itemsPerLayoutVersion))
				{
					return null;
				}

				IDictionary<UInt16, ConfigItemDesc> items;

				if (!itemsPerLayoutVersion.TryGetValue(layoutVersion, out items))
				{
					return null;
				}

				ConfigItemDesc desc;

				if (!items.TryGetValue(index, out desc))
				{
					return null;
				}

				return CreateItem(desc);
			}
		}

		/// <summary>
		/// Returns a new item for the first descriptor whose Name equals name, searching the
		/// commonVersion layout at dev.commonLayoutVersion before the version layout at
		/// dev.LayoutVersion. A name present in both therefore resolves to the commonVersion entry,
		/// and a name found in neither gives null.
		/// </summary>
		public static ConfigItem GetItem(this IWAPlinkBaseClass dev, string name)
		{
			ConfigItem item = GetItem(dev, name, "commonVersion", dev.commonLayoutVersion);
			if (item != null)
			{
				return item;
			}

			item = GetItem(dev, name, "version", dev.LayoutVersion);

			return item;
		}

		/// <summary>
		/// Collects the item indexes of the device's current layouts into a new list. An empty
		/// version selects both kinds, "version" or "commonVersion" selects only that kind, and any
		/// other string yields an empty list. Version-layout indexes come first, followed by the
		/// commonVersion ones.
		/// </summary>
		public static ICollection<UInt16> GetItemIndexes(IWAPlinkBaseClass dev, string version = "", bool withReadOnlyItems = true)
		{
			if (dev == null)
			{
				throw new ArgumentNullException("dev");
			}

			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion = null;
			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerOldLayoutVersion = null;
			IDictionary<UInt16, ConfigItemDesc> itemsOldVersion = null;

			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerNewLayoutVersion = null;
			IDictionary<UInt16, ConfigItemDesc> itemsNewVersion = null;

			List<UInt16> indexes = new List<UInt16>();

			if (version.Equals("version") || string.IsNullOrEmpty(version))
			{
				if (layouts.TryGetValue(dev.AccessoryInfo.DeviceType, out layoutsPerLayoutVersion) &&
					layoutsPerLayoutVersion.TryGetValue("version", out itemsPerOldLayoutVersion))
				{
					// A missing layout version leaves itemsOldVersion null, and the next check
					// then adds no indexes instead of failing.
					itemsPerOldLayoutVersion.TryGetValue(dev.LayoutVersion, out itemsOldVersion);
				}

				if (itemsOldVersion != null && itemsOldVersion.Count > 0)
				{
					if (withReadOnlyItems == true)
					{
						indexes.AddRange(itemsOldVersion.Keys);
					}
					else
					{
						// To drop read-only items, each index is built into a ConfigItem through
						// GetItem and its IsReadOnly flag is checked. Indexes whose type
						// CreateItem cannot build are also left out on this path, whereas the
						// withReadOnlyItems path keeps them.
						foreach (var itemIndex in itemsOldVersion.Keys)
						{
							ConfigItem item = GetItem(dev, itemIndex);
							if (item != null)
							{
								if (item.IsReadOnly == false)
								{
									indexes.Add(itemIndex);
								}
							}
						}
					}
				}
			}

			if (version.Equals("commonVersion") || string.IsNullOrEmpty(version))
			{
				if (layouts.TryGetValue(dev.AccessoryInfo.DeviceType, out layoutsPerLayoutVersion) &&
					layoutsPerLayoutVersion.TryGetValue("commonVersion", out itemsPerNewLayoutVersion))
				{
					itemsPerNewLayoutVersion.TryGetValue(dev.commonLayoutVersion, out itemsNewVersion);
				}

				if (itemsNewVersion != null && itemsNewVersion.Count > 0)
				{
					if (withReadOnlyItems == true)
					{
						indexes.AddRange(itemsNewVersion.Keys);
					}
					else
					{
						foreach (var itemIndex in itemsNewVersion.Keys)
						{
							ConfigItem item = GetItem(dev, itemIndex);
							if (item != null)
							{
								if (item.IsReadOnly == false)
								{
									indexes.Add(itemIndex);
								}
							}
						}
					}
				}
			}

			return indexes;
		}

		/// <summary>
		/// Makes the same selection as the device overload, with the device type and layout
		/// versions passed in; read-only filtering goes through the four-argument GetItem.
		/// </summary>
		public static ICollection<UInt16> GetItemIndexes(UInt16 devType, Int32 layoutVersion, Int32 commonLayoutVersion, string version = "", bool withReadOnlyItems = true)
		{
			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion = null;
			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerOldLayoutVersion = null;
			IDictionary<UInt16, ConfigItemDesc> itemsOldVersion = null;

			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerNewLayoutVersion = null;
			IDictionary<UInt16, ConfigItemDesc> itemsNewVersion = null;

			List<UInt16> indexes = new List<UInt16>();

			if (version.Equals("version") || String.IsNullOrEmpty(version))
			{
				if (layouts.TryGetValue(devType, out layoutsPerLayoutVersion) &&
					layoutsPerLayoutVersion.TryGetValue("version", out itemsPerOldLayoutVersion))
				{
					itemsPerOldLayoutVersion.TryGetValue(layoutVersion, out itemsOldVersion);
				}

				if (itemsOldVersion != null && itemsOldVersion.Count > 0)
				{
					if (withReadOnlyItems == true)
					{
						indexes.AddRange(itemsOldVersion.Keys);
					}
					else
					{
						foreach (var itemIndex in itemsOldVersion.Keys)
						{
							ConfigItem item = GetItem(devType, layoutVersion, commonLayoutVersion, itemIndex);
							if (item != null)
							{
								if (item.IsReadOnly == false)
								{
									indexes.Add(itemIndex);
								}
							}
						}
					}
				}
			}

			if (version.Equals("commonVersion") || String.IsNullOrEmpty(version))
			{
				if (layouts.TryGetValue(devType, out layoutsPerLayoutVersion) &&
					layoutsPerLayoutVersion.TryGetValue("commonVersion", out itemsPerNewLayoutVersion))
				{
					itemsPerNewLayoutVersion.TryGetValue(commonLayoutVersion, out itemsNewVersion);
				}

				if (itemsNewVersion != null && itemsNewVersion.Count > 0)
				{
					if (withReadOnlyItems == true)
					{
						indexes.AddRange(itemsNewVersion.Keys);
					}
					else
					{
						foreach (var itemIndex in itemsNewVersion.Keys)
						{
							ConfigItem item = GetItem(devType, layoutVersion, commonLayoutVersion, itemIndex);
							if (item != null)
							{
								if (item.IsReadOnly == false)
								{
									indexes.Add(itemIndex);
								}
							}
						}
					}
				}
			}

			return indexes;
		}
        #region Import/Export Methods

		/// <summary>
		/// Writes items as an XML document: a ConfigItems root carrying the device type name and
		/// dev.LayoutVersion (but not commonLayoutVersion), and one ConfigItem element per item
		/// holding its index attribute and its XmlString as text. The caller's stream stays open
		/// afterwards because CloseOutput is false, and disposing the writer flushes it.
		/// </summary>
		public static void ExportConfiguration(IWAPlinkBaseClass dev, Stream stream, ICollection<ConfigItem> items)
		{
			if (dev == null)
			{
				throw new ArgumentNullException("dev");
			}

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
			settings.CheckCharacters = true;
			settings.CloseOutput = false;
			settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
			settings.Encoding = System.Text.Encoding.UTF8;
			settings.Indent = true;
			settings.IndentChars = "\t";
			settings.NewLineChars = "\r\n";
			settings.NewLineHandling = System.Xml.NewLineHandling.None;
			settings.NewLineOnAttributes = false;
			settings.OmitXmlDeclaration = false;

			using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("ConfigItems");
				writer.WriteStartAttribute("device");
				writer.WriteValue(dev.Type.ToString());
				writer.WriteEndAttribute();
				writer.WriteStartAttribute("version");
				writer.WriteValue(dev.LayoutVersion);
				writer.WriteEndAttribute();

				foreach (ConfigItem item in items)
				{
					writer.WriteStartElement("ConfigItem");
					// index
					writer.WriteStartAttribute("index");
					// The index is written as an int so the attribute holds a plain decimal
					// number, which ImportConfiguration reads back with UInt16.Parse.
					writer.WriteValue((int) item.Index);
					writer.WriteEndAttribute();

					// Characters listed in ControlSet are removed one at a time, and the result is
					// assigned back to item.XmlString, so exporting also changes the value held by
					// the item that was passed in.
					if (item.XmlString.IndexOfAny(ControlSet) >= 0)    // if any char defined in ControlSet[] is found
					{
						System.Text.StringBuilder builder = new System.Text.StringBuilder(64);
                        for (int i = 0; i < item.XmlString.Length; i++)
                        {
                            if (item.XmlString.ElementAt(i).ToString().IndexOfAny(ControlSet) < 0) // not in ControlSet
                            {
                                builder.Append(item.XmlString.ElementAt(i));
                            }
                        }

                        item.XmlString = builder.ToString();
					}

					// An exception while writing the value is caught so the remaining items are
					// still exported; the element is closed either way.
					try
					{
						writer.WriteValue(item.XmlString);
					}
					catch (Exception)
					{
					}

					writer.WriteEndElement();
				}

				writer.WriteEndElement();

				writer.WriteEndDocument();
			}
		}

		#region Import Methods

		/// <summary>
		/// Reads a document in the export format, validated against the embedded SavedConfig.xsd
		/// resource, and returns the parsed items with their counts rather than applying them. A
		/// device attribute naming another device type throws ConfigException, while a differing
		/// version only sets versionDiffers. The stream is closed when the reader is disposed,
		/// because CloseInput is true.
		/// </summary>
		public static ConfigurationImportResult ImportConfiguration(IWAPlinkBaseClass dev, Stream stream)
		{
			if (dev == null)
			{
				throw new ArgumentNullException("dev");
			}

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			int unknownItems = 0;
			int brokenItems = 0;
			bool versionDiffers = false;
			int layoutVersion = 0;

			List<ConfigItem> items = new List<ConfigItem>();

			System.Xml.XmlReaderSettings schemaSettings = new System.Xml.XmlReaderSettings();
			schemaSettings.CloseInput = true;
			schemaSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
			schemaSettings.ValidationType = System.Xml.ValidationType.Schema;

			using (System.Xml.XmlReader schemaReader = System.Xml.XmlReader.Create(
				Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ConfigItems), "SavedConfig.xsd"), schemaSettings))
			{
				System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
				readerSettings.CloseInput = true;
				readerSettings.IgnoreComments = true;
				readerSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
				readerSettings.ValidationType = System.Xml.ValidationType.Schema;
				readerSettings.Schemas.Add(null, schemaReader);

				using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, readerSettings))
				{
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            if (reader.Name == "ConfigItems")
                            {
                                // Enum.Parse matches the name written by export through
                                // dev.Type.ToString(); an unknown name throws here, outside the
                                // per-item catch, and ends the import.
                                ElrotoDeviceType readDevType = (ElrotoDeviceType)Enum.Parse(typeof (ElrotoDeviceType), reader["device"]);
                                if (readDevType != dev.Type)
                                {
                                    throw new ConfigException(String.Format("Configuration for unexpected device: {0:G}.", readDevType));
                                }

                                // A non-numeric version makes Int32.Parse throw, which also ends
                                // the import because this branch has no catch.
                                layoutVersion = Int32.Parse(reader["version"]);
                                if (dev.LayoutVersion != layoutVersion)
                                {
                                    versionDiffers = true;
                                }
                            }
                            else if (reader.Name == "ConfigItem")
                            {
                                try
                                {
                                    // trim() and replace all newline chars with WAPlink specific '\r\n'
                                    // instead of '\n'
                                    UInt16 index = UInt16.Parse(reader["index"]);
                                    // Each element gets a fresh item from the device's current
                                    // layouts, so an index the layout lacks, or a type CreateItem
                                    // cannot build, counts as unknown and is skipped.
                                    ConfigItem item = ConfigItems.GetItem(dev, index);

                                    if (item == null)
                                    {
                                        unknownItems++;
                                        continue;
                                    }

                                    // The XmlString setter performs the type conversion, so bad
                                    // text (for example "300" for a signed-byte item) throws and
                                    // is counted in brokenItems, as is an unparsable index
                                    // attribute.
                                    item.XmlString = reader.ReadElementContentAsString().Trim().Replace("\n", "\r\n");

                                    items.Add(item);
                                }
                                catch (Exception)
                                {
                                    brokenItems++;
                                }
                            }
                        }
                    }
				}
			}

            return new ConfigurationImportResult(items, versionDiffers, unknownItems, brokenItems);
		}

		#endregion

        #endregion

        #region Loading device configuration items from database

        #region private methods

		/// <summary>
		/// Builds the complete table by loading the version layouts from LAYOUT/_OLD against
		/// DatabaseLayout.xsd and the commonVersion layouts from LAYOUT/_NEW against
		/// generated_schema.xsd, then merging both into one dictionary keyed by device type. Either
		/// folder may be absent, in which case its loader returns null and AddLayouts skips it.
		/// </summary>
		private static IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> LoadLayouts()
		{
			IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> layouts =
				new Dictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>>();

			#region Old Format - version

			IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> oldLayouts =
				LoadLayouts("version", "LAYOUT/_OLD", "DatabaseLayout.xsd");

			AddLayouts(layouts, oldLayouts);

			#endregion

			#region New Format - commonVersion

			IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> newLayouts =
				LoadLayouts("commonVersion", "LAYOUT/_NEW", "generated_schema.xsd");

			AddLayouts(layouts, newLayouts);

			#endregion

			return layouts;
		}

		/// <summary>
		/// Scans the descriptors of one layout linearly and returns a new item for the first Name
		/// match in dictionary enumeration order, or null when any level of the table is missing.
		/// </summary>
		private static ConfigItem GetItem(IWAPlinkBaseClass dev, string name, string layoutToUse, Int32 version)
		{
			if (dev == null)
			{
				throw new ArgumentNullException("dev");
			}

			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion;

			if (!layouts.TryGetValue(dev.AccessoryInfo.DeviceType, out layoutsPerLayoutVersion))
			{
				return null;
			}

			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion;

			if (!layoutsPerLayoutVersion.TryGetValue(layoutToUse, out itemsPerLayoutVersion))
			{
				return null;
			}

			IDictionary<UInt16, ConfigItemDesc> items;

			if (!itemsPerLayoutVersion.TryGetValue(version, out items))
			{
				return null;
			}

			foreach (ConfigItemDesc desc in items.Values)
			{
				if (desc.Name == name)
				{
					return CreateItem(desc);
				}
			}

			return null;
		}
        #endregion

		/// <summary>
		/// Public entry to CreateItem for callers that already hold a descriptor; like CreateItem,
		/// it can return null.
		/// </summary>
		public static ConfigItem CreateNewItem(ConfigItemDesc desc)
        {
            return CreateItem(desc);
        }

		/// <summary>
		/// Chooses the ConfigItem subclass from desc.Type, with desc.Length deciding between a
		/// single value (Length 1) and an array class. Only INT8U, INT16U, MACADDRESS, MACADDRESSV2
		/// and RXLOAD have array classes; the other length-checked types return null for any Length
		/// other than 1, as does every unlisted type. PEGCHAR and CHAR ignore Length here, because
		/// the string classes use it as their buffer size. For example, INT16U with Length 4 gives
		/// a ConfigItemUShortArray, while INT32U with Length 4 gives null.
		/// </summary>
		private static ConfigItem CreateItem(ConfigItemDesc desc)
		{
			switch (desc.Type)
			{
				// WARNING: developer has to decide here if the value is a numeric one, a bool value
				//          or something else !!!
				case ConfigItemType.BOOL:
					return desc.Length == 1
						? new ConfigItemBool(desc)
						: null;

				// numeric values
				case ConfigItemType.INT8U:
					return desc.Length == 1
						? new ConfigItemByte(desc)
						: (ConfigItem) new ConfigItemByteArray(desc);

				case ConfigItemType.INT16U:
					return desc.Length == 1
						? new ConfigItemUShort(desc)
						: (ConfigItem) new ConfigItemUShortArray(desc);

				case ConfigItemType.INT32U:
					return desc.Length == 1
						? new ConfigItemUInt32(desc)
						: null;

				case ConfigItemType.INT8S:
					return desc.Length == 1
						? new ConfigItemSByte(desc)
						: null;

				case ConfigItemType.INT16S:
					return desc.Length == 1
						? new ConfigItemSShort(desc)
						: null;

				case ConfigItemType.INT32S:
					return desc.Length == 1
						? new ConfigItemSInt32(desc)
						: null;

				// other values
				case ConfigItemType.PEGCHAR:
					return new ConfigItemUnicodeString(desc);

				case ConfigItemType.CHAR:
					return new ConfigItemString(desc);

				case ConfigItemType.CHL:
					return desc.Length == 1
						? new ConfigItemChannel(desc)
						: null;

				case ConfigItemType.DSPCONFIG:
					return desc.Length == 1
						? new ConfigItemDspConfig(desc)
						: null;

				case ConfigItemType.MACADDRESS:
					return desc.Length == 1
						? new ConfigItemMacAddress(desc)
						: (ConfigItem) new ConfigItemMacAddressArray(desc);

				case ConfigItemType.MACADDRESSV2:
					return desc.Length == 1
						? new ConfigItemMacAddressV2(desc)
						: (ConfigItem) new ConfigItemMacAddressArrayV2(desc);

				case ConfigItemType.RXLOAD:
					return desc.Length == 1
						? new ConfigItemRxLoad(desc)
						: (ConfigItem) new ConfigItemRxLoadArray(desc);

				default:
					return null;
			}
		}

		/// <summary>
		/// Extracts one layout folder from Database, then reads every *.xml file in it with schema
		/// validation against the given xsd, building one index-to-descriptor dictionary per file.
		/// Each file's ConfigItems element supplies the device type, and the attribute named by
		/// layoutToLoad supplies the version; the dictionary is filed under those two numbers.
		/// Returns null when the extracted folder does not exist.
		/// </summary>
		private static IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> LoadLayouts(string layoutToLoad, string pathToLayoutFolder, string xsdSchemaName)
		{
			IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> loadedLayouts =
				new Dictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>>();

			IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutsPerLayoutVersion = null;
			IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>> itemsPerLayoutVersion = null;

			Database.ExtractToTemporaryFolder(pathToLayoutFolder);

			// The folder path uses '/' as its separator, which is swapped for the platform
			// separator before it is combined with the extract folder.
			string layoutFolder = Path.Combine(Database.Database_ExtractFolder, pathToLayoutFolder.Replace('/', Path.DirectorySeparatorChar));
			DirectoryInfo layoutDirectory = new DirectoryInfo(layoutFolder);

			if (!layoutDirectory.Exists)
			{
				return null;
			}

			System.Xml.XmlReaderSettings schemaSettings = new System.Xml.XmlReaderSettings();
			schemaSettings.CloseInput = true;
			schemaSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
			schemaSettings.ValidationType = System.Xml.ValidationType.Schema;

			// The schema is read once, and its reader settings are reused for every file in the
			// folder.
			using (System.Xml.XmlReader schemaReader = System.Xml.XmlReader.Create(Path.Combine(layoutFolder, xsdSchemaName), schemaSettings))
			{
				System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
				readerSettings.CloseInput = true;
				readerSettings.IgnoreComments = true;
				readerSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
				readerSettings.ValidationType = System.Xml.ValidationType.Schema;
				readerSettings.Schemas.Add(null, schemaReader);

				foreach (FileInfo layoutFile in layoutDirectory.GetFiles("*.xml"))
				{
					UInt16 deviceType = 0;
					Int32 layoutVersion = 0;
					IDictionary<UInt16, ConfigItemDesc> items = new Dictionary<UInt16, ConfigItemDesc>();

					using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(layoutFile.FullName, readerSettings))
					{
						while (reader.Read())
						{
							if (reader.NodeType == System.Xml.XmlNodeType.Element)
							{
								if (reader.Name == "ConfigItems")
								{
									// If either attribute fails to parse, the exception is
									// swallowed and whichever value did not parse stays 0, so the
									// file's items are still filed, under 0 for that key.
									try
									{
										deviceType = UInt16.Parse(reader["device"]);
										layoutVersion = Int32.Parse(reader[layoutToLoad]);
									}
									catch (Exception)
									{
									}
								}
								else if (reader.Name == "ConfigItem")
								{
									try
									{
										string index = reader["index"];
										string name = reader["name"];
										string length = reader["length"];
										string type = reader["type"];
										string readOnly = reader["readonly"];
										string writeOnly = reader["writeonly"];
										string doNotProcess = reader["donotprocess"];
										string defaultValue = reader["default"];
										string scaUiName = reader["sca_ui_name"];
										string scaVersion = reader["sca_version"];
										string scaAccess = reader["sca_access"];
										string scaModel = reader["sca_model"];
										string scaUiPres = reader["sca_ui_pres"];
										string scaUiPresValues = reader["sca_ui_pres_values"];
										string scaUiDefaultValue = reader["sca_ui_default_value"];
										string scaValues = reader["sca_values"];
										string scaDtaTyp = reader["sca_dta_typ"];
										string scaUiOrder = reader["sca_ui_order"];
										string scaDtaInfo = reader["sca_dta_info"];
										string scaBtDeviceName = reader["sca_bt_devicename"];

										ConfigItemDesc desc = new ConfigItemDesc();
										desc.Index = UInt16.Parse(index);
										desc.Name = name;
										// A missing length attribute means a single value (1). The
										// readonly, writeonly and donotprocess flags count as set
										// only for exactly "1" or "true", so "True" or "yes" read
										// as false.
										desc.Length = length == null ? (byte) 1 : Byte.Parse(length);
										desc.Type = (ConfigItemType) Enum.Parse(typeof(ConfigItemType), type);
										desc.ReadOnly = readOnly != null && (readOnly == "1" || readOnly == "true");
										desc.WriteOnly = writeOnly != null && (writeOnly == "1" || writeOnly == "true");
										desc.DoNotProcess = doNotProcess != null && (doNotProcess == "1" || doNotProcess == "true");
										// ReadElementContentAsString is called only after every
										// attribute has been read, because it moves the reader
										// past the element, after which its attributes are no
										// longer available.
										desc.Description = reader.ReadElementContentAsString().Trim().Replace("\n", "\r\n");
										// HasDefaultValue depends only on whether the attribute is
										// present, so an empty default attribute still counts as a
										// default.
										desc.HasDefaultValue = defaultValue != null;
										desc.DefaultValue = defaultValue;
										desc.SCA_ui_name = scaUiName;
										desc.SCA_version = scaVersion;
										desc.SCA_ui_pres_values = scaUiPresValues;
										desc.SCA_ui_default_value = scaUiDefaultValue;
										desc.SCA_dta_info = scaDtaInfo;
										desc.SCA_values = scaValues;
										desc.SCA_dta_typ = scaDtaTyp;
										desc.SCA_ui_pres = scaUiPres;
										desc.SCA_ui_order = scaUiOrder;
										desc.SCA_access = scaAccess;
										desc.SCA_model = scaModel;
										desc.SCA_bt_devicename = scaBtDeviceName;

										// A repeated index makes Add throw, and the catch below
										// drops that item, so the first entry for an index is the
										// one kept. Any item with a missing or unparsable index or
										// type is dropped the same way.
										items.Add(desc.Index, desc);
									}
									catch (Exception)
									{
									}
								}
							}
						}
					}

					if (!loadedLayouts.TryGetValue(deviceType, out layoutsPerLayoutVersion))
					{
						layoutsPerLayoutVersion = new Dictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>();
						loadedLayouts.Add(deviceType, layoutsPerLayoutVersion);
					}

					if (!layoutsPerLayoutVersion.TryGetValue(layoutToLoad, out itemsPerLayoutVersion))
					{
						itemsPerLayoutVersion = new Dictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>();
						layoutsPerLayoutVersion.Add(layoutToLoad, itemsPerLayoutVersion);
					}

					// Within one folder, each device type and version pair may come from only one
					// file; a second file with the same pair makes this Add throw out of
					// LoadLayouts.
					itemsPerLayoutVersion.Add(layoutVersion, items);
				}
			}

			return loadedLayouts;
		}

		/// <summary>
		/// Merges layoutsToAdd into layouts: a new device type takes over its whole inner
		/// dictionary, and for a known device type each layout kind is added under its own key. Add
		/// throws on a repeated kind, which cannot happen between the two loads here because each
		/// loader fills only its own kind.
		/// </summary>
		private static void AddLayouts(IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> layouts,
			IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> layoutsToAdd)
		{
			if (layoutsToAdd == null)
			{
				return;
			}

			foreach (KeyValuePair<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> deviceLayouts in layoutsToAdd)
			{
				IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> existingLayouts = null;

				if (!layouts.TryGetValue(deviceLayouts.Key, out existingLayouts))
				{
					layouts.Add(deviceLayouts);
				}
				else
				{
					foreach (KeyValuePair<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>> layoutPerVersion in deviceLayouts.Value)
					{
						existingLayouts.Add(layoutPerVersion);
					}
				}
			}
		}
        #endregion

		/// <summary>
		/// Filled once by the static initializer on first use of ConfigItems, so every lookup reads
		/// the same shared table, and an exception while loading surfaces as
		/// TypeInitializationException. Static initializers run in textual order, so ControlSet is
		/// not yet set while LoadLayouts runs, and LoadLayouts must not use it.
		/// </summary>
		private static IDictionary<UInt16, IDictionary<string, IDictionary<Int32, IDictionary<UInt16, ConfigItemDesc>>>> layouts = LoadLayouts();

        /// <summary>
        /// Characters that ExportConfiguration strips from each value before writing it.
        /// </summary>
        private static readonly char[] ControlSet = "".ToCharArray();
	}
}
