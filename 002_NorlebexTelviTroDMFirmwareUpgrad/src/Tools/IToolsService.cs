using System.Windows.Documents;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools
{
    /// <summary>
    /// Commands taking a FlowDocument to copy to the clipboard or print.
    /// </summary>
    public interface IToolsService
    {
        ICommand<FlowDocument> CopyDocumentToClipboardCommand { get; }
        ICommand<FlowDocument> PrintDocumentCommand { get; }
    }
}
