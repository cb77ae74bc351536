/*
 * Drives management operations on one receiver through the WACP relay held by the base class:
 * factory reset, a fixed catalogue of monitoring items and their values, and capture and restore
 * of the receiver's paged database. GetDeviceAvailableItems publishes positions and format strings
 * that GetItemValue's switch consumes, and ReadAllInformations prints the same values as
 * tab-separated text; those two read the base snapshots DMReceiverInfos and DMReceiverExtInfos.
 * CaptureDatabase serializes the relay's PageInfos array to XML bytes, which RestoreDatabase
 * deserializes, optionally reshapes through PatchCapturedData, and sends back to the relay. Most
 * failures come back as false, null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices
{
    /// <summary>
    /// Management device manager for all database operation in DM device.
    /// </summary>
    public class DMDeviceDatabaseManager : DMDeviceBaseManager
    {
        /// <summary>
        /// Maximum number of item to display
        /// </summary>
        private const int MaxItemsToDisplay = 12;

        /// <summary>
        /// Initializes an <see cref="DMDeviceDatabaseManager"/> object instance.
        /// </summary>
        /// <param name="relay">The <see cref="WACPRelay"/> instance</param>
        /// <param name="receiverID">The receiver ID</param>
        public DMDeviceDatabaseManager(WACPRelay relay, uint receiverID) : base(relay, receiverID, null)
        {
        }

        /// <summary>
        /// Reset device to factory settings.
        /// </summary>
        /// <returns>Return True if factory reset succeeded, else False.</returns>
        public bool ResetToFactorySettings()
        {
            byte resetResult = (byte)ResetToFactoryErrorsEnum.INTERNAL_ERROR;
            try
            {
                // The relay's own success flag is returned as is; the reset error code written
                // into resetResult plays no part in the result.
                return RelayWACP.FactoryReset(out resetResult);
            }
            catch (Exception)
            {
                // Any exception from the relay, whatever its type, is reported as a failed reset
                // instead of reaching the caller.
                return false;
            }
        }

        /// <summary>
        /// Return items list of available Management device device devices.
        /// </summary>
        /// <remarks>
        /// With WACP it's not possible to get the list of the supported information of the device, so we generate it outside the class to match the Xml scheme
        /// </remarks>
        /// <returns>Available items list of Management device devices</returns>
        public IEnumerable<XElement> GetDeviceAvailableItems()
        {
            // Items are appended in ascending position order, and a List keeps that order. Each
            // position string must match a case in GetItemValue's switch, and each format string
            // is meant to be passed back to it: an empty format makes GetItemValue return the raw
            // value, while a non-empty one is applied with string.Format.
            IList<XElement> availableItems = new List<XElement>();

            // The indexes attribute is empty on every item built here; only caption, position and,
            // for two items, format carry data.
            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Name"), 
                                       new XAttribute("position", "1")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Display serial Number"), 
                                       new XAttribute("position", "2")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Factory serial Number"), 
                                       new XAttribute("position", "3")));

            // Position 4 is the only item whose value has two parts, so it needs a two-placeholder
            // format; with an empty format GetItemValue throws because it cannot return a single
            // part. For example, chip bytes 1 and 3 render as "1.3".
            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", "{0}.{1}"), 
                                       new XAttribute("caption", "Hardware version"), 
                                       new XAttribute("position", "4")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Firmware version"), 
                                       new XAttribute("position", "5")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "DSP version"), 
                                       new XAttribute("position", "6")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Network ID"), 
                                       new XAttribute("position", "7")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Instrument state"), 
                                       new XAttribute("position", "8")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "EasyGain"), 
                                       new XAttribute("position", "9")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Output Setting"), 
                                       new XAttribute("position", "10")));

            // Positions jump from 10 to 12 here: position 11, which GetItemValue answers with the
            // total usage time, is not offered in this list.
            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Average link quality"), 
                                       new XAttribute("position", "12")));

            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", ""), 
                                       new XAttribute("caption", "Number of errors"), 
                                       new XAttribute("position", "13")));

            // This is the last entry, so the list holds thirteen items, with positions 1 to 10 and
            // 12 to 14.
            availableItems.Add(new XElement("item", 
                                       new XAttribute("indexes", ""), 
                                       new XAttribute("format", "{0:X4}"), 
                                       new XAttribute("caption", "ID of last error"), 
                                       new XAttribute("position", "14")));

            // Return the avaialble items.
            return availableItems;
        }

        /// <summary>
        /// Get specific device properties from device driver with specifying position.
        /// </summary>
        /// <param name="position">The position of caption</param>
        /// <param name="format">The format to display</param>
        /// <returns>Returns the formated string.</returns>
        public string GetItemValue(uint position, string format)
        {
            // Get device monitoring infos
            MonitoringInfos infos = DMReceiverInfos;
            ExtMonitoringInfos extInfos = null;
            // Both monitoring snapshots are required. If either is missing, the method returns
            // null before looking at the position, so a caller cannot tell a missing snapshot from
            // an unknown position.
            if (infos == null)
            {
                return null;
            }

            extInfos = DMReceiverExtInfos;
            if (extInfos == null)
            {
                return null;
            }

            // Build string params (1)
            string[] stringParams = null;

            // Get item value.
            switch (position)
            {
                // Each case fills stringParams with the text parts for one position. The switch
                // ends either with stringParams set or with an early return, so the formatting
                // step below never sees a null array.
                case 1:
                    stringParams = new[] {extInfos.ProductName};
                    break;
                case 2:
                    stringParams = new[] {infos.DisplaySerialNumber};
                    break;
                case 3:
                    // Unlike its neighbours, this value comes from the base class's
                    // FactorySerialNumber property rather than from either snapshot.
                    stringParams = new[] {FactorySerialNumber};
                    break;
                case 4:
                    // BitConverter lays out ChipVersion in the machine's byte order. On a
                    // little-endian machine a 32-bit value 0x00030001 becomes bytes 01 00 03 00,
                    // so byte 0 gives 1 and byte 2 gives 3, and the item's "{0}.{1}" format turns
                    // them into "1.3".
                    byte[] chipVersionBytes = BitConverter.GetBytes(extInfos.ChipVersion);
                    // The length test falls back to zero only when ChipVersion converts to fewer
                    // than four bytes; bytes 1 and 3 are never read.
                    byte hwVersion = chipVersionBytes != null && chipVersionBytes.Length>3? chipVersionBytes[0] : (byte)0;
                    byte hwSubVersion = chipVersionBytes != null && chipVersionBytes.Length>3? chipVersionBytes[2] : (byte)0;
                    stringParams = new[] { hwVersion.ToString("G", CultureInfo.InvariantCulture), hwSubVersion.ToString("G", CultureInfo.InvariantCulture) };
                    break;
                case 5:
                    stringParams = new[] {infos.FirmwareVersion};
                    break;
                case 6:
                    // No DSP version is read from the device; the text is fixed.
                    stringParams = new[] { "n/a" };
                    break;
                case 7:
                    // The network ID is written as uppercase hexadecimal without a prefix, so 6699
                    // becomes "1A2B". ReadAllInformations adds "0x" in front of the same digits.
                    stringParams = new[] {infos.NetworkId.ToString("X", CultureInfo.InvariantCulture)};
                    break;
                case 8:
                    // This case returns directly, so any format passed for position 8 is ignored.
                    // A true ServiceMode reads as predefined settings, and false reads as user
                    // settings.
                    return extInfos != null && extInfos.ServiceMode ? "Predefined settings" : "User Settings";
                case 9:
                    // Raw values 248 to 255 are read as negative gains by subtracting 256, so 250
                    // becomes -6 and 255 becomes -1. Values 0 to 247 pass through unchanged.
                    stringParams = new[] { ((int)(extInfos.EasyGain >= 248 ? extInfos.EasyGain - 256 : extInfos.EasyGain)).ToString(CultureInfo.InvariantCulture) };
                    break;
                case 10:
                    // The output setting is not read from the device; the text is fixed.
                    stringParams = new[] { "Default" };
                    break;
                case 11:
                    // Position 11 is served here even though GetDeviceAvailableItems never lists
                    // it.
                    stringParams = new[] { extInfos.TotalUsageTime.ToString(CultureInfo.InvariantCulture) };
                    break;
                case 12:
                    // Link quality values of 252 and above are treated as markers for an
                    // unsupported reading. Lower values become a percentage, so 87 gives "87 %".
                    stringParams = new[] { infos.AverageLinkQuality >= 252 ? "Not supported" : string.Format(CultureInfo.InvariantCulture, "{0} %", infos.AverageLinkQuality) };
                    break;
                case 13:
                    stringParams = new[] { extInfos.ErrorCount.ToString(CultureInfo.InvariantCulture) };
                    break;
                case 14:
                    // Only the last entry of LastError is shown, and only when the error count is
                    // positive. With a count of zero the value falls back to "0" without touching
                    // LastError.
                    if (extInfos.ErrorCount > 0)
                    {
                        stringParams = new[] { extInfos.LastError.Last().ToString(CultureInfo.InvariantCulture) };
                    }
                    else
                    {
                        int errdId = 0 ;
                        stringParams = new[] { errdId.ToString(CultureInfo.InvariantCulture) }; // ErrorCount = 0
                    }
                    break;
                default:
                    // Positions outside 1 to 14, including 0, return null, just like a missing
                    // snapshot.
                    return null;
            }

            // Format string (if need)
            if (string.IsNullOrEmpty(format))
            {
                // Without a format, only single-part values can be returned; in this switch that
                // rules out position 4 alone.
                if (stringParams.Length > 1)
                {
                    // Unlike the null returns above, this exception leaves the method, so a caller
                    // asking for position 4 with an empty format must handle it.
                    throw new ArgumentNullException("The format need to be specified !");
                }

                // The single part is returned verbatim, for example the firmware version string
                // exactly as the snapshot holds it.
                return stringParams[0];
            }

            // The string array is passed as the params array itself, so placeholder {0} binds to
            // its first element and {1} to its second. A format that refers to an index beyond the
            // array makes string.Format throw a FormatException.
            return string.Format(CultureInfo.InvariantCulture, format, stringParams);
        }

        /// <summary>
        /// Capture database from device driver.
        /// </summary>
        /// <returns>An array of bytes that represents the captured database</returns>
        public byte[] CaptureDatabase()
        {
            // The using block disposes the stream on every exit, including the early null returns
            // and the catch handlers.
            using (MemoryStream captureStream = new MemoryStream())
            {
                try
                {
                    // Capture device database.
                    PageInfos[] capturedContent = RelayWACP.Capture();
                    // An absent or empty capture is reported as null rather than as an empty byte
                    // array.
                    if (capturedContent == null || capturedContent.Length == 0)
                    {
                        return null;
                    }

                    // Check captured content pages processing status.
                    foreach (var currentPage in capturedContent)
                    {
                        // A single missing page, missing data buffer or non-zero processing status
                        // discards the whole capture, so a partial database is never serialized.
                        if (currentPage == null || currentPage.PageData == null || currentPage.ProcessingStatus != 0)
                        {
                            return null;
                        }
                    }

                    // Store captured data into byte array
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(PageInfos[]));
                    // The XML produced here is exactly what RestoreDatabase deserializes with the
                    // same serializer type. Any change to PageInfos therefore decides whether
                    // bytes captured earlier can still be restored.
                    xmlSerializer.Serialize(captureStream, capturedContent);

                    // Return captured content.
                    return captureStream.ToArray();
                }
                catch (WACPOperationExceptions applicativeException)
                {
                    // The relay's failure reason is read, but the method still returns null, so
                    // callers see the same result for every WACP failure.
                    WACPOperationExceptions.Failure failureReason= applicativeException.Reason;
                    return null;
                }
                catch (Exception )
                {
                    // Any other exception, including serialization errors, also yields null.
                    return null;
                }
            }
        }
        /// <summary>
        /// Restores device database from backup copy.
        /// </summary>
        /// <param name="dataToRestore">Data to restore.</param>
        /// <param name="bPatchForDoubleRebootNeedsToBeApplied">If true, patch will be applied to manage double reboot. False will lead to database restore failure.</param>
        /// <param name="bPatchForRestorePaddingNeedsToBeApplied">If true, patch will be applied to restore padding data inside database. False will lead to database restore failure.</param>
        /// <param name="bPatchForSuppDataRemovingNeedsToBeApplied">If true, patch will be applied to remove unecessary last byte inside updated database. False will lead to database restore failure.</param>
        /// <param name="bApplyPatchDataHasBeenReverted">If true, patch will be applied to restore reverted updated database.</param>
        /// <param name="bApplyPatchDataNeedsToBeReverted">if true, patch will be applied to revert database that needd to be downgraded.</param>
        /// <param name="bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd">if true, patch will be applied to restore padding data at the end of database.</param>
        /// <returns>Returns true if succeeds.</returns>
        public bool RestoreDatabase(byte[] dataToRestore, bool bPatchForDoubleRebootNeedsToBeApplied, bool bPatchForRestorePaddingNeedsToBeApplied, bool bPatchForSuppDataRemovingNeedsToBeApplied,
                                    bool bApplyPatchDataHasBeenReverted, bool bApplyPatchDataNeedsToBeReverted, bool bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd)
        {
            // Because && binds tighter than ||, this rejects empty input and four flag pairs:
            // padding with byte removal, end padding with byte removal, padding with end padding,
            // and both revert directions. PatchCapturedData repeats these checks, but rejecting
            // here avoids deserializing at all.
            if (dataToRestore == null || dataToRestore.Length == 0 || bPatchForRestorePaddingNeedsToBeApplied && bPatchForSuppDataRemovingNeedsToBeApplied ||
                bApplyPatchDataHasBeenReverted && bApplyPatchDataNeedsToBeReverted || bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd && bPatchForSuppDataRemovingNeedsToBeApplied ||
                bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd && bPatchForRestorePaddingNeedsToBeApplied)
            {
                return false;
            }

            // Unserialize database data to deduct captured data
            using (MemoryStream datBaseINarrayByte = new MemoryStream(dataToRestore))
            {
                // Everything below, including the rethrows in the inner handlers, runs inside this
                // try. The outer catch at the end therefore converts any exception into false.
                try
                {
                    // Unserialize database data to deduct2 captured data
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(PageInfos[]));
                    // Malformed or foreign XML makes Deserialize throw, and the outer catch turns
                    // that into false.
                    PageInfos[] dbToRestore = (PageInfos[])xmlSerializer.Deserialize(datBaseINarrayByte);

                    // Perform treatment if patch(s) needs to be applied on restored database.
                    if (bPatchForRestorePaddingNeedsToBeApplied || bPatchForSuppDataRemovingNeedsToBeApplied || bApplyPatchDataHasBeenReverted || bApplyPatchDataNeedsToBeReverted ||
                        bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd)
                    {
                        // Patch to be applied involve padding content or removing an unncessary byte ? Then declare a backup of the data to restore (we can't modify the data passed in parameter)
                        if (bPatchForRestorePaddingNeedsToBeApplied || bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd)
                        {
                            // Both padding patches need one spare byte in the last page, so they
                            // work on a fresh copy with that byte added instead of resizing the
                            // deserialized pages. The copy's size comes from page 0's MaxPages; if
                            // the deserialized array holds fewer pages, indexing throws and the
                            // restore ends as false.
                            PageInfos[] dbToRestore2 = new PageInfos[dbToRestore[0].MaxPages];
                            for (int indexPage2 = 0; indexPage2 < dbToRestore[0].MaxPages; indexPage2++)
                            {
                                dbToRestore2[indexPage2] = new PageInfos();
                                dbToRestore2[indexPage2].MaxPages = dbToRestore[indexPage2].MaxPages;
                                dbToRestore2[indexPage2].PageIdentifier = dbToRestore[indexPage2].PageIdentifier;

                                // Restore last page?
                                if (indexPage2 < dbToRestore[0].MaxPages - 1)
                                {
                                    // Every page except the last keeps its length.
                                    dbToRestore2[indexPage2].PageLen = dbToRestore[indexPage2].PageLen;
                                }
                                else
                                {
                                    // The last page grows by one byte. The cast keeps the byte
                                    // type, so a length of 255 would wrap to 0.
                                    dbToRestore2[indexPage2].PageLen = (byte) (dbToRestore[indexPage2].PageLen + 1);
                                }

                                dbToRestore2[indexPage2].ProcessingStatus = dbToRestore[indexPage2].ProcessingStatus;

                                // Declare data buffer for the page (if restore last page, need +1 size)
                                dbToRestore2[indexPage2].PageData = new byte[dbToRestore2[indexPage2].PageLen];

                                // Copy data (if restore last page don't copy last byte => data will be treated with patch)
                                if (indexPage2 < dbToRestore[0].MaxPages - 1)
                                {
                                    // Pages before the last are copied byte for byte over their
                                    // unchanged length.
                                    for (int index2 = 0; index2 < dbToRestore2[indexPage2].PageLen; index2++)
                                    {
                                        dbToRestore2[indexPage2].PageData[index2] = dbToRestore[indexPage2].PageData[index2];
                                    }
                                }
                                else
                                {
                                    // Looping to PageLen - 1 of the grown page copies exactly the
                                    // original page's bytes and leaves the added slot for the
                                    // patch. For example, an original last page of 10 bytes
                                    // becomes 11, with index 10 still 0.
                                    for (int index2 = 0; index2 < dbToRestore2[indexPage2].PageLen - 1; index2++)
                                    {
                                        dbToRestore2[indexPage2].PageData[index2] = dbToRestore[indexPage2].PageData[index2];
                                    }
                                }
                            }

                            // Apply relevant patch.
                            if (PatchCapturedData(ref dbToRestore2, bPatchForRestorePaddingNeedsToBeApplied, bPatchForSuppDataRemovingNeedsToBeApplied,
                                bApplyPatchDataHasBeenReverted, bApplyPatchDataNeedsToBeReverted, bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd))
                            {
                                // If patch has reduced the number of pages, create a backup o data to restore and resolve the issue else the restore will staill fail.
                                if (dbToRestore2[0].MaxPages < dbToRestore[0].MaxPages)
                                {
                                    PageInfos[] dbToRestore3 = new PageInfos[dbToRestore2[0].MaxPages];
                                    for (int indexPage3 = 0; indexPage3 < dbToRestore2[0].MaxPages; indexPage3++)
                                    {
                                        dbToRestore3[indexPage3] = dbToRestore2[indexPage3];
                                    }

                                    bool bRestoreStatus3 = false;
                                    try
                                    {
                                        // Restore.
                                        bRestoreStatus3 = RelayWACP.Restore(dbToRestore3, bPatchForDoubleRebootNeedsToBeApplied);
                                    }
                                    catch (WACPOperationExceptions applicativeException)
                                    {
                                        // Each WACP reason is rethrown with a fixed message. Bad
                                        // parameter, internal error and operation failed keep
                                        // their reason; relay and service-mode failures become
                                        // operation failures; any other reason becomes internal
                                        // error. The outer catch then turns the rethrown exception
                                        // into false.
                                        switch (applicativeException.Reason)
                                        {
                                            case WACPOperationExceptions.Failure.BAD_PARAMETER:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.BAD_PARAMETER, "WACP operation: invalid capture format.");

                                            case WACPOperationExceptions.Failure.INTERNAL_ERROR:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");

                                            case WACPOperationExceptions.Failure.OPERATION_FAILED:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: receiver's reboot failed after restore.");

                                            case WACPOperationExceptions.Failure.RELAY_ERROR:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: relay link is broken during restore.");

                                            case WACPOperationExceptions.Failure.SERVICE_MODE_DISABLE_ERROR:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: service mode disabling failed after restore.");

                                            default:
                                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");
                                        }
                                    }

                                    // Return restore result.
                                    return bRestoreStatus3;
                                }

                                // Return restore result when data format don't need to be checked.
                                bool bRestoreStatus2 = false;
                                try
                                {
                                    // Restore.
                                    bRestoreStatus2 = RelayWACP.Restore(dbToRestore2, bPatchForDoubleRebootNeedsToBeApplied);
                                }
                                catch (WACPOperationExceptions applicativeException)
                                {
                                    // The reasons are mapped as in the trimmed-copy path above,
                                    // with the same outcome once the outer catch runs.
                                    switch (applicativeException.Reason)
                                    {
                                        case WACPOperationExceptions.Failure.BAD_PARAMETER:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.BAD_PARAMETER, "WACP operation: invalid capture format.");

                                        case WACPOperationExceptions.Failure.INTERNAL_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");

                                        case WACPOperationExceptions.Failure.OPERATION_FAILED:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: receiver's reboot failed after restore.");

                                        case WACPOperationExceptions.Failure.RELAY_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: relay link is broken during restore.");

                                        case WACPOperationExceptions.Failure.SERVICE_MODE_DISABLE_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: service mode disabling failed after restore.");

                                        default:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");
                                    }
                                }

                                // Return restore result.
                                return bRestoreStatus2;
                            }

                            // A padding patch that rejects its flags ends the restore without
                            // sending anything to the relay.
                            return false;
                        }

                        // Page 0's MaxPages is recorded first because the revert patch rewrites it
                        // in place, and the comparison below needs the original count.
                        int maxPagesBeforeProcessing = dbToRestore[0].MaxPages;

                        // Update data to be restored before parsing it.
                        if (PatchCapturedData(ref dbToRestore, bPatchForRestorePaddingNeedsToBeApplied,
                                              bPatchForSuppDataRemovingNeedsToBeApplied,
                                              bApplyPatchDataHasBeenReverted, bApplyPatchDataNeedsToBeReverted,
                                              bPatchForRestorePaddingNeedsToBeAppliedAtTheEnd))
                        {

                            // If patch has reduced the number of pages or a page length, create a backup o data to restore and resolve the issue else the restore will staill fail.
                            if (dbToRestore[0].MaxPages < maxPagesBeforeProcessing || bPatchForSuppDataRemovingNeedsToBeApplied)
                            {
                                PageInfos[] dbToRestore3 = new PageInfos[dbToRestore[0].MaxPages];
                                for (int indexPage3 = 0; indexPage3 < dbToRestore[0].MaxPages; indexPage3++)
                                {
                                    // A page whose length field no longer matches its buffer is
                                    // rebuilt with a buffer cut to PageLen. For example, a last
                                    // page of 16 bytes after byte removal has PageLen 15 and gets
                                    // a 15-byte array, dropping the old last byte.
                                    if (dbToRestore[indexPage3].PageLen != dbToRestore[indexPage3].PageData.Length)
                                    {
                                        dbToRestore3[indexPage3] = new PageInfos();
                                        dbToRestore3[indexPage3].PageData = new byte[dbToRestore[indexPage3].PageLen];
                                        dbToRestore3[indexPage3].PageLen = dbToRestore[indexPage3].PageLen;
                                        dbToRestore3[indexPage3].PageIdentifier = dbToRestore[indexPage3].PageIdentifier;
                                        dbToRestore3[indexPage3].MaxPages = dbToRestore[indexPage3].MaxPages;
                                        dbToRestore3[indexPage3].ProcessingStatus = dbToRestore[indexPage3].ProcessingStatus;
                                        for (int indexData = 0; indexData < dbToRestore[indexPage3].PageLen; indexData++)
                                        {
                                            dbToRestore3[indexPage3].PageData[indexData] = dbToRestore[indexPage3].PageData[indexData];
                                        }
                                    }
                                    else
                                    {
                                        // Pages whose length already matches are shared by
                                        // reference with the deserialized array rather than
                                        // copied.
                                        dbToRestore3[indexPage3] = dbToRestore[indexPage3];
                                    }
                                }
                                bool bRestoreStatus3 = false;
                                try
                                {
                                    // Restore.
                                    bRestoreStatus3 = RelayWACP.Restore(dbToRestore3, bPatchForDoubleRebootNeedsToBeApplied);
                                }
                                catch (WACPOperationExceptions applicativeException)
                                {
                                    // The failure reasons are mapped as in the padding paths, and
                                    // the outer catch still converts the rethrow into false.
                                    switch (applicativeException.Reason)
                                    {
                                        case WACPOperationExceptions.Failure.BAD_PARAMETER:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.BAD_PARAMETER, "WACP operation: invalid capture format.");

                                        case WACPOperationExceptions.Failure.INTERNAL_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");

                                        case WACPOperationExceptions.Failure.OPERATION_FAILED:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: receiver's reboot failed after restore.");

                                        case WACPOperationExceptions.Failure.RELAY_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: relay link is broken during restore.");

                                        case WACPOperationExceptions.Failure.SERVICE_MODE_DISABLE_ERROR:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: service mode disabling failed after restore.");

                                        default:
                                            throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");
                                    }
                                }

                                // Return restore result.
                                return bRestoreStatus3;
                            }

                            // Return restore result when data format don't need to be checked.
                            bool bRestoreStatus2 = false;
                            try
                            {
                                // Restore.
                                bRestoreStatus2 = RelayWACP.Restore(dbToRestore, bPatchForDoubleRebootNeedsToBeApplied);
                            }
                            catch (WACPOperationExceptions applicativeException)
                            {
                                // The reason mapping is the same here, and the result still ends
                                // as false through the outer catch.
                                switch (applicativeException.Reason)
                                {
                                    case WACPOperationExceptions.Failure.BAD_PARAMETER:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.BAD_PARAMETER, "WACP operation: invalid capture format.");

                                    case WACPOperationExceptions.Failure.INTERNAL_ERROR:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");

                                    case WACPOperationExceptions.Failure.OPERATION_FAILED:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: receiver's reboot failed after restore.");

                                    case WACPOperationExceptions.Failure.RELAY_ERROR:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: relay link is broken during restore.");

                                    case WACPOperationExceptions.Failure.SERVICE_MODE_DISABLE_ERROR:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: service mode disabling failed after restore.");

                                    default:
                                        throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");
                                }
                            }

                            // Return restore result.
                            return bRestoreStatus2;
                        }

                        // Return failure.
                        return false;
                    }

                    bool bRestoreStatus = false;
                    try
                    {
                        // Restore.
                        bRestoreStatus = RelayWACP.Restore(dbToRestore, bPatchForDoubleRebootNeedsToBeApplied);
                    }
                    catch (WACPOperationExceptions applicativeException)
                    {
                        // The failure reasons are mapped as in the patched paths.
                        switch (applicativeException.Reason)
                        {
                            case WACPOperationExceptions.Failure.BAD_PARAMETER:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.BAD_PARAMETER, "WACP operation: invalid capture format.");

                            case WACPOperationExceptions.Failure.INTERNAL_ERROR:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");

                            case WACPOperationExceptions.Failure.OPERATION_FAILED:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: receiver's reboot failed after restore.");

                            case WACPOperationExceptions.Failure.RELAY_ERROR:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: relay link is broken during restore.");

                            case WACPOperationExceptions.Failure.SERVICE_MODE_DISABLE_ERROR:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.OPERATION_FAILED, "WACP operation: service mode disabling failed after restore.");

                            default:
                                throw new WACPOperationExceptions(WACPOperationExceptions.Failure.INTERNAL_ERROR, "WACP operation: an internal error occured.");
                        }
                    }
                    // Return restore result.
                    return bRestoreStatus;
                }
                catch (Exception )
                {
                    // Deserialization errors, index errors from short page arrays and every
                    // rethrown WACP exception all end here, so the method reports failure only
                    // through its return value.
                    return false;
                }
            }
        }

        /// <summary>
        /// This method apply patch on captured content to extend processing possibilities.
        /// </summary>
        /// <param name="capturedPages">Captured content to be updated.</param>
        /// <param name="bPadData">Pads data at the end of last page if true.</param>
        /// <param name="bSuppressData">Removes unecessary byte and change block length if true.</param>
        /// <param name="bApplyPatchDataHasBeenReverted">Setup database with the correct order if true.</param>
        /// <param name="bApplyPatchDataNeedsToBeReverted">Setup database to be accepted by receiver if true (DO NOT USE THIS FLAG IF WE DISPOSE OF MONO INSTRUMENT BORNE SOFTWARE !!!!).</param>
        /// <param name="bPadDataAtTheEnd">Sets the last byte of the last page to 0xFF if true.</param>
        /// <returns>Returns true if captured content has been updated with success.</returns>
        private bool PatchCapturedData(ref PageInfos[] capturedPages, bool bPadData, bool bSuppressData,
                                       bool bApplyPatchDataHasBeenReverted, bool bApplyPatchDataNeedsToBeReverted, bool bPadDataAtTheEnd)
        {
            // indexPage is shared by the branches so that, after a loop over all but the last
            // page, it points at the last page for the final step.
            int indexPage = 0;

            // If some incompatible flags?
            if (bPadData & bPadDataAtTheEnd)
            {
                return false;
            }

            if ((bPadData | bPadDataAtTheEnd) & bSuppressData)
            {
                return false;
            }

            if (bApplyPatchDataHasBeenReverted & bApplyPatchDataNeedsToBeReverted)
            {
                return false;
            }

            // If no flag is specified? Do not process the data
            if (!bPadData && !bSuppressData && !bApplyPatchDataHasBeenReverted && !bApplyPatchDataNeedsToBeReverted && !bPadDataAtTheEnd)
            {
                // With nothing to do, the pages are left unchanged and the call counts as a
                // success.
                return true;
            }

            // If bPad data
            if (bPadData)
            {
                // currentByte carries a byte from one page into the next. It starts at 0, which
                // becomes the filler at the end of page 0.
                byte currentByte = 0x00;
                byte prevByte = 0x00;
                // Pages 0 to MaxPages - 2 are shifted. With a single page the loop does not run,
                // and only the final write below happens.
                for (indexPage = 0; indexPage < capturedPages[0].MaxPages - 1; indexPage++)
                {
                    int indexData = 0;

                    // First byte to replace
                    if (indexPage == 0 && bPadData)
                    {
                        currentByte = 0x00;
                    }

                    // Save the last value of the page
                    prevByte = capturedPages[indexPage].PageData[0];

                    // Remove the last byte and shift left to add a byte at position 0.
                    for (indexData = 0; indexData < capturedPages[indexPage].PageLen - 1; indexData++)
                    {
                        capturedPages[indexPage].PageData[indexData] = capturedPages[indexPage].PageData[indexData + 1];
                    }

                    // Change last byte by the previous byte changed
                    capturedPages[indexPage].PageData[indexData] = currentByte;

                    // Change current prevByte to prepare next page.
                    currentByte = prevByte;
                }

                // Change last byte by the previous byte changed
                capturedPages[indexPage].PageData[capturedPages[indexPage].PageLen - 1] = currentByte;

                return true;
            }

            // If bPadDataAtTheEnd
            if (bPadDataAtTheEnd)
            {
                // only on the last page last value
                capturedPages[capturedPages[0].MaxPages - 1].PageData[capturedPages[capturedPages[0].MaxPages - 1].PageLen - 1] = 0xFF;

                return true;
            }

            // If bSuppressByte
            if (bSuppressData)
            {
                // currentByte_2 carries the last byte of the following page into the first slot of
                // the current page.
                byte currentByte_2 = 0x00;
                for (indexPage = 0; indexPage < capturedPages[0].MaxPages - 1; indexPage++)
                {
                    int indexData_2 = 0;

                    // First byte to replace
                    currentByte_2 = capturedPages[indexPage + 1].PageData[capturedPages[indexPage + 1].PageLen - 1];

                    // Remove the last byte and shift left to add a byte at position 0.
                    for (indexData_2 = capturedPages[indexPage].PageLen - 1; indexData_2 >= 1; indexData_2--)
                    {
                        capturedPages[indexPage].PageData[indexData_2] = capturedPages[indexPage].PageData[indexData_2 - 1];
                    }

                    // Change last byte by the previous byte changed
                    capturedPages[indexPage].PageData[indexData_2] = currentByte_2;
                }

                // unecessary byte has been removed
                capturedPages[indexPage].PageLen--;

                return true;
            }

            // If bApplyPatchDataHasBeenReverted
            if (bApplyPatchDataHasBeenReverted)
            {
                // Declare a new buffer to store captured data
                var bufferToSwap = new byte[capturedPages[0].MaxPages * capturedPages[0].PageLen];
                // The buffer is sized as page 0's length times the page count. A later page longer
                // than page 0 overruns it and throws.
                bufferToSwap.Initialize();

                // Store captured data to the buffer to swap
                int indexBuffer = 0;
                for (indexPage = 0; indexPage < capturedPages[0].MaxPages; indexPage++)
                {
                    // Pages are appended in order, but each page's bytes are reversed, so [a b
                    // c][d e f] gives c b a f e d.
                    for (int indexData = capturedPages[indexPage].PageLen - 1; indexData >= 0; indexData--)
                    {
                        // Swap captured data
                        bufferToSwap[indexBuffer] = capturedPages[indexPage].PageData[indexData];
                        ++indexBuffer;
                    }
                }

                // Set the page layout of the first four pages
                int maxPages = capturedPages[0].MaxPages;
                // The first four pages are reshaped to lengths 18, 18, 18 and 17, 71 bytes in
                // total, and page 0's MaxPages becomes 4. With fewer than four captured pages,
                // these writes throw.
                capturedPages[0].MaxPages = 0x04;
                capturedPages[0].PageLen = 0x12;
                capturedPages[1].MaxPages = 0x04;
                capturedPages[1].PageLen = 0x12;
                capturedPages[2].MaxPages = 0x04;
                capturedPages[2].PageLen = 0x12;
                capturedPages[3].MaxPages = 0x04;
                capturedPages[3].PageLen = 0x11;

                // Update captured data content with the buffer to swap by shifting to left all bytes.
                indexBuffer = 80 - 8 - 1;
                // 80 - 8 - 1 evaluates to 71, the sum of the four new lengths, so the windows
                // below exactly cover buffer bytes 0 to 70. Any buffer bytes after those are not
                // written back.
                for (indexPage = 0; indexPage < capturedPages[0].MaxPages ; indexPage++)
                {
                    // The window start moves back before each copy: page 0 takes buffer bytes 53
                    // to 70, page 1 takes 35 to 52, page 2 takes 17 to 34 and page 3 takes 0 to
                    // 16. Page order is thus inverted along with the byte order inside pages. Each
                    // page buffer must hold its new length.
                    indexBuffer -= capturedPages[indexPage].PageLen;
                    for (int indexData = 0; indexData < capturedPages[indexPage].PageLen; indexData++)
                    {
                        capturedPages[indexPage].PageData[indexData] = bufferToSwap[indexBuffer + indexData];
                    }
                }

                // Reset all captured data to 0xFF
                for (indexPage = 0x04; indexPage < maxPages; indexPage++)
                {
                    for (int indexData = 0; indexData < capturedPages[indexPage].PageData.Length; indexData++)
                    {
                        // Pages from the fifth onward are filled with 0xFF and given length 0.
                        // RestoreDatabase leaves them out of the trimmed copy whenever more than
                        // four pages were captured, because page 0 now reports four.
                        capturedPages[indexPage].PageData[indexData] = 0xFF;
                    }
                    capturedPages[indexPage].PageLen = 0;
                }

                return true;
            }

            if (bApplyPatchDataNeedsToBeReverted)
            {
                // Declare a new buffer to store captured data
                var bufferToSwap = new byte[capturedPages[0].MaxPages * capturedPages[0].PageLen];
                // As in the revert branch, the buffer holds the page count times page 0's length.
                bufferToSwap.Initialize();

                int indexBuffer = 0;

                // paddingFirstPageSize is how much shorter the last page is than the first. For
                // example, 4-byte pages with a 2-byte last page give 2, and equal lengths give 0.
                int paddingFirstPageSize = (capturedPages[0].PageLen - capturedPages[capturedPages[0].MaxPages - 1].PageLen);

                // Store captured data to the buffer to swap
                for (indexPage = capturedPages[0].MaxPages - 1; indexPage >= 0 ; indexPage--)
                {
                    // move left last byte of the previous page to the page
                    if (paddingFirstPageSize > 0 && indexPage - 1 >= 0)
                    {
                        // When padding is needed, each page except the first is preceded by the
                        // first paddingFirstPageSize bytes of the page before it, reversed.
                        for (int index = 0; index < paddingFirstPageSize; index++)
                        {
                            // Swap captured data
                            bufferToSwap[indexBuffer] = capturedPages[indexPage - 1].PageData[paddingFirstPageSize - 1 - index];
                            ++indexBuffer;
                        }
                    }
                    // fill with 0xFF the first page
                    else if (paddingFirstPageSize > 0 && indexPage - 1 == -1)
                    {
                        // Page 0 has no page before it, so 0xFF fills that slot instead.
                        for (int index = 0; index < paddingFirstPageSize; index++)
                        {
                            //Swap captured data
                            bufferToSwap[indexBuffer] = 0xFF;
                            ++indexBuffer;
                        }
                    }

                    if (indexPage < capturedPages[0].MaxPages - 1)
                    {
                        // Pages other than the last skip their first paddingFirstPageSize bytes,
                        // since those were already emitted ahead of the following page. The last
                        // page contributes all of its bytes.
                        for (int indexData = capturedPages[indexPage].PageLen - 1; indexData >= paddingFirstPageSize; indexData--)
                        {
                            // Swap captured data
                            bufferToSwap[indexBuffer] = capturedPages[indexPage].PageData[indexData];
                            ++indexBuffer;
                        }
                    }
                    else
                    {
                        for (int indexData = capturedPages[indexPage].PageLen - 1; indexData >= 0; indexData--)
                        {
                            // Swap captured data
                            bufferToSwap[indexBuffer] = capturedPages[indexPage].PageData[indexData];
                            ++indexBuffer;
                        }
                    }
                }

                // Update captured data content with the buffer to swap by shifting to left all bytes.
                indexBuffer = 0;
                // The buffer is written back from the start, each page taking its current PageLen.
                // Trace with [a b c d][e f g h][i j]: the buffer is f e j i b a h g FF FF d c, so
                // page 0 gets f e j i, page 1 gets b a h g and the last page gets FF FF. The final
                // two buffer bytes are not written.
                for (indexPage = 0; indexPage < capturedPages[0].MaxPages; indexPage++)
                {
                    for (int indexData = 0; indexData < capturedPages[indexPage].PageLen; indexData++)
                    {
                        capturedPages[indexPage].PageData[indexData] = bufferToSwap[indexBuffer];
                        ++indexBuffer;
                    }
                }

                // The last page is widened to the first page's length and the new tail is filled
                // with 0xFF. The fill starts after the last original byte, which is kept. A last
                // page longer than the first cannot be reshaped and is refused.
                if (capturedPages[capturedPages[0].MaxPages - 1].PageLen < capturedPages[0].PageLen)
                {
                    // Array.Resize keeps the existing bytes and replaces the page's buffer with
                    // the larger array.
                    Array.Resize(ref capturedPages[capturedPages[0].MaxPages - 1].PageData, capturedPages[0].PageLen);
                    for (int index = capturedPages[capturedPages[0].MaxPages - 1].PageLen; index < capturedPages[0].PageLen; index++)
                    {
                        capturedPages[capturedPages[0].MaxPages - 1].PageData[index] = 0xFF;
                    }
                    capturedPages[capturedPages[0].MaxPages - 1].PageLen = capturedPages[0].PageLen;

                }
                else if (capturedPages[capturedPages[0].MaxPages - 1].PageLen > capturedPages[0].PageLen)
                {
                    return false;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Reads all information contained in items provided by GetDeviceAvailableItems and returns it in a formatted string. Only Tasks know the format of the items, so Tasks format the information in a string.
        /// </summary>
        /// <returns>The string with all information of receiver.</returns>
        public string ReadAllInformations()
        {
                MonitoringInfos infos = DMReceiverInfos;
                ExtMonitoringInfos extInfos = null;
                // Missing snapshots give an empty string here rather than the null that
                // GetItemValue returns.
                if (infos == null)
                {
                    return string.Empty;
                }

                extInfos = DMReceiverExtInfos;
                if (extInfos == null)
                {
                    return string.Empty;
                }

                // The hardware version bytes are derived as for position 4 in GetItemValue, bytes
                // 0 and 2 of ChipVersion.
                byte[] chipVersionBytes = BitConverter.GetBytes(extInfos.ChipVersion);
                byte hwVersion = chipVersionBytes != null && chipVersionBytes.Length > 3 ? chipVersionBytes[0] : (byte)0;
                byte hwSubVersion = chipVersionBytes != null && chipVersionBytes.Length > 3 ? chipVersionBytes[2] : (byte)0;

                // Serialize all data to a string
                StringBuilder serializedData = new StringBuilder();
                // Each line is a label, a tab and a value, in nearly the item list's order. The
                // instrument state is left out, while the total usage time is included.
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Name \t {0}", extInfos.ProductName));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Disp. Serial Number \t {0}", infos.DisplaySerialNumber));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Fac. Serial Number \t {0}", FactorySerialNumber));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "HW version \t {0}.{1}", hwVersion.ToString("G", CultureInfo.InvariantCulture), hwSubVersion.ToString("G", CultureInfo.InvariantCulture)));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "FW version \t {0}", infos.FirmwareVersion));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "DSP version \t n/a"));
                // Unlike GetItemValue, the network ID here carries a 0x prefix, for example
                // "0x1A2B".
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Network ID \t 0x{0}", infos.NetworkId.ToString("X", CultureInfo.InvariantCulture)));
                // The same negative-gain mapping as in GetItemValue is used, with a "db" unit, so
                // 250 prints as "-6 db".
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "EasyGain \t {0} db", (int)(extInfos.EasyGain >= 248 ? extInfos.EasyGain - 256 : extInfos.EasyGain)));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Output Setting \t n/a", "Default"));
                // The usage time is printed with an "h" unit.
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Total usage time \t {0} h", extInfos.TotalUsageTime));
                // Values of 252 and above print as not supported, as in GetItemValue.
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "Average link quality \t {0}", infos.AverageLinkQuality >= 252 ? "Not supported" : string.Format(CultureInfo.InvariantCulture, "{0} %", infos.AverageLinkQuality)));
                serializedData.AppendLine(string.Format(CultureInfo.InvariantCulture, "# of errors \t {0}", extInfos.ErrorCount));
                if (extInfos.ErrorCount > 0)
                {
                    // The error ID line uses Append rather than AppendLine, so the text ends
                    // without a trailing newline. The ID is printed with the default formatting of
                    // LastError's last element.
                    serializedData.Append(string.Format(CultureInfo.InvariantCulture, "error ID \t {0}", extInfos.LastError.Last()));
                }
                else
                {
                    int errdId = 0 ;
                    serializedData.Append(string.Format(CultureInfo.InvariantCulture, "error ID \t {0}", errdId));
                }

            return serializedData.ToString();
        }

        #region Enums

        /// <summary>
        /// Reset result codes are numbered 0 to 4 in declaration order. INTERNAL_ERROR, value 4, is
        /// the value ResetToFactorySettings stores in the reset's out variable before the call.
        /// </summary>
        public enum ResetToFactoryErrorsEnum
        {
            NO_ERROR = 0, NO_SETTINGS_ERROR, ERASE_ERROR, REWRITE_ERROR, INTERNAL_ERROR
        }

        #endregion
    }
}
