/*
 * Checks that an initialization file and every firmware image it lists exist and end in a matching
 * CRC, then publishes the accepted files to the task environment for later tasks. The Validation
 * task runs Validate when it starts. With a GUI environment, the ini path comes from SetIniFile or
 * from the FirmwareImageControl picker. Otherwise it comes from SetIniFile, or from an image file
 * name passed directly. OnInit and OnDeInit clear the environment's FirmwareImage and disable or
 * re-enable the picker around a run. Two WinForms user controls supply a path combo box with a
 * four-entry recent-path history stored in GUIControlsSettings: one for ini files and one for
 * Bluetooth .dfu images.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;

using Norlebex.TelviTro.Platform.Tasks.GUIControls;
using Norlebex.TelviTro.Platform.Tasks.GUIControls.ControlProperties;

namespace Norlebex.TelviTro.Platform.Tasks
{
    public class Validation: Task, IDisposable
    {
        /// <summary>
        /// Working result of Validate. OnStart, OnReset, OnAbort and DevicesChanged set it to false
        /// before anything else.
        /// </summary>
        protected bool valid = false;
        /// <summary>
        /// Set through SetIniFile. When non-null, it takes precedence over fileIdentifier and over
        /// the picker text in both branches of Validate.
        /// </summary>
        protected string iniFile = null;
        /// <summary>
        /// Read only by the non-GUI branch of Validate, and only when iniFile is null. It is then
        /// published as FirmwareImage as given.
        /// </summary>
        protected string fileIdentifier = null;

        /// <summary>
        /// Returned by StatusString while Status is Error. Validate resets it to "Validation error"
        /// on each run and overwrites it with a more specific message where one applies.
        /// </summary>
        protected string errorString = string.Empty;

        /// <summary>
        /// Only the two constructors taking ITaskEnvironmentWithGUI create this. Control, OnInit,
        /// OnDeInit and Validate use it whenever EnvWithGUI is non-null, so they expect one of
        /// those constructors to have been used.
        /// </summary>
        FirmwareImageControl imageCtrl;


        /// <summary>
        /// Validation
        /// </summary>
        /// <param name="fileId">Can be Ini file name or .s19/.sfp/.hex file name</param>
        public Validation(ITaskEnvironment env, string fileId)
            : base("Validation", env)
        {
            this.fileIdentifier = fileId;
        }

        public Validation(ITaskEnvironment env)
            : base("Validation", env)
        {
        }

        /// <summary>
        /// Validation Task With Platform Version UI Task is being Calling
        /// </summary>
        /// <param name="env">Task list kind of object</param>
        /// <param name="lProperties">GUI Control Instance</param>
        /// <param name="fileId">File name</param>
        public Validation(ITaskEnvironmentWithGUI env, string fileId, ref GUIControlsSettings lProperties)
            : base("Validation", env)
        {
            this.fileIdentifier = fileId;
            // The picker shares the caller's settings object, so its path text and history are
            // read from and written back to those settings.
            imageCtrl = new FirmwareImageControl(ref lProperties);
        }

        public Validation(ITaskEnvironmentWithGUI env, ref GUIControlsSettings lProperties)
            : base("Validation", env)
        {
            imageCtrl = new FirmwareImageControl(ref lProperties);
        }

        public override string StatusString
        {
            get
            {
                // Completed and Error get task-specific text. Every other status, including
                // Running, falls back to the base text.
                switch (Status)
                {
                    case TaskStatus.Completed:
                        return "Validation successful";
                    case TaskStatus.Error:
                        return errorString;
                    default:
                        return base.StatusString;
                }
            }
        }

        public override ControlInfo Control
        {
            get
            {
                // Make the Init file selectable for ProgrammingStation-only, not for production or downloading or commissioning
                if (EnvWithGUI != null)
                {
                    // With embedded firmwares no picker is offered, so null is returned and the
                    // user cannot choose an ini file.
                    if (EnvWithGUI.UseEmbeddedFirmwares)
                    {
                        return null;
                    }
                    else
                    {
                        return new ControlInfo(imageCtrl, 10);
                    }
                }
                else
                {
                    if (Env.UseEmbeddedFirmwares)
                    {
                        return null;
                    }
                    else
                    {
                        // In the non-GUI environment a ControlInfo is still returned, but it
                        // carries no control.
                        return new ControlInfo(null, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Validate reads iniFile when the task starts, so calling this afterwards only affects the
        /// next run.
        /// </summary>
        public void SetIniFile(String ini)
        {
            this.iniFile = ini;
        }

        /// <summary>
        /// The picker is disposed once and the field is nulled, so a second Dispose call skips it.
        /// </summary>
        public virtual void  Dispose()
        {
            if (imageCtrl != null)
            {
                imageCtrl.Dispose();
                imageCtrl = null;
            }
            GC.SuppressFinalize(this);
        }

        protected override bool OnInit()
        {
            // Reset values for Env, so that both are not active to avoid conflicts
            // this is required, because Env is global for all versions
            if (EnvWithGUI != null)
            {
                // The picker is disabled here and re-enabled in OnDeInit, so the path cannot be
                // edited between the two calls.
                imageCtrl.Enabled = false;
                EnvWithGUI.FirmwareImage = null;
            }
            else
            {
                Env.FirmwareImage = null;
            }

            return true;
        }

        protected override bool OnDeInit()
        {
            // Reset values for Env, so that both are not active to avoid conflicts
            // this is required, because Env is global for all versions
            if (EnvWithGUI != null)
            {
                imageCtrl.Enabled = true;
                EnvWithGUI.FirmwareImage = null;
            }
            else
            {
                Env.FirmwareImage = null;
            }

            return true;
        }


        /// <summary>
        /// Validate runs synchronously here, so Status is already Completed or Error when OnStart
        /// returns on every handled path.
        /// </summary>
        protected override void OnStart()
        {
            valid = false;
            Validate();
        }

        protected override void OnReset()
        {
            valid = false;
        }

        protected override bool OnAbort()
        {
            valid = false;
            return true;
        }

        /// <summary>
        /// Reads the whole file and treats its last four bytes as a little-endian CRC over all
        /// preceding bytes. A file shorter than four bytes gives a negative index and throws, and
        /// Validate's catch reports that as an unreadable initialization file.
        /// </summary>
        protected static bool CheckCRCEmbedded(FileInfo file) 
        {
            byte[] data;
            int len;
            uint crc;

            using (FileStream stream = file.OpenRead())
            {
                len = (int)stream.Length;
                data = new byte[len];
                stream.Read(data, 0, len);
            }
            // Byte 0 of the trailer is least significant. For example, trailing bytes 0x78 0x56
            // 0x34 0x12 give 0x12345678, which must equal Crc.Calculate over data[0 .. len-4).
            crc = (uint)((data[len-4] | (uint)data[len-3]<<8 | (uint)data[len-2]<<16 | (uint)data[len-1]<<24));
            return Crc.Calculate(data, 0, len-4) == crc;
        }

        /// <summary>
        /// Event-handler signature. It discards the previous result and validates again from
        /// scratch.
        /// </summary>
        private void DevicesChanged(object sender, EventArgs e)
        {
            valid = false;
            Validate();
        }
        
        /// <summary>
        /// Both branches follow the same steps: choose the ini file, check it exists, then walk its
        /// flashWrite and dfuWrite entries. Each entry's image must exist and pass
        /// CheckCRCEmbedded, and the first failing entry stops the loop with its own message.
        /// Entries of other types are ignored. Any exception inside the try becomes "Cannot read
        /// specified initialization file." The final block maps valid to Completed or Error.
        /// </summary>
        protected virtual void Validate()
        {
            Status = TaskStatus.Running;
            valid = true;
            FileInfo iniFileInfo = null;
            // Generic message for failures that set no specific text, such as an empty picker
            // path.
            errorString = "Validation error";

            // Ini File Present
            if (this.EnvWithGUI != null)
            {
                // Results from a previous run are cleared first, so only entries accepted in this
                // run can be published.
                EnvWithGUI.FirmwareImage = null;
                EnvWithGUI.DFUImage = null;
                try
                {
                    if (this.iniFile != null)
                    {
                        iniFileInfo = new FileInfo(this.iniFile);
                    }
                    else
                    {
                        
                        // Without an ini file the picker text is taken as the ini file and checked
                        // below; empty text fails with the default "Validation error" message.
                        if (imageCtrl.Image.Length > 0)
                        {
                            // The picker text is used as typed, and a bad path is caught by the
                            // Exists check or the catch below.
                            iniFileInfo = new FileInfo(imageCtrl.Image);
                        }
                        else
                        {
                            this.valid = false;
                            Status = TaskStatus.Error;
                            // Returns before the final status block, so Status is set directly
                            // here.
                            return;
                        }
                    }

                    // File Info File Exist
                    if (!iniFileInfo.Exists)
                    {
                        this.errorString = "The specified initialization file does not exist.";
                        this.valid = false;
                    }
                    else
                    {
                        // File Info File  Exist
                        int imageFiles = 0;

                        // Check files
                        foreach (IniFileTask task in new IniFileTaskCollection(iniFileInfo))
                        {
                            // Only these two entry types name an image file. Other types are
                            // neither checked nor counted.
                            if (task.TypeName == "flashWrite" || task.TypeName == "dfuWrite")
                            {
                                imageFiles++;
                                FileInfo imageFileInfo;
                                // The image path joins DirName and FileName with the platform
                                // separator. For example, "dir" and "app.bin" give "dir\app.bin"
                                // on Windows.
                                imageFileInfo = new FileInfo(task.DirName + Path.DirectorySeparatorChar
                                        + task.FileName);
                                if (!imageFileInfo.Exists)
                                {
                                    this.errorString = string.Format(CultureInfo.InvariantCulture, 
                                        "Image file missing: {0}", task.FileName);
                                    this.valid = false;
                                    // imageFiles was already incremented, so the zero-count check
                                    // after the loop does not overwrite this message.
                                    break;
                                }
                                if (!CheckCRCEmbedded(imageFileInfo))
                                {
                                    this.errorString = string.Format(CultureInfo.InvariantCulture, 
                                        "Image file not valid: {0}", task.FileName);
                                    this.valid = false;
                                    break;
                                }
                                if (task.TypeName == "flashWrite")
                                {
                                    // A flashWrite entry publishes the ini file itself as
                                    // FirmwareImage, while a dfuWrite entry publishes the image
                                    // file and its version.
                                    EnvWithGUI.FirmwareImage = iniFileInfo;
                                }
                                if (task.TypeName == "dfuWrite")
                                {
                                    EnvWithGUI.DFUImage = imageFileInfo;
                                    EnvWithGUI.DFUVersion = task.VersionName;
                                }
                                this.valid = true;
                            }
                        }
                        // An ini file that parses but lists no flashWrite or dfuWrite entry is
                        // rejected.
                        if (imageFiles <= 0)
                        {
                            this.errorString = "Specified initialization file is not valid.";
                            this.valid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure here replaces the message, whether from a malformed path,
                    // reading or parsing the ini collection, or a short image file in
                    // CheckCRCEmbedded.
                    iniFileInfo = null;
                    this.errorString = "Cannot read specified initialization file.";
                    this.valid = false;
                }
            }
             else
            {
                // Same clearing as in the GUI branch, applied to the plain environment.
                Env.FirmwareImage = null;
                Env.DFUImage = null;
                try
                {
                    if (this.iniFile != null)
                    {
                        // If both iniFile and fileIdentifier are null, iniFileInfo stays null, the
                        // Exists access below throws, and the catch reports it as unreadable.
                        iniFileInfo = new FileInfo(this.iniFile);
                    }
                    // .s19 file
                    else if (this.fileIdentifier != null)
                    {
                        // A directly given image file completes at once, without the existence or
                        // CRC checks and without reaching the final status block.
                        Status = TaskStatus.Completed;
                        Env.FirmwareImage = new FileInfo(fileIdentifier);
                        return;
                    }

                    // File Info File Exist
                    if (!iniFileInfo.Exists)
                    {
                        this.errorString = "The specified initialization file does not exist.";
                        this.valid = false;
                    }
                    else
                    {
                        // File Info File  Exist
                        int imageFiles = 0;

                        // Check files
                        foreach (IniFileTask task in new IniFileTaskCollection(iniFileInfo))
                        {
                            if (task.TypeName == "flashWrite" || task.TypeName == "dfuWrite")
                            {
                                imageFiles++;
                                FileInfo imageFileInfo;
                                imageFileInfo = new FileInfo(task.DirName + Path.DirectorySeparatorChar
                                        + task.FileName);
                                if (!imageFileInfo.Exists)
                                {
                                    this.errorString = string.Format(CultureInfo.InvariantCulture,
                                        "Image file missing: {0}", task.FileName);
                                    this.valid = false;
                                    break;
                                }
                                if (!CheckCRCEmbedded(imageFileInfo))
                                {
                                    this.errorString = string.Format(CultureInfo.InvariantCulture,
                                        "Image file not valid: {0}", task.FileName);
                                    this.valid = false;
                                    break;
                                }
                                if (task.TypeName == "flashWrite")
                                {
                                    // As in the GUI branch, the ini file, not the image, becomes
                                    // FirmwareImage.
                                    Env.FirmwareImage = iniFileInfo;
                                }
                                if (task.TypeName == "dfuWrite")
                                {
                                    Env.DFUImage = imageFileInfo;
                                    Env.DFUVersion = task.VersionName;
                                }
                                this.valid = true;
                            }
                        }
                        // Same rule as the GUI branch: at least one image entry is required.
                        if (imageFiles <= 0)
                        {
                            this.errorString = "Specified initialization file is not valid.";
                            this.valid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    iniFileInfo = null;
                    this.errorString = "Cannot read specified initialization file.";
                    this.valid = false;
                }
            }
            // Reached by every path that does not return early.
            if (!valid)
            {
                this.Status = TaskStatus.Error;
            }
            else
            {
                Status = TaskStatus.Completed;
            }
        }
    }

    namespace GUIControls
    {
        /// <summary>
        /// Picker for the ini file path. Its Text is bound to the settings, and its drop-down list
        /// is the history collection FirmwareFileNameHist. Image returns the raw text and performs
        /// no checks, and Validate does the checking.
        /// </summary>
        internal class FirmwareImageControl : System.Windows.Forms.UserControl
        {
            /// <summary>
            /// Maximum number of history entries kept after an insert.
            /// </summary>
            private const int LruSize = 4;
            private GUIControlsSettings controlProperties;
            private IContainer components;
            private GroupBox firmwareImageGroupBox;
            private ErrorProvider firmwareErrorProvider;
            private OpenFileDialog openFirmwareDlg;
            private ComboBox firmwareComboBox;
            private Button selectFirmwareBtn;
            private ToolTip firmwareToolTip;

            public FirmwareImageControl(ref GUIControlsSettings properties)
            {
                this.controlProperties = properties;
                InitializeComponent();
            }

            public string Image
            {
                get
                {
                    // May be empty or point to a missing file. Validate treats empty text as an
                    // error and checks existence itself.
                    return this.firmwareComboBox.Text;
                }
            }

            private void FirmwareImageControl_Load(object sender, EventArgs e)
            {
                // Assign last recently used firmware list to the combo box
                StringCollection list = controlProperties.FirmwareFileNameHist;
                // An empty history is created and stored back in the settings, so the settings and
                // the combo box share one list instance.
                if (null == list)
                {
                    list = new StringCollection();
                    controlProperties.FirmwareFileNameHist = list;
                }
                this.firmwareComboBox.DataSource = list;
                // Runs the text handler once, so the tooltip matches the text restored from
                // settings.
                FirmwareComboBox_TextChanged(this.firmwareComboBox, e);
            }

            // Handles setting most recently used path.
            private void AddLRUItem(string value)
            {
                // Moves the value to the front and trims the list to LruSize. For example,
                // [a,b,c,d] plus c gives [c,a,b,d]. [a,b,c,d] plus e gives [e,a,b,c,d], which is
                // trimmed to [e,a,b,c].
                StringCollection list = controlProperties.FirmwareFileNameHist;

                int index = list.IndexOf(value);
                if (index != -1)
                {
                    list.RemoveAt(index);
                }
                list.Insert(0, value);
                while (list.Count > LruSize)
                {
                    list.RemoveAt(LruSize);
                }
                // Clearing DataSource first makes the combo box rebind to the same list instance
                // and show the new order.
                this.firmwareComboBox.DataSource = null;
                this.firmwareComboBox.DataSource = list;
                // Rebinding can change the displayed text, so the chosen value is written back.
                this.firmwareComboBox.Text = value;
            }

            private void FirmwareComboBox_TextChanged(object sender, EventArgs e)
            {
                // Any edit removes a previously shown error icon and refreshes the tooltip to the
                // current full text.
                this.firmwareErrorProvider.SetError(this.firmwareComboBox, String.Empty);
                this.firmwareToolTip.Hide(this.firmwareComboBox);
                this.firmwareToolTip.SetToolTip(this.firmwareComboBox, this.firmwareComboBox.Text);
            }

            private void SelectFirmwareBtn_Click(object sender, EventArgs e)
            {
                // The dialog opens on the current path. Cancelling leaves the text unchanged, and
                // a chosen file reaches the settings through the Text binding.
                this.openFirmwareDlg.FileName = this.firmwareComboBox.Text;
                if (this.openFirmwareDlg.ShowDialog() == DialogResult.OK)
                {
                    this.firmwareComboBox.Text = openFirmwareDlg.FileName;
                }
            }

            protected override void Dispose(bool disposing)
            {
                // components owns the error provider and the tooltip, so disposing it releases
                // both.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Builds the layout. The Text binding to the settings property "firmwareFileName" uses
            /// OnPropertyChanged, so each edit updates the settings immediately. The dialog filter
            /// limits the choice to .ini files.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.firmwareImageGroupBox = new System.Windows.Forms.GroupBox();
                this.firmwareComboBox = new System.Windows.Forms.ComboBox();
                this.selectFirmwareBtn = new System.Windows.Forms.Button();
                this.firmwareErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
                this.openFirmwareDlg = new System.Windows.Forms.OpenFileDialog();
                this.firmwareToolTip = new System.Windows.Forms.ToolTip(this.components);
                this.firmwareImageGroupBox.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.firmwareErrorProvider)).BeginInit();
                this.SuspendLayout();
                // 
                // firmwareImageGroupBox
                // 
                this.firmwareImageGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.firmwareImageGroupBox.Controls.Add(this.firmwareComboBox);
                this.firmwareImageGroupBox.Controls.Add(this.selectFirmwareBtn);
                this.firmwareImageGroupBox.Location = new System.Drawing.Point(0, 0);
                this.firmwareImageGroupBox.Name = "firmwareImageGroupBox";
                this.firmwareImageGroupBox.Size = new System.Drawing.Size(246, 53);
                this.firmwareImageGroupBox.TabIndex = 0;
                this.firmwareImageGroupBox.TabStop = false;
                this.firmwareImageGroupBox.Text = "&Initialization file";
                // 
                // firmwareComboBox
                // 
                this.firmwareComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.firmwareComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
                this.firmwareComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
                this.firmwareComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.controlProperties, "firmwareFileName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.firmwareErrorProvider.SetIconPadding(this.firmwareComboBox, -35);
                this.firmwareComboBox.Location = new System.Drawing.Point(6, 19);
                this.firmwareComboBox.Name = "firmwareComboBox";
                this.firmwareComboBox.Size = new System.Drawing.Size(204, 21);
                this.firmwareComboBox.TabIndex = 2;
                this.firmwareComboBox.Text = this.controlProperties.FirmwareFileName;
                this.firmwareComboBox.TextChanged += new System.EventHandler(this.FirmwareComboBox_TextChanged);
                // 
                // selectFirmwareBtn
                // 
                this.selectFirmwareBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.selectFirmwareBtn.Location = new System.Drawing.Point(216, 20);
                this.selectFirmwareBtn.Name = "selectFirmwareBtn";
                this.selectFirmwareBtn.Size = new System.Drawing.Size(24, 20);
                this.selectFirmwareBtn.TabIndex = 3;
                this.selectFirmwareBtn.Text = "...";
                this.selectFirmwareBtn.UseVisualStyleBackColor = true;
                this.selectFirmwareBtn.Click += new System.EventHandler(this.SelectFirmwareBtn_Click);
                // 
                // firmwareErrorProvider
                // 
                this.firmwareErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
                this.firmwareErrorProvider.ContainerControl = this;
                // 
                // openFirmwareDlg
                // 
                this.openFirmwareDlg.DefaultExt = "ini";
                this.openFirmwareDlg.Filter = "Initialization files(*.ini)|*.ini";
                this.openFirmwareDlg.Title = "Select initialization file...";
                // 
                // FirmwareImageControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.firmwareImageGroupBox);
                this.Name = "FirmwareImageControl";
                this.Size = new System.Drawing.Size(246, 53);
                this.Load += new System.EventHandler(this.FirmwareImageControl_Load);
                this.firmwareImageGroupBox.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.firmwareErrorProvider)).EndInit();
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Same layout as the ini picker, for a Bluetooth .dfu image with the
        /// BtFirmwareFileNameHist history. Unlike that picker, its Image getter validates the path
        /// itself and records accepted paths in the history.
        /// </summary>
        internal class BluetoothFirmwareImageControl : UserControl
        {
            private const int LruSize = 4;
            private GUIControlsSettings controlProperties;
            private IContainer components;
            private GroupBox firmwareImageGroupBox;
            private ErrorProvider firmwareErrorProvider;
            private OpenFileDialog openFirmwareDlg;
            private ComboBox firmwareComboBox;
            private Button selectFirmwareBtn;
            private ToolTip firmwareToolTip;

            public BluetoothFirmwareImageControl(ref GUIControlsSettings properties)
            {
                this.controlProperties = properties;
                InitializeComponent();
            }

            /// <summary>
            /// Reading this property has side effects. It sets an error icon on failure. On success
            /// it reorders the history and rewrites the combo text, which fires TextChanged and
            /// clears the icon.
            /// </summary>
            public FileInfo Image
            {
                get
                {
                    string path = this.firmwareComboBox.Text;
                    // File.Exists returns false for an empty path as well as a missing file, so
                    // both show the same message and yield null.
                    if (!File.Exists(path))
                    {
                        this.firmwareErrorProvider.SetError(this.firmwareComboBox,
                                                            "The specified Bluetooth firmware image does not exist.");
                        return null;
                    }
                    // Constructing FileInfo can throw for a malformed path, and that is reported
                    // as unreadable rather than missing.
                    try
                    {
                        FileInfo fileInfo = new FileInfo(path);
                        if (!fileInfo.Exists)
                        {
                            this.firmwareErrorProvider.SetError(this.firmwareComboBox,
                                "The specified Bluetooth firmware image does not exist.");
                            return null;
                        }

                        // Only paths that pass both checks enter the history.
                        AddLRUItem(path);

                        return fileInfo;
                    }
                    catch (Exception)
                    {
                        this.firmwareErrorProvider.SetError(this.firmwareComboBox,
                            "The specified Bluetooth firmware image cannot be read.");
                        return null;
                    }
                }
            }

            private void FirmwareImageControl_Load(object sender, EventArgs e)
            {
                // Same lazy creation as the ini picker, applied to the Bluetooth history.
                StringCollection list = controlProperties.BtFirmwareFileNameHist;
                if (null == list)
                {
                    list = new StringCollection();
                    controlProperties.BtFirmwareFileNameHist = list;
                }
                this.firmwareComboBox.DataSource = list;
                FirmwareComboBox_TextChanged(this.firmwareComboBox, e);
            }

            // Handles setting most recently used path.
            private void AddLRUItem(string value)
            {
                // Same move-to-front and trim to LruSize as the ini picker, applied to
                // BtFirmwareFileNameHist.
                StringCollection list = controlProperties.BtFirmwareFileNameHist;

                int index = list.IndexOf(value);
                if (index != -1)
                {
                    list.RemoveAt(index);
                }
                list.Insert(0, value);
                while (list.Count > LruSize)
                {
                    list.RemoveAt(LruSize);
                }
                // Clearing DataSource first makes the combo box rebind to the reordered list.
                this.firmwareComboBox.DataSource = null;
                this.firmwareComboBox.DataSource = list;
                this.firmwareComboBox.Text = value;
            }

            private void FirmwareComboBox_TextChanged(object sender, EventArgs e)
            {
                // Clears the error that the Image getter may have set, once the user changes the
                // text.
                this.firmwareErrorProvider.SetError(this.firmwareComboBox, String.Empty);
                this.firmwareToolTip.Hide(this.firmwareComboBox);
                this.firmwareToolTip.SetToolTip(this.firmwareComboBox, this.firmwareComboBox.Text);
            }

            private void SelectFirmwareBtn_Click(object sender, EventArgs e)
            {
                // Cancelling the dialog leaves the current text as it was.
                this.openFirmwareDlg.FileName = this.firmwareComboBox.Text;
                if (this.openFirmwareDlg.ShowDialog() == DialogResult.OK)
                {
                    this.firmwareComboBox.Text = openFirmwareDlg.FileName;
                }
            }

            protected override void Dispose(bool disposing)
            {
                // components owns the error provider and the tooltip.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Binds Text to "BtFirmwareFileName" with OnPropertyChanged, and limits the dialog to
            /// .dfu files.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.firmwareImageGroupBox = new System.Windows.Forms.GroupBox();
                this.firmwareComboBox = new System.Windows.Forms.ComboBox();
                this.selectFirmwareBtn = new System.Windows.Forms.Button();
                this.firmwareErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
                this.openFirmwareDlg = new System.Windows.Forms.OpenFileDialog();
                this.firmwareToolTip = new System.Windows.Forms.ToolTip(this.components);
                this.firmwareImageGroupBox.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.firmwareErrorProvider)).BeginInit();
                this.SuspendLayout();
                // 
                // firmwareImageGroupBox
                // 
                this.firmwareImageGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.firmwareImageGroupBox.Controls.Add(this.firmwareComboBox);
                this.firmwareImageGroupBox.Controls.Add(this.selectFirmwareBtn);
                this.firmwareImageGroupBox.Location = new System.Drawing.Point(0, 0);
                this.firmwareImageGroupBox.Name = "firmwareImageGroupBox";
                this.firmwareImageGroupBox.Size = new System.Drawing.Size(246, 53);
                this.firmwareImageGroupBox.TabIndex = 0;
                this.firmwareImageGroupBox.TabStop = false;
                this.firmwareImageGroupBox.Text = "&Bluetooth firmware image";
                // 
                // firmwareComboBox
                // 
                this.firmwareComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.firmwareComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
                this.firmwareComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
                this.firmwareComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.controlProperties, "BtFirmwareFileName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
                this.firmwareErrorProvider.SetIconPadding(this.firmwareComboBox, -35);
                this.firmwareComboBox.Location = new System.Drawing.Point(6, 19);
                this.firmwareComboBox.Name = "firmwareComboBox";
                this.firmwareComboBox.Size = new System.Drawing.Size(204, 21);
                this.firmwareComboBox.TabIndex = 2;
                this.firmwareComboBox.Text = this.controlProperties.BtFirmwareFileName;
                this.firmwareComboBox.TextChanged += new System.EventHandler(this.FirmwareComboBox_TextChanged);
                // 
                // selectFirmwareBtn
                // 
                this.selectFirmwareBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.selectFirmwareBtn.Location = new System.Drawing.Point(216, 20);
                this.selectFirmwareBtn.Name = "selectFirmwareBtn";
                this.selectFirmwareBtn.Size = new System.Drawing.Size(24, 20);
                this.selectFirmwareBtn.TabIndex = 3;
                this.selectFirmwareBtn.Text = "...";
                this.selectFirmwareBtn.UseVisualStyleBackColor = true;
                this.selectFirmwareBtn.Click += new System.EventHandler(this.SelectFirmwareBtn_Click);
                // 
                // firmwareErrorProvider
                // 
                this.firmwareErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
                this.firmwareErrorProvider.ContainerControl = this;
                // 
                // openFirmwareDlg
                // 
                this.openFirmwareDlg.DefaultExt = "dfu";
                this.openFirmwareDlg.Filter = "Bluetooth firmware images|*.dfu";
                this.openFirmwareDlg.Title = "Select Bluetooth firmware image...";
                // 
                // BluetoothFirmwareImageControl
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.firmwareImageGroupBox);
                this.Name = "BluetoothFirmwareImageControl";
                this.Size = new System.Drawing.Size(246, 53);
                this.Load += new System.EventHandler(this.FirmwareImageControl_Load);
                this.firmwareImageGroupBox.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.firmwareErrorProvider)).EndInit();
                this.ResumeLayout(false);
            }
        }

    }

}
