/*
 * Exposes two WPF commands that act on a FlowDocument: one places its content on the clipboard as
 * plain text and RTF, and the other prints it. Printing works on a copy made by a XAML round trip,
 * so the page size, padding and column width set for the printer leave the on-screen document
 * untouched. Each command is paired with a predicate that rejects a null document.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Printing;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools
{
	public class ToolsService : IToolsService
	{
		/// <summary>
		/// Minimum margin on each side of a printed page, in WPF device-independent units (1/96
		/// inch), so 72 is three quarters of an inch. It wins whenever the printer's own
		/// unprintable border is smaller.
		/// </summary>
		private static readonly Thickness PagePadding = new Thickness(72d);

		#region Construction

		public ToolsService()
		{
			m_CopyDocumentToClipboardCommand = new Command<FlowDocument>(CopyToClipboard, document => document != null);
			m_PrintDocumentCommand = new Command<FlowDocument>(Print, document => document != null);
		}

		#endregion

		#region IToolsService Members

		public System.Windows.Input.ICommand CopyDocumentToClipboardCommand
		{
			get { return m_CopyDocumentToClipboardCommand; }
		}

		public System.Windows.Input.ICommand PrintDocumentCommand
		{
			get { return m_PrintDocumentCommand; }
		}

		#endregion

		#region Private Methods

		private void CopyToClipboard(FlowDocument document)
		{
			// One DataObject carries both formats, so a paste target can take RTF to keep
			// formatting or fall back to plain text.
			var dataObject = new DataObject();
			var source = new TextRange(document.ContentStart, document.ContentEnd);

			using (Stream memtemp = new MemoryStream())
			{
				source.Save(memtemp, DataFormats.Text);
				dataObject.SetData(DataFormats.Text, Encoding.UTF8.GetString((memtemp as MemoryStream).ToArray()));
			}

			using (Stream memtemp = new MemoryStream())
			{
				source.Save(memtemp, DataFormats.Rtf);
				dataObject.SetData(DataFormats.Rtf, Encoding.UTF8.GetString((memtemp as MemoryStream).ToArray()));
			}
			Clipboard.SetDataObject(dataObject);
		}

		private void Print(FlowDocument document)
		{
			var printDocument = CloneDocument(document);

			PrintDocumentImageableArea printableArea = null;
			// Shows the print dialog. When no writer or imageable area comes back, as when the
			// user cancels, nothing is printed.
			var xpsDocumentWriter = PrintQueue.CreateXpsDocumentWriter(ref printableArea);
			if (xpsDocumentWriter != null && printableArea != null)
			{
				var documentPaginator = ((IDocumentPaginatorSource) printDocument).DocumentPaginator;

				// Change the PageSize and PagePadding for the document to match the CanvasSize for this printer.
				documentPaginator.PageSize = new Size(printableArea.MediaSizeWidth, printableArea.MediaSizeHeight);
				// Each margin is the larger of the printer's unprintable border and PagePadding.
				// Example: media width 816, OriginWidth 48 and ExtentWidth 720 give left
				// max(48,72)=72 and right max(816-(48+720)=48,72)=72.
				printDocument.PagePadding =
					new Thickness(Math.Max(printableArea.OriginWidth, PagePadding.Left), Math.Max(printableArea.OriginHeight, PagePadding.Top),
					              Math.Max(printableArea.MediaSizeWidth - (printableArea.OriginWidth + printableArea.ExtentWidth),
					                       PagePadding.Right),
					              Math.Max(printableArea.MediaSizeHeight - (printableArea.OriginHeight + printableArea.ExtentHeight),
					                       PagePadding.Bottom));

				// This flowdocument has been cloned from the one shown on the screen. So don't try to restore the column
				// width, since it may not have been layed out yet.
				// Ref: https://social.msdn.microsoft.com/Forums/vstudio/en-US/bcd58a73-5475-4391-8a13-da90bec76e23/printing-a-flowdocument-in-two-columns
				printDocument.ColumnWidth = double.PositiveInfinity;

				xpsDocumentWriter.Write(documentPaginator);
			}
		}

		private static FlowDocument CloneDocument(FlowDocument document)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				var sourceRange = new TextRange(document.ContentStart, document.ContentEnd);
				sourceRange.Save(stream, DataFormats.Xaml);

				var clone = new FlowDocument();
				var destRange = new TextRange(clone.ContentStart, clone.ContentEnd);
				// Save leaves the stream positioned at its end, so without rewinding Load would
				// read nothing.
				stream.Position = 0;
				destRange.Load(stream, DataFormats.Xaml);
				return clone;
			}
		}

		#endregion

		private readonly Command<FlowDocument> m_CopyDocumentToClipboardCommand;
		private readonly Command<FlowDocument> m_PrintDocumentCommand;
	}
}
