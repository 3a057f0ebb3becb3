/*
 * A WPF panel of service commands. Its buttons raise ActionEventComService with a command code and
 * a null payload, so a subscriber does the actual device work. The chosen reset input index and
 * the typed RF address are saved to the CIC4XMLGUI store passed in. The index is read back from
 * that store when the panel is built. Each edit of the RF address also reports through
 * ActionEventEnabledFromAdrService whether the text is a valid unsigned number, so a subscriber
 * can enable or disable actions that need an address.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using VALSAVIK.CFiles;
using System.Windows;
using System.Windows.Input;

namespace VALSAVIK
{
    public partial class CPanelService : UserControl, ILanguage
    {
        /// <summary>
        /// Configuration store: read once in the constructor, then written by the text and
        /// selection handlers. The handlers guard against it being null.
        /// </summary>
        private CIC4XMLGUI dataCFG;

        public event ActionCom ActionEventComService;
        public event ActionEnabled ActionEventEnabledFromAdrService;

        public CPanelService(CIC4XMLGUI cfg)
        {
            InitializeComponent();

            // Both controls start hidden, and nothing in this class shows them again.
            resetInputGroup.Visibility = System.Windows.Visibility.Hidden;
            buttonChangeBaterry.Visibility = System.Windows.Visibility.Hidden;
            dataCFG = cfg;

            // Restores the last reset input. A stored "2" selects the third item if the combo has
            // at least three items. A missing entry, non-numeric text or an out-of-range index
            // keeps the default selection.
            CXMLDataGUI data = dataCFG.getDataGUI("lastResetInput");
            int index;
            if (data != null && int.TryParse(data.value, out index))
            {
                if (index >= 0 && index < comboBoxResetInput.Items.Count)
                {
                    comboBoxResetInput.SelectedIndex = index;
                }
            }
        }

        public void setLanguage(string zdroj_res)
        {
            try
            {
                System.Resources.ResourceManager r = new System.Resources.ResourceManager(zdroj_res, System.Reflection.Assembly.GetExecutingAssembly());

                int index;
                // The selection is captured before the items are replaced so it can be restored
                // afterwards. No selection (-1) falls back to the first item.
                if ((index = this.comboBoxResetInput.SelectedIndex) == -1) index = 0;
                for (int i = 0; i < comboBoxResetInput.Items.Count; i++)
                {
                    // Item i takes the resource "Input" plus i+1, so item 0 shows "Input1".
                    comboBoxResetInput.Items[i] = r.GetString("Input" + (i + 1).ToString());
                }
                comboBoxResetInput.SelectedIndex = index;

                String icon = System.Net.WebUtility.HtmlDecode("&#xf017;");

                buttonSetTime.Content = r.GetString("Set_Time") + "   " + icon;
                buttonSetTime.ToolTip = r.GetString("Set_Time_Local");
                icon = System.Net.WebUtility.HtmlDecode("&#xf08b;");


                buttonReadData.Content = r.GetString("ReadOut") + "   " + icon;
                buttonReadData.ToolTip = r.GetString("ReadOutDevice");
                buttonSetInstallMode.Content = r.GetString("SetInstallMode");
                buttonSetInstallMode.ToolTip = r.GetString("SetInstallModeToolTip");
                buttonSetNormalMode.Content = r.GetString("SetNormalMode");
                buttonSetNormalMode.ToolTip = r.GetString("SetNormalModeToolTip");


                serviceGroup.Header = r.GetString("ServiceCommands");
            }
            catch (Exception e)
            {
                // Callers see a plain Exception carrying only the original message; the original
                // type and inner exception are not kept.
                throw new Exception(e.Message);
            }
        }

        private void buttonSetTime_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComService != null) ActionEventComService(eActionCom.eSetTime, null);
        }

        private void buttonReadData_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComService != null) ActionEventComService(eActionCom.eReadOut, null);
        }

        private void buttonSetInstallMode_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComService != null) ActionEventComService(eActionCom.eInstallMod, null);
        }

        private void buttonSetNormalMode_Click(object sender, RoutedEventArgs e)
        {
            if (ActionEventComService != null) ActionEventComService(eActionCom.eNormalMod, null);
        }
        private void buttonChangeBaterry_Click(object sender, RoutedEventArgs e)
        {
        }

        private void buttonResetInput_Click(object sender, RoutedEventArgs e)
        {
        }

        private void inputRFAdress_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is saved even when invalid. Only the enabled flag depends on validity. "
            // 12 " saves "12" and reports true; "4294967296" exceeds UInt32 and reports false.
            bool isOK = true;
            string s = inputRFAdress.Text.Trim();
            if (!UInt32.TryParse(inputRFAdress.Text.Trim(), out _))
            {
                isOK = false;
                if (String.IsNullOrEmpty(inputRFAdress.Text.Trim())) s = "";
            }
            if (dataCFG != null)
                dataCFG.setValueGUI("lastRFAdress", s, "Posledni RF adresa");

            if (ActionEventEnabledFromAdrService != null) ActionEventEnabledFromAdrService(eUsersControls.ePanelService, isOK);
        }

        private void inputRFAdress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each text chunk must parse as an unsigned integer on its own. Letters, signs and
            // spaces are cancelled before they reach the box.
            if (!UInt32.TryParse(e.Text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out _)) e.Handled = true;

        }

        private void comboBoxResetInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against a selection change raised before the constructor assigns dataCFG.
            if (dataCFG == null) return;
            dataCFG.setValueGUI("lastResetInput", comboBoxResetInput.SelectedIndex.ToString(), "Posledni vybrany reset Input");
        }
    }
}
