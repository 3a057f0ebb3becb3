/*
 * A modal dialog, centred on the main window, that asks for an unsigned integer address. OK stays
 * enabled only while the trimmed text parses as a uint. Keystrokes are filtered before they reach
 * the box. The caller reads the typed text back through Adress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;

namespace VALSAVIK
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window, ILanguage
    {
        public InputDialog(string question, string defaultAdress, string title)
        {
            InitializeComponent();
            this.lblQuestion.Content = question;
            this.txtAnswer.Text = defaultAdress;

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Owner = Application.Current.MainWindow;
            this.Title = title;
            this.Icon = Application.Current.MainWindow.Icon;

            this.btnDialogOk.IsEnabled = false;
            // Sets the first OK state from the default address, since the handler ignores its
            // arguments: "15" enables OK, while "" disables it.
            this.txtAnswer_TextChanged(null, null);
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
            // Selecting everything makes the first keystroke replace the default address.
            this.txtAnswer.SelectAll();
            this.txtAnswer.Focus();
        }

        /// <summary>
        /// Returns the raw text, which can include the spaces that validation trims away.
        /// </summary>
        public string Adress
        {
            get
            { return txtAnswer.Text; }  
        }

        private void txtAnswer_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!uint.TryParse(e.Text,NumberStyles.Integer,CultureInfo.CurrentCulture, out _))
            {
                e.Handled = true;
                return;
            }
        }

        private void txtAnswer_TextInput(object sender, TextCompositionEventArgs e)
        {
            
        }

        private void txtAnswer_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Returns early while the button field is still null, so no null access happens.
            if (this.btnDialogOk == null)
            {
                return;
            }

            if (!uint.TryParse(this.txtAnswer.Text.Trim(), out _))
            {
                this.btnDialogOk.IsEnabled = false;
                return;
            }
            this.btnDialogOk.IsEnabled = true;
        }

        public void setLanguage(string zdroj_resource)
        {
        }
    }
}
