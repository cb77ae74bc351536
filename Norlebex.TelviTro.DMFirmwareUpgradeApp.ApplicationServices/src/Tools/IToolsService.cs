/*
 * Exposes commands that copy the current document to the clipboard and print it.
 */
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools
{
    public interface IToolsService
    {
        ICommand CopyDocumentToClipboardCommand { get; }
        ICommand PrintDocumentCommand { get; }
    }
}
