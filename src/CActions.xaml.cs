/*
 * A user control for the settings of one input. It reports user actions to its host only through
 * events, and each event is skipped when nothing is subscribed. The Previous and Next buttons send
 * MoveEvent with this control and a direction. Editing the RF address saves the trimmed text to
 * the config and reports whether it is a valid unsigned integer. Ticking Fitted and changing
 * either list selection ask the host to update its progress bar. setLanguage fills the labels from
 * a named resource set.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using VALSAVIK.CFiles;


namespace VALSAVIK
{
    /// <summary>
    /// Interaction logic for CActionFirst.xaml
    /// </summary>
    public partial class CActionsFirst : System.Windows.Controls.UserControl, ILanguage
    {
        /// <summary>
        /// May be null; in that case address edits are not saved, but validity is still reported.
        /// </summary>
        private CIC4XMLGUI dataCfg; //config ze souboru
        public event MoveDelegat MoveEvent;
        public event RoutedEventHandler ActionEnabledEventFromFitted;
        public event ActionEnabled ActionEventEnabledFromAdrAction;
        public event ActionCom ActionEventComActionCom;

        /// <summary>
        /// Says which input this control shows; it picks the header key and is sent with
        /// address-validity events.
        /// </summary>
        private eUsersControls _usersControls;

        public CActionsFirst(VALSAVIK.CFiles.CIC4XMLGUI cfg, eUsersControls econtrols)
        {
            InitializeComponent();
            this.dataCfg = cfg;
            this.usersControls = econtrols;
        }

        public eUsersControls usersControls { get => _usersControls; set => _usersControls = value; }

      

        public delegate void MoveDelegat(CActionsFirst control, eMoveControl move);
        public enum eMoveControl { Previous, Next };

        /// <summary>
        /// The header key comes from the enum's integer value plus one, so a value of 2 reads
        /// "Input3".
        /// </summary>
        public void setLanguage(string zdroj_resource)
        {
            try
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(zdroj_resource, System.Reflection.Assembly.GetExecutingAssembly());

                this.inputGroup.Header = rm.GetString("Input" + (((int)this.usersControls) + 1).ToString());
                this.checkBoxFitted.Content = rm.GetString("Fitted");
                this.buttonPrev.Content = rm.GetString("Previous");
                this.buttonNext.Content = rm.GetString("Next");
                this.labelInput.Content = rm.GetString("Input");
                this.labelSpeed.Content = rm.GetString("Speed");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.MoveEvent != null)
            {
                this.MoveEvent.Invoke(this,eMoveControl.Next);
            }                        
        }

        private void buttonPrev_Click(object sender, RoutedEventArgs e)
        {
            if (this.MoveEvent != null)
            {
                this.MoveEvent.Invoke(this, eMoveControl.Previous);
            }
        }

        /// <summary>
        /// Passes the checkbox sender and arguments on unchanged; this fires only when the box
        /// becomes checked.
        /// </summary>
        private void checkBoxFitted_Checked(object sender, RoutedEventArgs e)
        {
            if (this.ActionEnabledEventFromFitted!=null)
            {
                this.ActionEnabledEventFromFitted.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Blocks any typed chunk that is not an unsigned integer, such as "-" or "a", by marking
        /// it handled. Pasted text and deletions skip this check, so TextChanged validates again.
        /// </summary>
        private void inputRFAdress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!uint.TryParse(e.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out _))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// The trimmed text is saved even when it is invalid. For example, " 42 " saves "42" and
        /// reports true, "" saves "" and reports false, and "99999999999" is saved but reports
        /// false because it overflows uint.
        /// </summary>
        private void inputRFAdress_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isOK = true;
            string strTrim=this.inputRFAdress.Text.Trim();

            if (!uint.TryParse(this.inputRFAdress.Text.Trim(), out _))
            {
                isOK = false;
                if (string.IsNullOrEmpty(this.inputRFAdress.Text.Trim()))
                {
                    strTrim = "";
                }
            }

            if (this.dataCfg!=null)
            {
                this.dataCfg.setValueGUI("lastRFAdress", strTrim, "Posledni RF adresa");
            }

            if (this.ActionEventEnabledFromAdrAction != null)
            {
                this.ActionEventEnabledFromAdrAction.Invoke(this.usersControls, isOK);
            }
        }

        /// <summary>
        /// Click fires on each user toggle in both directions, unlike Checked, and sends a
        /// progress-bar update request with no payload.
        /// </summary>
        private void checkBoxFitted_Click(object sender, RoutedEventArgs e)
        {
            if (this.ActionEventComActionCom!=null)
            {
                this.ActionEventComActionCom.Invoke(eActionCom.eUpdateProgressBar, null);
            }
        }

        private void listBoxInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ActionEventComActionCom != null)
            {
                this.ActionEventComActionCom.Invoke(eActionCom.eUpdateProgressBar, null);
            }
        }

        private void listBoxSpeed_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ActionEventComActionCom != null)
            {
                this.ActionEventComActionCom.Invoke(eActionCom.eUpdateProgressBar, null);
            }
        }
    }
}
