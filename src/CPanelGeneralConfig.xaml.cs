/*
 * A WPF panel for general device settings (LED signaling, AES key, broadcast frequency, RF
 * address), plus saving and loading configuration files. File buttons pick a path and raise
 * ActionEventGeneralConfig. Read, write and value changes raise ActionEventComGeneralConfig. RF
 * address validity goes out through ActionEventEnabledFromAdrGeneralConfig. The AES and frequency
 * boxes use this control as their DataContext. The random-key choice, the AES register and the
 * last RF address are written to the CIC4XMLGUI store given to the constructor.
 */
using System;
using System.Text;
using Redas.All.ClassLibrary.Comunication;


using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using VALSAVIK.CFiles;

namespace VALSAVIK
{
    public partial class CPanelGeneralConfig : UserControl, ILanguage
    {

        /// <summary>
        /// Backing fields for the properties below. Being public, they can also be written
        /// directly, which skips the "off" mapping in FreqBroad.
        /// </summary>
        public string _AESKey;
        public string _freqBroad;

        public string AESKey
        {
            get { return _AESKey; }
            set { _AESKey = value; }
        }

        public string FreqBroad
        {
            get { return _freqBroad; }
            // Assigning "65535" stores "off"; any other value is kept as given. The value must not
            // be null, because Equals is called on it.
            set
            {
                _freqBroad = value;
                if (value.Equals("65535"))
                    _freqBroad = "off";
            }
        }

        public event ActionFile ActionEventGeneralConfig;
        public event ActionCom ActionEventComGeneralConfig;
        public event ActionEnabled ActionEventEnabledFromAdrGeneralConfig;

        private CIC4XMLGUI datacfg;

        public CPanelGeneralConfig(CIC4XMLGUI mycfg)
        {
            InitializeComponent();
            datacfg = mycfg;
            // Lets bindings on these two boxes resolve against this control's properties.
            inputAES.DataContext = this;
            inputFrequencyBroadcast.DataContext = this;
        }




        public void setLanguage(string zdroj_res)
        {
            try
            {
                System.Resources.ResourceManager r = new System.Resources.ResourceManager(zdroj_res, System.Reflection.Assembly.GetExecutingAssembly());
                savedConfig.Header = r.GetString("SavedConfig");
                buttonConfigLoad.Content = r.GetString("Load");
                buttonConfigSave.Content = r.GetString("Save");
                labelSaveConfig.Content = r.GetString("SavedConfig");

                this.generalSettingsGroup.Header = r.GetString("GeneralSettings");
                this.ledSignaling.Content = r.GetString("LED_status_signaling");
                this.labelAESKey.Content = r.GetString("AESKey");
                this.inputDefaultAESRandom.Content = r.GetString("Always_randomly_generate");
                this.labelFrequencyBroadcast.Content = r.GetString("Frequency_Broadcast");
                String icon = System.Net.WebUtility.HtmlDecode("&#xf093;");
                this.buttonReadIC4.Content = r.GetString("Read") + "   " + icon;
                icon = System.Net.WebUtility.HtmlDecode("&#xf019;");
                this.buttonWriteIC4.Content = r.GetString("Write") + "   " + icon;


                inputAES.ToolTip = r.GetString("AESKey");
                buttonGenerate.ToolTip = r.GetString("RandomlyGenerate");
                inputFrequencyBroadcast.ToolTip = r.GetString("Frequency_Broadcast");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }


        }

        private void buttonConfigSave_Click(object sender, RoutedEventArgs e)
        {
            // Requires a "lastDataFolder" entry in the store; its value is passed on to
            // CStatic.getInitDir. A null filename stops without raising the event.
            string filename = CStatic.SaveDialog(CStatic.strFilterExtIC4, CStatic.strExtIC4, CStatic.getInitDir(datacfg.getDataGUI("lastDataFolder").value));
            if (filename == null) return;
            if (ActionEventGeneralConfig != null) ActionEventGeneralConfig(eActionFile.SaveData, filename);
        }

        private void buttonConfigLoad_Click(object sender, RoutedEventArgs e)
        {
            string filename = CStatic.OpenDialog(CStatic.strFilterExtIC4, CStatic.strExtIC4, CStatic.getInitDir(datacfg.getDataGUI("lastDataFolder").value), "Please select data file.");
            if (filename == null) return;
            if (ActionEventGeneralConfig != null) ActionEventGeneralConfig(eActionFile.OpenData, filename);
        }



        private void inputDefaultAESRandom_Click(object sender, RoutedEventArgs e)
        {
            // Checked is not raised when the box is cleared, so Click forwards here to handle both
            // states.
            inputDefaultAESRandom_Checked(sender, e);
        }
        private void inputDefaultAESRandom_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                // The choice is persisted before the key fields are changed.
                datacfg.setValue(eAllRegisters.lastRandAESKey, ((CheckBox)sender).IsChecked == true ? bool.TrueString : bool.FalseString, inputDefaultAESRandom, eUsersControls.eError);
                if (inputDefaultAESRandom.IsChecked == true)
                {
                    // With random generation on, a fixed 32-hex-digit value is written to the AES
                    // register and the text box. Both the box and the generate button are then
                    // locked.
                    String s = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
                    datacfg.setValue(eAllRegisters.CFG_AESKEY, s, null, eUsersControls.eError);
                    inputAES.Text = s;
                    inputAES.IsEnabled = false;
                    buttonGenerate.IsEnabled = false;
                }
                else
                {
                    // Clearing the box unlocks editing and moves focus to the key so the user can
                    // type one.
                    buttonGenerate.IsEnabled = inputAES.IsEnabled = true;
                    inputAES.Focus();
                }
            }
        }
        private void buttonGenerate_Click(object sender, RoutedEventArgs e)
        {
            // Key generation needs a "maskCodeAES" entry. Without it an error is shown and nothing
            // changes.
            if (datacfg.getDataGUI("maskCodeAES") == null)
            {
                System.Windows.MessageBox.Show(new CErrorStringConvers("maskCodeAES", "unknown", 0, 0, CErrorStringConvers.typStr.eAscii, null, eUsersControls.eError).ToString(), CStatic.getProductName());
                return;

            }
            uint adr = 0;
            // The RF address text must convert through CStatic.getAdrDevice. If it does not, the
            // key is left as it was. Otherwise the key is derived from the mask and that address.
            if (!CStatic.getAdrDevice(ref adr, inputRFAdress.Text, "VALSAVIK.language")) return;
            inputAES.Text = CStatic.getCodeAESKey(datacfg.getDataGUI("maskCodeAES").value, adr);
        }
        internal void setRandomAESKey(string value)
        {
            bool v = false;
            object errO;
            // A value rejected by the lastRandAESKey register is reported and replaced by "false",
            // so the checkbox ends up cleared.
            if (!datacfg.tryValidValue(eAllRegisters.lastRandAESKey, value, out errO, inputDefaultAESRandom, eUsersControls.eError))
            {
                System.Windows.MessageBox.Show(errO.ToString() + CStatic.strNewLine + "Change value to 'false'.");
                value = "false";
            }
            // Text that is not a boolean, such as "yes", leaves the checkbox unchanged.
            if (bool.TryParse(value, out v))
                inputDefaultAESRandom.IsChecked = v;
        }
        private void inputAES_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts only chunks that parse as a hexadecimal Int32: "a" and "7" pass, "g" is
            // blocked.
            e.Handled = !Int32.TryParse(e.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out _);
        }
        private void inputFrequencyBroadcast_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box raises nothing; any other change asks the subscriber to update the
            // progress bar.
            if (!String.IsNullOrEmpty(inputFrequencyBroadcast.Text))
            {
                if (ActionEventComGeneralConfig != null) ActionEventComGeneralConfig(eActionCom.eUpdateProgressBar, null);
            }


        }

        private void inputFrequencyBroadcast_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // "o" and "f" are let through so "off" can be typed. Every other character must be a
            // digit.
            if (e.Text.Equals("o") || e.Text.Equals("f")) return;
            if (!UInt32.TryParse(e.Text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out _)) e.Handled = true;
        }

        private void buttonReadIC4_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComGeneralConfig != null) ActionEventComGeneralConfig(eActionCom.eReadData, null);

        }

        private void buttonWriteIC4_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComGeneralConfig != null) ActionEventComGeneralConfig(eActionCom.eWriteData, null);

        }

        private void inputRFAdress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!UInt32.TryParse(e.Text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out _)) e.Handled = true;
        }

        private void inputRFAdress_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isOK = true;
            string s = inputRFAdress.Text.Trim();
            // Saves to the same "lastRFAdress" key as the service panel, so both panels share the
            // last address.
            if (!UInt32.TryParse(inputRFAdress.Text.Trim(), out _))
            {
                isOK = false;
                if (String.IsNullOrEmpty(inputRFAdress.Text.Trim())) s = "";
            }
            if (datacfg != null)
                datacfg.setValueGUI("lastRFAdress", s, "Posledni RF adresa");

            if (ActionEventEnabledFromAdrGeneralConfig != null) ActionEventEnabledFromAdrGeneralConfig(eUsersControls.ePanelGeneralConfig, isOK);
        }

        /// <summary>
        /// Toggling the LED option raises the same progress-bar update as a frequency edit.
        /// </summary>
        private void ledSignaling_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComGeneralConfig != null)
            {
                ActionEventComGeneralConfig(eActionCom.eUpdateProgressBar, null);
            }
        }
    }
}
