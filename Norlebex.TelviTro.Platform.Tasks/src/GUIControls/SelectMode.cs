namespace Norlebex.TelviTro.Platform.Tasks.GUIControls
{
    /// <summary>
    /// Asks for the device mode: Yes selects DM only, No selects DM + FM.
    /// </summary>
    internal class SelectMode : YesNoForm
    {
        public SelectMode()
            : base("Select mode", "Which mode shall be written to the device?", "&DM only", "DM + &FM")
        {
        }
    }
}
