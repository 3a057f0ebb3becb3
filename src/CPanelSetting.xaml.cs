/*
 * Settings panel that shows the serial port, the data folder and the language label, and writes
 * user changes back to the GUI configuration object under "lastCom" and "lastDataFolder". The
 * constructor fills the port list from the available port names and restores the saved port. Its
 * bStart flag stops the change handlers from writing while that happens. setLanguage reloads every
 * label and tooltip from a resource base name, and the folder and detect buttons reopen the folder
 * dialog or re-enumerate the ports.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;

namespace VALSAVIK
{
    public partial class CPanelSetting : System.Windows.Controls.UserControl, ILanguage
    {
        /// <summary>
        /// Configuration store that receives every persisted change made in this panel.
        /// </summary>
        VALSAVIK.CFiles.CIC4XMLGUI dataCfg;
        /// <summary>
        /// Stays true until the constructor has filled the controls, so that filling them does not
        /// overwrite the stored configuration.
        /// </summary>
        bool bStart = true;

        public CPanelSetting(VALSAVIK.CFiles.CIC4XMLGUI cfg)
        {
            InitializeComponent(); 

            dataCfg = cfg;
 
            // When no "lastCom" entry exists, ?.value gives null, and NastavPorty then just shows
            // the first port.
            CStatic.NastavPorty(comboBoxPort, false, dataCfg.getDataGUI("lastCom")?.value,
                Redas.All.ClassLibrary.Comunication.RedasMeter.RetNamePorts(), "Not found communication ports");

            bStart = false; 
        }

        /// <summary>
        /// The strings are fetched without an explicit culture, so they follow the thread's
        /// CurrentUICulture. The culture must therefore be switched before this is called. The key
        /// "ComPort" serves both the label and the tooltip.
        /// </summary>
        public void setLanguage(string zdroj_res)
        {
            ResourceManager rm;
 
            rm = new System.Resources.ResourceManager(zdroj_res, Assembly.GetExecutingAssembly());
            comboBoxPortLabel.Content = rm.GetString("ComPort");
            comboBoxPort.ToolTip = rm.GetString("ComPort"); 

            inputDataFolderLabel.Content = rm.GetString("DataFolder");
            inputDataFolder.ToolTip = rm.GetString("DataFolder"); 
            buttonDataFolder.ToolTip = rm.GetString("SelectFolder");

            comboBoxLanguageLabel.Content = rm.GetString("Language");
            settingsGroup.Header = rm.GetString("AppSettings");
           
            buttonDetectComPort.ToolTip = rm.GetString("DetectComPort");
        }
         

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public string getActualCom() { return (string)comboBoxPort.SelectedItem; }


        // setovani vybrane com, pri spusteni programu
        internal void setActualCom(string value)
        {
         // There are three cases: a known port is selected, an unknown one falls back to the first
         // port and saves it, and an empty list stores "unknown". Any exception is reported in a
         // message box that names the requested port.
         try
            {
                if (comboBoxPort.Items.IndexOf(value) >= 0)
                {
                    comboBoxPort.SelectedItem = value;

                }
                else
                    if (comboBoxPort.Items.Count > 0)
                {
                    comboBoxPort.SelectedIndex = 0;
                    dataCfg.setValueGUI("lastCom", (string)comboBoxPort.SelectedItem, "posledni COM");
                }
                else
                    dataCfg.setValueGUI("lastCom", "unknown", "posledni COM");
            }
            catch (Exception) { MessageBox.Show("Serial port:" + value + " not found."); }
        }
        // changed value
        private void comboBoxPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Persists the new port only after startup, because bStart is still true while the
            // constructor fills the list.
            if (sender is ComboBox)
                if (!bStart)
                    dataCfg.setValueGUI("lastCom", (string)((ComboBox)sender).SelectedItem, "posledni COM");
        }


        public string getDataFolder()
        {
            return inputDataFolder.Text;
        }
        internal void setDataFolder(string value)
        {
            // Assigning Text raises TextChanged, which saves the folder once bStart is false.
            inputDataFolder.Text = value;

        }
        private void buttonDataFolder_Click(object sender, RoutedEventArgs e)
        {
            string dir;

            // The English prompt is used when the "GetFolder" lookup throws.
            string sel_folder = "Select the directory that you want to use as the default.";  // nazev pro cfg..time dialog

            try
            {
                ResourceManager rm = new System.Resources.ResourceManager("VALSAVIK.language", Assembly.GetExecutingAssembly());
                sel_folder = rm.GetString("GetFolder");
            }
            catch (Exception ) { sel_folder = "Select the directory that you want to use as the default."; }

            // Cancel returns null and leaves the text unchanged. A chosen folder is saved through
            // inputDataFolder_TextChanged.
            if ((dir = CStatic.OpenDir(inputDataFolder.Text, sel_folder)) != null)
                inputDataFolder.Text = dir;
        }
        // changed value
        private void inputDataFolder_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Saves the folder on every text change after startup, including changes typed by
            // hand.
            if (sender is TextBox)
                if (!bStart)
                    dataCfg.setValueGUI("lastDataFolder", ((TextBox)sender).Text, "vybrany Data Folder");
        }

        private void buttonDetectComPort_Click(object sender, RoutedEventArgs e)
        {
            // Remembers the current text before the list is cleared, so the same port can be
            // reselected after re-enumeration. An empty text is turned into null so that no
            // reselection is attempted.
            string com = comboBoxPort.Text;
            comboBoxPort.Items.Clear();
            if (string.IsNullOrEmpty(com))
                com = null;
            CStatic.NastavPorty(comboBoxPort, false, com, Redas.All.ClassLibrary.Comunication.RedasMeter.RetNamePorts(), "Not found communication ports");
        }
    } 
}
