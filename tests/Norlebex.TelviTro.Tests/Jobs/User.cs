/*
 * Plays every user interface controller the workflows call. Dialog questions append a label to
 * Seen and return the answer preset in a public field. Wizard screens hook the wizard's
 * PropertyChanged, so each stage change is recorded and answered by the test's script. Presses run
 * at Background priority on the dispatcher of the thread that created the screen, and repeat every
 * 100 ms until the stage changes again or the screen is disposed, so a script can return null to
 * wait for a condition. Tests set the fields before pressing a start command, then read Seen and
 * Wizard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.About;

namespace Norlebex.TelviTro.Tests.Jobs
{
    /// <summary>
    /// Stands for the user interface's controllers and their views: answers each question as set, records what
    /// it was asked, and in a wizard runs, on entering each stage, the command its answer picks
    /// (null: none). A press the stage was not yet waiting for is repeated until the stage moves on.
    /// </summary>
    internal sealed class User : IReadDataFromUsbDeviceWorkflowController, IReadDataFromDmDeviceWorkflowController,
        IUpgradeUsbDeviceWorkflowController, IUpgradeDmDeviceWorkflowController, ICompatibilityWorkflowController,
        IFmSuccesswareController, IOpenInventoryWorkflowController, ISaveInventoryWorkflowController,
        ISavePendingInventoryChangesWorkflowController, IDeleteSelectedDevicesWorkflowController,
        IDetectAndAddDeviceWorkflowController, IAboutViewController
    {
        /// <summary>
        /// Counts stage entries across every wizard this User shows; a press loop keeps running
        /// only while this count equals the number it captured.
        /// </summary>
        private int _stageEntries;

        public readonly List<string> Seen = new List<string>();
        /// <summary>
        /// The last wizard shown, kept so tests can cast it and inspect its final state.
        /// </summary>
        public object Wizard;
        /// <summary>
        /// The default scripts continue at every stage.
        /// </summary>
        public Func<IReadDataWizard, ICommand> ReadData = w => w.ContinueCommand;
        public Func<IUpgradeWizard, ICommand> Upgrade = w => w.ContinueCommand;
        public Func<ICompatibilityWizard, ICommand> Compatibility = w => w.ContinueCommand;
        public FmSuccesswareResult FmSuccessware = FmSuccesswareResult.Cancel;
        public FileInfo FileToOpen;
        public FileInfo FileToSave;
        public UserResponse SaveChanges = UserResponse.Cancel;
        public bool ReallyDelete = true;
        public bool AddDuplicate;

        public IDisposable CreateScreen(IReadDataWizard wizard) { return Show(wizard, ReadData); }
        public IDisposable CreateScreen(IUpgradeWizard wizard) { return Show(wizard, Upgrade); }
        public IDisposable CreateScreen(ICompatibilityWizard wizard) { return Show(wizard, Compatibility); }
        public FmSuccesswareResult RequestFmSuccesswareRunning() { return Asked("FmSuccessware", FmSuccessware); }
        public FileInfo AskForInventoryFile() { return Asked("Open", FileToOpen); }
        /// <summary>
        /// Questions that return nothing pass 0 only to reuse Asked; the value is discarded.
        /// </summary>
        public void ShowFileNotReadableError() { Asked("FileNotReadable", 0); }
        public void ShowFileFormatError() { Asked("FormatMismatch", 0); }
        /// <summary>
        /// The suggested file name is part of the recorded label, so tests can check it.
        /// </summary>
        public FileInfo AskForDestinationFile(string suggestedFileName) { return Asked("Save as '" + suggestedFileName + "'", FileToSave); }
        public UserResponse AskSaveUnsavedChanges() { return Asked("SavePendingChanges", SaveChanges); }
        public bool AskReallyDeleteSelectedDevices() { return Asked("AreYouSure", ReallyDelete); }
        public bool AskUserAddDuplicateDevice() { return Asked("AddAgain", AddDuplicate); }
        public void ShowAboutView() { Asked("About", 0); }

        /// <summary>
        /// Records the label first, then returns the preset answer unchanged.
        /// </summary>
        private T Asked<T>(string question, T answer)
        {
            Seen.Add(question);
            return answer;
        }

        private IDisposable Show<TWizard, TStage>(TWizard wizard, Func<TWizard, ICommand> answer) where TWizard : IEngineBasedWizard<TStage>
        {
            // Captured now, on the thread that creates the screen, so the re-queued presses from
            // timer continuations still run on that thread.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            Wizard = wizard;
            wizard.PropertyChanged += (sender, e) =>
            {
                // Other property changes are ignored; only a stage change is recorded and starts a
                // press loop.
                if (e.PropertyName != "CurrentStage") return;
                Seen.Add(wizard.CurrentStage.ToString());
                // Each stage entry gets its own number: the third stage change captures 3, and the
                // loop still running for the second stops because its captured 2 no longer
                // matches.
                int entry = ++_stageEntries;
                Action press = null;
                press = () =>
                {
                    if (entry != _stageEntries) return;
                    // The script is asked again on each repeat, so it sees the wizard's current
                    // state; a null answer skips the press, but the loop keeps polling.
                    answer(wizard)?.Execute(null);
                    // After 100 ms the loop re-queues itself on the captured dispatcher; it ends
                    // only when a newer stage entry or Dispose moves the counter.
                    Task.Delay(100).ContinueWith(t => dispatcher.BeginInvoke(DispatcherPriority.Background, press));
                };
                // The first press is queued rather than run inside the handler, so it starts after
                // the stage change notification has returned.
                dispatcher.BeginInvoke(DispatcherPriority.Background, press);
            };
            // Disposing the screen moves the counter, which stops the press loop of the current
            // stage.
            return new Screen(() => _stageEntries++);
        }

        /// <summary>
        /// These overloads name the stage type, which cannot be inferred from the arguments.
        /// </summary>
        private IDisposable Show(IReadDataWizard wizard, Func<IReadDataWizard, ICommand> answer) { return Show<IReadDataWizard, DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.EngineStage>(wizard, answer); }
        private IDisposable Show(IUpgradeWizard wizard, Func<IUpgradeWizard, ICommand> answer) { return Show<IUpgradeWizard, DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.EngineStage>(wizard, answer); }
        private IDisposable Show(ICompatibilityWizard wizard, Func<ICompatibilityWizard, ICommand> answer) { return Show<ICompatibilityWizard, DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.EngineStage>(wizard, answer); }

        /// <summary>
        /// Runs the close action once per Dispose call.
        /// </summary>
        private sealed class Screen : IDisposable
        {
            private readonly Action _close;

            public Screen(Action close) { _close = close; }

            public void Dispose() { _close(); }
        }
    }
}
