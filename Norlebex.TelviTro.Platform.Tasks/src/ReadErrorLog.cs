/*
 * Reads the device's error log on a worker thread. When the log holds entries, one
 * semicolon-separated line per entry is appended to errors.csv, and the count is reported through
 * a message box with a GUI or through the console without one. A device lacking IErrorLoggerClass,
 * or a null log, ends in Error; an empty log completes without touching the file. The errorLogs
 * field outlives Run, so StatusString can show the count after completion and tell a read failure
 * from a save failure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using System.Text;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// Reads the device error log and appends one CSV line per error to errors.csv next to the
    /// executing assembly.
    /// </summary>
    public class ReadErrorLog : Task
    {
        public ReadErrorLog(ITaskEnvironment env)
            : base("Read error log", env)
        {
        }
        public ReadErrorLog(ITaskEnvironmentWithGUI env)
            : base("Read error log", env)
        {
        }

        /// <summary>
        /// Fixed to EmbeddedFirmware regardless of environment.
        /// </summary>
        public override TaskMode Mode
        {
            get
            {
                return TaskMode.EmbeddedFirmware;
            }
        }

        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Completed:
                        // Status text counts errors with singular or plural wording, for example
                        // "1 error found" or "3 errors found".
                        if ((errorLogs != null) && (errorLogs.Count != 0))
                            return string.Format(CultureInfo.InvariantCulture, "{0} {1} found", errorLogs.Count, errorLogs.Count == 1 ? "error" : "errors");
                        // Run sets Completed only with a non-null list, so in practice this text
                        // follows an empty log.
                        return "No errors found";
                    case TaskStatus.Running:
                        return "Reading error log...";
                    case TaskStatus.Error:
                        // A non-null list in Error state means reading succeeded but saving
                        // failed.
                        if (errorLogs != null)
                            return "Error while saving error log";
                        return "Error while reading error log";
                    default:
                        return base.StatusString;
                }
            }
        }

#pragma warning disable SA1202 // Elements must be ordered by access
        /// <summary>
        /// Computed once, when the class is first used, from the folder of the executing assembly:
        /// an assembly in folder D gives D, a separator and errors.csv.
        /// </summary>
        private static readonly string filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "errors.csv";
#pragma warning restore SA1202 // Elements must be ordered by access

        protected override void OnStart()
        {
            Thread t = new Thread(ErrorOnException(Run));
            t.Start();
        }

        /// <summary>
        /// Written by the worker thread in Run and read by StatusString; null means no log was
        /// obtained in the current run.
        /// </summary>
        private IList<ErrorLog> errorLogs;

        private void Run()
        {
            // Cleared first so the status text cannot show a count from an earlier run.
            errorLogs = null;

            if (EnvWithGUI != null)
            {
                IErrorLoggerClass deviceIC = EnvWithGUI.Device as IErrorLoggerClass;
                if (deviceIC == null)
                {
                    // errorLogs is still null here, so the status text reports a read error.
                    Status = TaskStatus.Error;
                    return;
                }

                errorLogs = deviceIC.ReadErrorLog();
                if (errorLogs == null)
                {
                    // A null result from ReadErrorLog counts as a failed read, unlike an empty
                    // list.
                    Status = TaskStatus.Error;
                    return;
                }

                // An empty log completes without creating or touching the file.
                if (errorLogs.Count == 0)
                {
                    Status = TaskStatus.Completed;
                    return;
                }

                // Any exception in formatting, file writing or the message box lands in the catch.
                // Because errorLogs is non-null by then, the status reads as a save error, and
                // lines already appended stay in the file.
                try
                {
                    // Every line starts with the local time to the minute, the device type and Id,
                    // followed by each error data word in decimal, separated by semicolons.
                    string title = string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMdd_HHmm};{1:G};{2}", DateTime.Now, deviceIC.Type, deviceIC.Id);

                    // AppendText keeps lines from earlier runs and creates the file if needed.
                    using (StreamWriter stream = File.AppendText(filename))
                    {
                        foreach (ErrorLog error in errorLogs)
                        {
                            // A fresh builder per entry makes each line start with the same title;
                            // for example, data words 5 and 12 give the title followed by ;5;12.
                            StringBuilder s = new StringBuilder(title);
                            foreach (UInt32 data in error.ErrorData)
                                s.AppendFormat(";{0}", data);
                            stream.WriteLine(s);
                        }
                    }

                    // Uses the same singular or plural wording as the status text and names the
                    // full file path.
                    String info = string.Format("{0} {1} have been detected on the device. The errors have logged to\n'{2}'.\nPlease forward this file to the development team.", errorLogs.Count, errorLogs.Count == 1 ? "error" : "errors", filename);
                    // A null owner is passed because this runs on a worker thread.
                    MessageBox.Show(null, info, "Errors Detected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // MessageBox.Show blocks until the user closes the box, so Completed is set
                    // only after that.
                    Status = TaskStatus.Completed;
                }
                catch
                {
                    Status = TaskStatus.Error;
                }
            }
            else
            {
                // Same steps as the GUI branch, except that the notice goes to the console instead
                // of a message box.
                IErrorLoggerClass deviceIC = Env.Device as IErrorLoggerClass;
                if (deviceIC == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                errorLogs = deviceIC.ReadErrorLog();
                if (errorLogs == null)
                {
                    Status = TaskStatus.Error;
                    return;
                }

                if (errorLogs.Count == 0)
                {
                    Status = TaskStatus.Completed;
                    return;
                }

                try
                {
                    string title = string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMdd_HHmm};{1:G};{2}", DateTime.Now, deviceIC.Type, deviceIC.Id);

                    using (StreamWriter stream = File.AppendText(filename))
                    {
                        foreach (ErrorLog error in errorLogs)
                        {
                            StringBuilder s = new StringBuilder(title);
                            foreach (UInt32 data in error.ErrorData)
                                s.AppendFormat(";{0}", data);
                            stream.WriteLine(s);
                        }
                    }

                    String info = string.Format("{0} {1} have been detected on the device. The errors have logged to\n'{2}'.\nPlease forward this file to the development team.", errorLogs.Count, errorLogs.Count == 1 ? "error" : "errors", filename);
                    // The message is prefixed with !WRN: on standard output.
                    Console.WriteLine("!WRN: {0}", info);
                    Status = TaskStatus.Completed;
                }
                catch
                {
                    // The file may already hold some of this run's lines when this is reached.
                    Status = TaskStatus.Error;
                }
            }
        }
    }
}
