namespace VALSAVIK.CFiles
{
    /// <summary>
    /// Keys of the GUI settings kept in the cfg file under /CfgIC4/GUI; the values are the key
    /// names that setDataGUI and the panels use.
    /// </summary>
    public static class eGUI
    {
        public const string lastLanguage = "lastLanguage";
        public const string lastTab = "lastTab";
        public const string lastCom = "lastCom";
        public const string lastDataFolder = "lastDataFolder";
        public const string lastRFAdress = "lastRFAdress";
    }
}
