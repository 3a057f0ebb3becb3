/*
 * Edits a device configuration in seven panels chosen by toggle buttons, and sends commands to a
 * device through RedasMeter over a COM port. Data lives in dataCFG, which every panel shares.
 * ViewData and ViewDataGUI copy that data into the controls, updateData and updateCfg copy it
 * back, and the file handlers load and save it as XML. Panel events arrive at a few handlers.
 * MessageStart_action checks the address and calls ActionCommunication, which queues command
 * entries in sekupeni_povelu and starts RedasMeter. Results come back through Result, which
 * marshals them to the UI thread for ZobrazResult, and every result path there ends the run with
 * Stop. The bStart flag keeps setProgressBar idle while controls are being filled, and Abort marks
 * a run as ended.
 */
using Redas.All.ClassLibrary.Comunication;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;

namespace VALSAVIK
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Positions of the seven panels, used to index both buttons and myUserControls. The code
        /// also casts these positions to and from eUsersControls, so both enums must number the
        /// panels the same way: inputs at 0 to 3, then general config at 4, service at 5 and
        /// setting at 6.
        /// </summary>
        enum Index { eActionFirst_1 = 0, eActionFirst_2, eActionFirst_3, eActionFirst_4, ePanelGeneralConfig, ePanelService, ePanelSetting };

        /// <summary>
        /// Toggle buttons in Index order. menu_Click keeps one of them checked, and
        /// getActiveCheckedControl turns the checked button's position into the tab number that
        /// updateCfg stores.
        /// </summary>
        private ToggleButton[] buttons;
        /// <summary>
        /// The seven panels in Index order. The first four are CActionsFirst, one per input, and
        /// each later slot holds its own panel type; the casts throughout this class depend on that
        /// layout.
        /// </summary>
        private UserControl[] myUserControls;

        /// <summary>
        /// Holds the resource manager and the settings panel's language combo box, supplies the
        /// localized strings, and reports language changes through MessageEvent.
        /// </summary>
        private CLanguage cLanguage;

        /// <summary>
        /// Parameter block that ActionCommunication fills, appends to sekupeni_povelu, changes and
        /// appends again. Its final state is passed to StartRF as a separate argument, and
        /// ZobrazResult reads its COM port name for error messages.
        /// </summary>
        private RedasMeter.STR_PARAM str_param;
        public CFiles.CIC4XMLGUI.eTypeFile ETypeFile { get; private set; }

        /// <summary>
        /// Configuration and device data, given to every panel in its constructor. It validates
        /// values, converts them to and from the device byte image, and saves itself to a file.
        /// </summary>
        private CFiles.CIC4XMLGUI dataCFG; 

        /// <summary>
        /// While true, setProgressBar returns at once. It stays true through the constructor until
        /// every control holds its stored value, and ViewData sets it again around its own updates.
        /// </summary>
        private bool bStart = true;

        System.Windows.Forms.NotifyIcon notifier = new System.Windows.Forms.NotifyIcon();

        /// <summary>
        /// Communication object. Its events report text, results and progress; the progress and
        /// result handlers marshal their UI work onto the dispatcher thread.
        /// </summary>
        private  RedasMeter Redas;
        /// <summary>
        /// Lets AddData append to the list box for one message at a time when messages arrive from
        /// several threads.
        /// </summary>
        readonly Object _syncRoot = new object();

        /// <summary>
        /// Set by Stop to mark a run as ended and cleared at the start of ActionCommunication.
        /// ZobrazResult stops again on any result that arrives while it is set, and
        /// ActionCommunication checks it once more just before StartRF.
        /// </summary>
        private bool Abort = false;
        /// <summary>
        /// Ordered command entries for one run. ActionCommunication clears it first, fills it, and
        /// hands it to StartRF.
        /// </summary>
        ArrayList sekupeni_povelu;
        /// <summary>
        /// Raised by String_Message and handled by AddData.
        /// </summary>
        private event EventHandler ActionEventMessage;
        /// <summary>
        /// Raised by Result on the dispatcher thread and handled by ZobrazResult.
        /// </summary>
        private event ActionResultData ActionEventResultData;
        private System.Windows.Media.Brush implBrush;
        /// <summary>
        /// Per-run state: the address and key recorded for a write, the global action that started
        /// the run, and the failed-result counter that is compared with max_pocet_pruchodu.
        /// </summary>
        private STR_APP_ALL str_app_all;
        private Cursor previousCursor = Mouse.OverrideCursor;
        /// <summary>
        /// Builds the window in this order: load the configuration, set the UI culture, create the
        /// panels and wire their events, then fill the controls. Any exception is shown in a
        /// message box with the product name as caption, and the window is then closed.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                implBrush = buttonAction1.Foreground;
                    try
                {
                    // Loads the configuration from the path that CStatic reports. If that throws,
                    // for example because the file is missing or unreadable, the catch builds a
                    // configuration from the eCfg file type alone.
                    dataCFG = new CFiles.CIC4XMLGUI(CStatic.getCfgFile());
                }
                catch (System.Exception)
                {
                    dataCFG = new CFiles.CIC4XMLGUI(CFiles.CIC4XMLGUI.eTypeFile.eCfg);
                }

                // Localized captions are looked up under the base name VALSAVIK.language in this
                // assembly; CLanguage uses this manager for all of them.
                ResourceManager resMgr = new System.Resources.ResourceManager("VALSAVIK.language", Assembly.GetExecutingAssembly());
                
                // With a limit of one, ZobrazResult ends the run on the first failed result: the
                // counter goes from 0 to 1, which meets the limit.
                str_app_all.max_pocet_pruchodu = 1;
                
                sekupeni_povelu = new ArrayList();
              
                // en-GB is used when the configuration stores no language. ViewDataGUI later
                // checks the stored value against the languages that CLanguage offers.
                string lastLanguage = "en-GB";
                CFiles.CXMLDataGUI data;
                if ((data = dataCFG.getDataGUI(CFiles.eGUI.lastLanguage)) != null) lastLanguage = data.value;

                // The UI culture is set before the panels are created below.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lastLanguage);

                // The communication bar is visible from the start and begins at zero; RedasMeter's
                // progress events move it later.
                progressBarCommunication.Visibility = Visibility.Visible;
                progressBarCommunication.Value = 0;

                // The order must match Index, because positions in this array are used as tab
                // numbers and as eUsersControls values.
                buttons = new ToggleButton[]
                {
                 buttonAction1, buttonAction2, buttonAction3,buttonAction4, buttonGeneralConfig, buttonService, buttonSetting
                };
                //vytvoreni delegatu:
                this.ActionEventMessage += new EventHandler(AddData);
                // String_Message and Result raise these two events, so RedasMeter's callbacks
                // reach AddData and ZobrazResult only through them.
                this.ActionEventResultData += new ActionResultData(ZobrazResult);
                //inicializace redacce, vytvoreni instance tridy a prirazeni akci Atomu:
                this.Redas = new RedasMeter();
                // Window_Closing removes these six handlers by building equal delegates. This
                // works because delegate equality compares the target and the method.
                this.Redas.MessageEvent += new RedasMeter.StringDelegat(String_Message);
                this.Redas.ResultEvent += new RedasMeter.ResultDelegat(Result);
                this.Redas.startProgresBar += new RedasMeter.StartProgressBar(Message_StartProgressBar);
                this.Redas.runProgressBar += new RedasMeter.RunProgressBar(Message_RunProgressBar);
                this.Redas.startRunProgressBar += new RedasMeter.StartRunProgressBar(Message_StartRunProgressBar);
                this.Redas.endRunProgressBar += new RedasMeter.EndRunProgressBar(Message_EndRunProgressBar);

                // Panels are built in Index order and all share dataCFG. The four input panels
                // then receive identical subscriptions, so each handler tells them apart by sender
                // reference or by the eUsersControls value it is given. General config also
                // reports file actions, and general config and service report commands and address
                // changes.
                myUserControls = new UserControl[] {   new CActionsFirst(dataCFG, eUsersControls.eActionFirst_1),
                                                       new CActionsFirst(dataCFG, eUsersControls.eActionFirst_2),
                                                       new CActionsFirst(dataCFG, eUsersControls.eActionFirst_3),
                                                       new CActionsFirst(dataCFG, eUsersControls.eActionFirst_4),
                                                       new CPanelGeneralConfig(dataCFG),
                                                       new CPanelService(dataCFG),
                                                       new CPanelSetting(dataCFG)};

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).MoveEvent += new CActionsFirst.MoveDelegat(MessageMove_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).MoveEvent += new CActionsFirst.MoveDelegat(MessageMove_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).MoveEvent += new CActionsFirst.MoveDelegat(MessageMove_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).MoveEvent += new CActionsFirst.MoveDelegat(MessageMove_action);

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEventComActionCom += new ActionCom(MessageStart_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEventComActionCom += new ActionCom(MessageStart_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEventComActionCom += new ActionCom(MessageStart_action);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEventComActionCom += new ActionCom(MessageStart_action);

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEnabledEventFromFitted += new RoutedEventHandler(Message_Fitted);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEnabledEventFromFitted += new RoutedEventHandler(Message_Fitted);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEnabledEventFromFitted += new RoutedEventHandler(Message_Fitted);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEnabledEventFromFitted += new RoutedEventHandler(Message_Fitted);

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEventEnabledFromAdrAction += new ActionEnabled(Message_actionFromAdr);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEventEnabledFromAdrAction += new ActionEnabled(Message_actionFromAdr);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEventEnabledFromAdrAction += new ActionEnabled(Message_actionFromAdr);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEventEnabledFromAdrAction += new ActionEnabled(Message_actionFromAdr);

                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventGeneralConfig += new ActionFile(MessageFile_action);
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventComGeneralConfig += new ActionCom(MessageStart_action);
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventEnabledFromAdrGeneralConfig += new ActionEnabled(Message_actionFromAdr);

                ((CPanelService)myUserControls[(int)Index.ePanelService]).ActionEventEnabledFromAdrService += new ActionEnabled(Message_actionFromAdr);
                ((CPanelService)myUserControls[(int)Index.ePanelService]).ActionEventComService += new ActionCom(MessageStart_action);
                
                // Must follow panel creation, because CLanguage is bound to the settings panel's
                // combo box; MessageLanguage_action reacts to its change message.
                cLanguage = new CLanguage(resMgr, ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).comboBoxLanguage);
                cLanguage.MessageEvent += new CLanguage.StringDelegat(MessageLanguage_action);

                // The device buttons start disabled. Message_actionFromAdr enables or disables
                // them when a panel reports its address state.
                InitEnable(false);

                // ViewDataGUI needs both cLanguage and the panels, so it runs only after both
                // exist. ViewData then fills the controls from the stored device data.
                ViewDataGUI(dataCFG);
                ViewData(dataCFG.getDataIC4());
                // bStart is cleared only here, so the setProgressBar call made by setLanguge
                // inside ViewDataGUI does nothing. The explicit call after this line computes the
                // first life estimate from controls that hold their stored values.
                bStart = false;
                setProgressBar();
            }
            catch (Exception _e)
            {
                // Reports the failure with the product name as caption; the window then closes.
                System.Windows.MessageBox.Show(this, _e.Message, CStatic.getProductName());
                this.Close();
            }
        }
       
        /// <summary>
        /// Restores GUI state from a configuration in a fixed order: language, active tab, COM
        /// port, data folder, RF address, and finally every caption through setLanguge. It runs at
        /// startup and again after a configuration file is opened.
        /// </summary>
        private void ViewDataGUI( CFiles.CIC4XMLGUI Data)
        {
            CFiles.CXMLDataGUI data;
            UInt32 tab = 0;
            if ((data = Data.getDataGUI(CFiles.eGUI.lastLanguage)) != null)             {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(data.value);
                string nav = Thread.CurrentThread.CurrentUICulture.NativeName;
                List<string> names = new List<string>(cLanguage.getDspNameCultureInfos());
                // The culture's NativeName is compared with CLanguage's display names. A stored
                // culture that CLanguage does not list falls back to en-GB, and the combo box is
                // then set to the culture finally chosen.
                if (names.IndexOf(nav)<0)
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
                    nav = Thread.CurrentThread.CurrentUICulture.NativeName;
                }
                cLanguage.setCultureInfo(Thread.CurrentThread.CurrentUICulture);
                cLanguage.setSelected();
            }    
            
            if ((data = Data.getDataGUI(CFiles.eGUI.lastTab)) != null)
            {
                // When parsing fails, tab stays 0, so the first input tab opens. A stored value
                // above 6 is beyond the buttons array and throws.
                UInt32.TryParse(data.value, out tab);
            }
            // Opens the stored tab through the same handler a button click uses; the null event
            // arguments are never read there.
            menu_Click(buttons[tab], null);
      
       
            // The stored COM port preselects the port in the settings panel, and
            // ActionCommunication reads it back from there.
            if ((data = Data.getDataGUI(CFiles.eGUI.lastCom)) != null)
            {
                ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).setActualCom(data.value);
            }

            // The chosen folder goes to the settings panel. ZobrazResult later reads the stored
            // value to build the names of result files.
            if ((data = Data.getDataGUI(CFiles.eGUI.lastDataFolder)) != null) {
                // An empty data folder is replaced with the common application data folder in the
                // stored configuration.
                if (String.IsNullOrEmpty(data.value))
                    Data.setValueGUI(CFiles.eGUI.lastDataFolder, CStatic.GetCommonAppDataDir(), "vybrany Data Folder");
                ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).setDataFolder(data.value);
            }

            // Only the general config panel gets the stored RF address here. The other panels
            // receive it when Message_actionFromAdr copies the address between panels.
            if ((data = Data.getDataGUI(CFiles.eGUI.lastRFAdress)) != null)
            {
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputRFAdress.Text = data.value;
            }

            // Runs last, so that all captions, tooltips and the life label use the culture chosen
            // above.
            setLanguge();
        }
       
        /// <summary>
        /// Copies device register values into the panel controls. When validation or parsing fails,
        /// it shows the error and returns false; any controls already changed before a parse
        /// failure keep their new values.
        /// </summary>
        private Boolean ViewData(Dictionary<CFiles.eAllRegisters, CFiles.CXMLData> listData)
        {
            try
            {
                // Because setProgressBar returns while bStart is true, a call that reaches it
                // while these controls change does nothing. The finally block restores false on
                // every path.
                bStart = true; // kvuli prisobeni rovnou z tridy CIC4IDataGUI null hodnou - nema se propagovat
                // The whole dictionary is validated before any control changes, and all errors are
                // thrown together as one CException, which the catch shows.
                List<object> errObjects = dataCFG.tryValidAllValues(listData);
                if (errObjects != null && errObjects.Count > 0)
                {
                    throw new CException(errObjects);
                }
                // A missing lastRandAESKey entry counts as "False".
                string randAES = "False";
                if (listData.ContainsKey(CFiles.eAllRegisters.lastRandAESKey)) randAES = listData[CFiles.eAllRegisters.lastRandAESKey].value;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).setRandomAESKey(randAES);
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputAES.Text = listData[CFiles.eAllRegisters.CFG_AESKEY].value;               
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).AESKey = listData[CFiles.eAllRegisters.CFG_AESKEY].value;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputFrequencyBroadcast.Text = UInt16.Parse(listData[CFiles.eAllRegisters.CFG_WMBPER].value) == 0xffff ? "off" : listData[CFiles.eAllRegisters.CFG_WMBPER].value;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig])._freqBroad = UInt16.Parse(listData[CFiles.eAllRegisters.CFG_WMBPER].value) == 0xffff ? "off" : listData[CFiles.eAllRegisters.CFG_WMBPER].value;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput1);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput2);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput3);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput4);

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).listBoxInput.SelectedIndex = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur1) ? 1 : 0;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).listBoxInput.SelectedIndex = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur2) ? 1 : 0;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).listBoxInput.SelectedIndex = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur3) ? 1 : 0;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).listBoxInput.SelectedIndex = dataCFG.isSetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur4) ? 1 : 0;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ledSignaling.IsChecked = dataCFG.isSetBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnBlick) && dataCFG.isSetBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnNorm);

                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).listBoxSpeed.SelectedIndex = (int)dataCFG.getSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN1);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).listBoxSpeed.SelectedIndex = (int)dataCFG.getSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN2);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).listBoxSpeed.SelectedIndex = (int)dataCFG.getSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN3);
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).listBoxSpeed.SelectedIndex = (int)dataCFG.getSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN4);                

                return true;
            }
            catch (Exception e)
            {
                // Shown without a caption, and the method returns false.
                System.Windows.MessageBox.Show(this, e.Message);
                return false;
            }
            finally
            {
                bStart = false;
            }
        }

        /// <summary>
        /// Enables or disables the eight device-command buttons: two on the general config panel
        /// and six on the service panel. Invoke waits until the dispatcher has run the delegate, so
        /// the buttons are already updated when this returns, whatever thread called it.
        /// </summary>
        private void InitEnable(Boolean zobraz)
        {
            // Invoke makes this safe to call from the communication thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                {  
                    ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).buttonReadIC4.IsEnabled = zobraz;
                    ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).buttonWriteIC4.IsEnabled = zobraz;
               
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonSetTime.IsEnabled = zobraz;
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonSetInstallMode.IsEnabled = zobraz;
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonSetNormalMode.IsEnabled = zobraz;
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonReadData.IsEnabled = zobraz;
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonChangeBaterry.IsEnabled = zobraz;
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).buttonResetInput.IsEnabled = zobraz;
            }));
        }

        /// <summary>
        /// Calls updateData first, which validates the control values, stores them in dataCFG and
        /// throws CException on invalid input. It then saves a new instance built from dataCFG to
        /// the given file. A failed save is shown, not thrown.
        /// </summary>
        private void saveData(String file)
        {
            updateData();
            if (file == null) throw new System.Exception("File:" + file + " not found.");
            CFiles.CIC4XMLGUI cpy = new CFiles.CIC4XMLGUI(dataCFG);
            if (!cpy.save(file)) System.Windows.MessageBox.Show(this, "Error saving to file:" + file);
        }
        /// <summary>
        /// Stores GUI state and device values in dataCFG, then saves it. A null file means the path
        /// from getCfgFile, or strCfgFile if that lookup throws. A failed save throws, and
        /// Window_Closing turns that into a question about whether to close.
        /// </summary>
        private void saveCfg(String file)
        {
            updateCfg();
            updateData();
            if (file == null)
            {
                try
                {
                    file = CStatic.getCfgFile();
                }
                catch (Exception)
                {
                    file = CStatic.strCfgFile;
                }
            }
            if (!dataCFG.save(file)) throw new System.Exception("Error saving to file:" + file);
        }
        /// <summary>
        /// Works in two phases. First, the AES key and WMBPER text boxes are validated and all
        /// errors are thrown together as CException, so dataCFG stays unchanged when either is
        /// invalid. Then every control value is written. saveData, saveCfg, MessageStart_action for
        /// writes, and setProgressBar all call it.
        /// </summary>
        private void updateData()
        {
            String value;
            object errObject = null;
            List<object> errObjects = new List<object>();
            value = ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputAES.Text;
            if (!dataCFG.tryValidValue(CFiles.eAllRegisters.CFG_AESKEY, value, out errObject, ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputAES, eUsersControls.ePanelGeneralConfig))
            {
                errObjects.Add(errObject);
            }
            value = ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputFrequencyBroadcast.Text;
            // "off" becomes 65535 before validation, the reverse of the display rule in ViewData.
            if (value.Equals("off")) value = "65535";
            if (!dataCFG.tryValidValue(CFiles.eAllRegisters.CFG_WMBPER, value, out errObject, ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputFrequencyBroadcast, eUsersControls.ePanelGeneralConfig))
            {
                errObjects.Add(errObject);
            }
            // Throwing here, before any setValue, leaves dataCFG unchanged.
            if (errObjects.Count > 0)
            {
                throw new CException(errObjects);
            }
           
            // IsChecked is a nullable bool, so the indeterminate null state counts as unchecked.
            Boolean toSet = ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputDefaultAESRandom.IsChecked == true;
            
            // Stored as Boolean.TrueString or Boolean.FalseString, which ViewData reads back from
            // the same register.
            dataCFG.setValue(CFiles.eAllRegisters.lastRandAESKey, toSet ? Boolean.TrueString : Boolean.FalseString, null, eUsersControls.ePanelSetting);
            // The stored key and broadcast period come from the panel's AESKey and _freqBroad
            // fields, not from the text boxes validated above.
            value = ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).AESKey;
            dataCFG.setValue(CFiles.eAllRegisters.CFG_AESKEY, value, null, eUsersControls.ePanelGeneralConfig);
            value = ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig])._freqBroad;

            // _freqBroad may hold "off" as ViewData sets it, so it is mapped to 65535 the same way
            // before storing.
            if (value.Equals("off"))
            {
                value = "65535";
            }
            dataCFG.setValue(CFiles.eAllRegisters.CFG_WMBPER, value, null, eUsersControls.ePanelGeneralConfig);
           
            // Each bit is cleared first and set only when its control says so, so the register
            // matches the controls whatever it held before.
            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput1);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked == true) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput1);
            
            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput2);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked == true) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput2);

            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput3);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked == true) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput3);

            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput4);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked == true) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnInput4);

            // Namur bits are set when the input list shows index 1, matching ViewData.
            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur1);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).listBoxInput.SelectedIndex == 1) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur1);

            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur2);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).listBoxInput.SelectedIndex == 1) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur2);

            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur3);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).listBoxInput.SelectedIndex == 1) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur3);

            dataCFG.unsetBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur4);
            if (((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).listBoxInput.SelectedIndex == 1) dataCFG.setBinary<CFiles.CFG_INX.BITS>(CFiles.eAllRegisters.CFG_INX, CFiles.CFG_INX.BITS.OnNamur4);

            // Both LED bits are cleared, then set together when signaling is checked, so
            // ViewData's test that both are set reads the same state back.
            dataCFG.unsetBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnBlick);
            dataCFG.unsetBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnNorm);
            if (((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ledSignaling.IsChecked == true)
            {
                dataCFG.setBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnBlick);
                dataCFG.setBinary<CFiles.CFG_LEDS.BITS>(CFiles.eAllRegisters.CFG_LEDS, CFiles.CFG_LEDS.BITS.OnNorm);
            }
            
            // Each list index is cast to eSpeed and stored, the reverse of the cast in ViewData.
            dataCFG.setSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN1, (CFiles.CIC4XMLGUI.eSpeed)((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).listBoxSpeed.SelectedIndex);
            dataCFG.setSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN2, (CFiles.CIC4XMLGUI.eSpeed)((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).listBoxSpeed.SelectedIndex);
            dataCFG.setSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN3, (CFiles.CIC4XMLGUI.eSpeed)((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).listBoxSpeed.SelectedIndex);
            dataCFG.setSpeedGUI(CFiles.CIC4ariables.eCFG_DIVIN.CFG_DIVIN4, (CFiles.CIC4XMLGUI.eSpeed)((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).listBoxSpeed.SelectedIndex);
        }

        /// <summary>
        /// Stores the language code from cLanguage and the number of the checked tab. ViewDataGUI
        /// reads that number back as an index into buttons; for the service tab it is "5".
        /// </summary>
        private void updateCfg()
        {
            dataCFG.setValueGUI(CFiles.eGUI.lastLanguage, cLanguage.getCulturedef(), "Nastavení jazyka");
            dataCFG.setValueGUI(CFiles.eGUI.lastTab, ((int)getActiveCheckedControl()).ToString(), "Zalozka");
        }

        /// <summary>
        /// Returns the position of the first checked toggle button as eUsersControls, or eError
        /// when none is checked. Because menu_Click leaves one button checked, the first match is
        /// normally the only one.
        /// </summary>
        private eUsersControls getActiveCheckedControl()
        {
            for (int index = 0; index < buttons.Count(); index++)
            {
                if (buttons[index] != null)
                {
                    if (buttons[index].IsChecked == true) return (eUsersControls)(index);
                }
            }
            return eUsersControls.eError;
        }
        /// <summary>
        /// Finds a panel's position by comparing it with each entry of myUserControls. The loop
        /// covers one fewer positions than eUsersControls has values, and a panel that is not found
        /// gives eError.
        /// </summary>
        private eUsersControls getOrderControl(UserControl control)
        {
            for (int index = 0; index < Enum.GetValues(typeof(eUsersControls)).Length - 1; index++)
            {
                if (myUserControls[index].Equals(control)) return (eUsersControls)(index);
            }
            return eUsersControls.eError;
        }
        /// <summary>
        /// Refreshes every text for the current culture: the title with the version, each panel
        /// through its own setLanguage with the resource base name, the button captions and
        /// tooltips, and the life label through setProgressBar.
        /// </summary>
        private void setLanguge()
        {            
            try
            {               
                this.Title = cLanguage.getCultureString("Title") +" v." + CStatic.getVersion();
        
                // Each panel is matched by its runtime type, so the right setLanguage is called
                // whatever position the panel has.
                for (int index = 0; index < Enum.GetValues(typeof(eUsersControls)).Length - 1; index++)
                {
                    if (myUserControls[index] is CPanelSetting) ((CPanelSetting)myUserControls[index]).setLanguage(cLanguage.getBaseNameResMan());
                    if (myUserControls[index] is CActionsFirst) ((CActionsFirst)myUserControls[index]).setLanguage(cLanguage.getBaseNameResMan());
                    if (myUserControls[index] is CPanelGeneralConfig) ((CPanelGeneralConfig)myUserControls[index]).setLanguage(cLanguage.getBaseNameResMan());
                    if (myUserControls[index] is CPanelService) ((CPanelService)myUserControls[index]).setLanguage(cLanguage.getBaseNameResMan());
                }
                
                // All four input buttons share the upper-cased "Input" caption; only their
                // tooltips, Input1 to Input4, tell them apart.
                buttonAction1Description.Text = cLanguage.getCultureString("Input").ToUpper();
                buttonAction2Description.Text = cLanguage.getCultureString("Input").ToUpper();
                buttonAction3Description.Text = cLanguage.getCultureString("Input").ToUpper();
                buttonAction4Description.Text = cLanguage.getCultureString("Input").ToUpper();
                buttonGeneralConfigDescription.Text = cLanguage.getCultureString("GeneralConfig").ToUpper();
                buttonServiceDescription.Text = cLanguage.getCultureString("Service").ToUpper();
                buttonSettingDescription.Text = cLanguage.getCultureString("Setting").ToUpper();

                buttonAction1.ToolTip = cLanguage.getCultureString("Input1");
                buttonAction2.ToolTip = cLanguage.getCultureString("Input2");
                buttonAction3.ToolTip = cLanguage.getCultureString("Input3");
                buttonAction4.ToolTip = cLanguage.getCultureString("Input4");
                buttonGeneralConfig.ToolTip = cLanguage.getCultureString("GeneralConfig_tooltip");
                buttonService.ToolTip = cLanguage.getCultureString("Service_tooltip");
                buttonSetting.ToolTip = cLanguage.getCultureString("Setting_tooltip");
                // Reformats the life label in the new culture; it does nothing while bStart is
                // true.
                setProgressBar();
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Removes the wait cursor set by ActionCommunication. The work runs on the dispatcher
        /// thread, so this can be called from any thread.
        /// </summary>
        private void BackCursor()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }
            }));
        }

        /// <summary>
        /// Clears the recorded key, coded flag, address and failure counter before a new run.
        /// max_pocet_pruchodu is left alone, and ActionCommunication sets eGlobalAction afterwards.
        /// </summary>
        void resetStrAll (ref STR_APP_ALL str_app_all)
        {
          str_app_all.str_input.AES = null;  
          str_app_all.str_input.codedAES = false;
          str_app_all.str_input.adr = null;
          str_app_all.str_vyroba.pocet_pruchodu_cteni = 0;
        }

        /// <summary>
        /// Handles RedasMeter's start event: the range becomes 0 to rozpeti and the bar starts at
        /// startValue.
        /// </summary>
        private void Message_StartProgressBar(int rozpeti, int startValue)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                this.progressBarCommunication.Minimum = 0;
                this.progressBarCommunication.Value = startValue;
                this.progressBarCommunication.Maximum = rozpeti;
            }));
        }
        /// <summary>
        /// Values above Maximum are clamped, so with a Maximum of 100 a report of 120 shows as 100.
        /// </summary>
        private void Message_RunProgressBar(double value)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                if (value > this.progressBarCommunication.Maximum) value = this.progressBarCommunication.Maximum;
                this.progressBarCommunication.Value = value;
            }));
        }
        /// <summary>
        /// Moves only the current position; the range stays as the start event set it.
        /// </summary>
        private void Message_StartRunProgressBar(int startValue)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                this.progressBarCommunication.Value = startValue;
                
            }));
        }
        /// <summary>
        /// Returns the bar to zero when RedasMeter reports the end of a run.
        /// </summary>
        private void Message_EndRunProgressBar()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
                this.progressBarCommunication.Value = 0;
            }));
        }
        private void MessageSetUI_actionElement(UIElement element, object value)
        {
            if (element is TextBox)
            {
                if (value is Visibility) ((TextBox)element).Visibility = (Visibility)value;
                if (value is Boolean) ((TextBox)element).IsEnabled = (Boolean)value;
            }

            if (element is System.Windows.Controls.Button)
            {
                if (value is Visibility) ((System.Windows.Controls.Button)element).Visibility = (Visibility)value;
                if (value is Boolean) ((System.Windows.Controls.Button)element).IsEnabled = (Boolean)value;
            }
        }
  
        private void MessageSetUI_action(eUsersControls control, object value, CFiles.eAllRegisters eVariable)
        {
            UserControl usrCtrl = myUserControls[(int)control];

            if (usrCtrl is CPanelGeneralConfig)
            {
                CPanelGeneralConfig check = (CPanelGeneralConfig)usrCtrl;
                if (eVariable.Equals(CFiles.eAllRegisters.CFG_AESKEY))
                {
                    if (value is String) check.inputAES.Text = (String)value;
                }
            }
        }
        /// <summary>
        /// Dispatches the file actions of the general config panel. Every exception, including the
        /// one for an unhandled action, ends in a message box, so none goes back to the panel.
        /// </summary>
        private void MessageFile_action(eActionFile action, String file)
        {
            try
            {
                // SaveCfg saves both GUI state and device data; the file may be null, which means
                // the default path.
                if (action.Equals(eActionFile.SaveCfg))
                {
                    saveCfg(file);
                    return;
                }
                // OpenCfg copies everything with copyDataAllIC4 and redraws both the GUI state and
                // the device values. If the file cannot be loaded, the current data is redrawn
                // unchanged.
                if (action.Equals(eActionFile.OpenCfg))
                {
                    try
                    {
                        // A file that cannot be read is reported, and the current data is shown
                        // again unchanged.
                        CFiles.CIC4XMLGUI fileData = new CFiles.CIC4XMLGUI(file);
                        dataCFG.copyDataAllIC4(fileData);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(this, ex.Message);
                    }
                    ViewDataGUI(dataCFG);
                    ViewData(dataCFG.getDataIC4());
                    return;
                }
                // OpenData takes only the device data from the file and redraws only the device
                // values, so the language, tab, COM port and folder stay as they were.
                if (action.Equals(eActionFile.OpenData))
                {
                    try
                    {
                        CFiles.CIC4XMLGUI fileData = new CFiles.CIC4XMLGUI(file);
                        dataCFG.copyDataIC4(fileData.getDataIC4());
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(this, ex.Message);
                    }
                    ViewData(dataCFG.getDataIC4());                    
                    return;
                }
                // SaveData validates and stores the controls before writing the file.
                if (action.Equals(eActionFile.SaveData))
                {
                    saveData(file);
                    return;
                }
                throw new System.Exception("MessageFile_action:unhandled");
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(this, ex.Message);
            }
        }

        /// <summary>
        /// Runs when a fitted checkbox changes. Senders other than the four fitted checkboxes are
        /// ignored. It then repaints all four input buttons: the checked tab gets the strong brush,
        /// blue when fitted and dark grey when not, and the other tabs get the light blue or grey
        /// brush from application resources.
        /// </summary>
        private void Message_Fitted(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.CheckBox)) return;
            eUsersControls controlIndex = eUsersControls.eError;
            if (sender == ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted) controlIndex = eUsersControls.eActionFirst_1;
            if (sender == ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted) controlIndex = eUsersControls.eActionFirst_2;
            if (sender == ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted) controlIndex = eUsersControls.eActionFirst_3;
            if (sender == ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted) controlIndex = eUsersControls.eActionFirst_4;
            if (controlIndex.Equals(eUsersControls.eError)) return;
            if (buttonAction1.IsChecked == true) buttonAction1.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
            else buttonAction1.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];

            if (buttonAction2.IsChecked == true) buttonAction2.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
            else buttonAction2.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];

            if (buttonAction3.IsChecked == true) buttonAction3.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
            else buttonAction3.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];

            if (buttonAction4.IsChecked == true) buttonAction4.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
            else buttonAction4.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];
        }

        /// <summary>
        /// Handles the Next and Previous buttons of an input panel by opening the neighbouring tab.
        /// Positions follow buttons, so Next from the fourth input (3) opens general config (4),
        /// and Previous from the first input is ignored.
        /// </summary>
        private void MessageMove_action(CActionsFirst control, CActionsFirst.eMoveControl move)
        {
            eUsersControls ordering = getOrderControl(control);

            if (ordering.Equals(eUsersControls.eError)) return;

            if (ordering.Equals(eUsersControls.eActionFirst_1) && move.Equals(CActionsFirst.eMoveControl.Previous))return;

            int index = (int)ordering;
            if (move.Equals(CActionsFirst.eMoveControl.Next)) index++;
            if (move.Equals(CActionsFirst.eMoveControl.Previous)) index--;

            menu_Click(buttons[index], null);
        }
 
        /// <summary>
        /// Only the language-change message from CLanguage leads to setLanguge; other messages are
        /// ignored, and errors are shown in a message box.
        /// </summary>
        private void MessageLanguage_action(String action, CultureInfo aktualni)
        {
            try
            {
                if (action.CompareTo(CLanguage.languageAction[(int)CLanguage.eActionLanguage.eLanguageChange]) == 0)
                {
                    setLanguge();
                }
            }
            catch (System.Exception e)
            {
                System.Windows.MessageBox.Show(this, e.Message + " String_Message");
            }
        }
 
        /// <summary>
        /// Runs when a panel reports its address state. It first enables or disables the device
        /// buttons by povoleno, then copies the RF address text from the reporting panel to the
        /// other panels, so all of them show the same address. For eError or the setting panel,
        /// only the buttons change.
        /// </summary>
        private void Message_actionFromAdr(eUsersControls from, Boolean povoleno)
        {
            InitEnable(povoleno);
            String strRF = null;
            if (from.Equals(eUsersControls.eError) || from.Equals(eUsersControls.ePanelSetting)) return;
            if (from.Equals(eUsersControls.ePanelGeneralConfig))
            {
                strRF = ((CPanelGeneralConfig)myUserControls[(int)from]).inputRFAdress.Text;
                ((CPanelService)myUserControls[(int)Index.ePanelService]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).inputRFAdress.Text = strRF;            
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).inputRFAdress.Text = strRF;
            }
            if (from.Equals(eUsersControls.ePanelService))
            {
                strRF = ((CPanelService)myUserControls[(int)from]).inputRFAdress.Text;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).inputRFAdress.Text = strRF;
                ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).inputRFAdress.Text = strRF;
            }
            if (from.Equals(eUsersControls.eActionFirst_1) ||
                from.Equals(eUsersControls.eActionFirst_2) ||
                from.Equals(eUsersControls.eActionFirst_3) ||
                from.Equals(eUsersControls.eActionFirst_4))
            {
                strRF = ((CActionsFirst)myUserControls[(int)from]).inputRFAdress.Text;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).inputRFAdress.Text = strRF;
                ((CPanelService)myUserControls[(int)Index.ePanelService]).inputRFAdress.Text = strRF;
                // Walks the Index positions 0 to 3 and skips the source by comparing it as
                // eUsersControls, which relies on both enums numbering the inputs alike.
                for (int i = (int)Index.eActionFirst_1; i <= (int)Index.eActionFirst_4; i++)
                {
                    if (!from.Equals((eUsersControls)i)) ((CActionsFirst)myUserControls[i]).inputRFAdress.Text = strRF;
                }
            }          
        }
        /// <summary>
        /// Entry point for device commands from the panels. A progress bar refresh is handled
        /// first, because it needs no address. Every other command needs the service panel's RF
        /// address text to parse as UInt32: "12345" passes, while "" or "12a" disables the buttons
        /// and returns.
        /// </summary>
        private void MessageStart_action(eActionCom start, object param)
        {
            try
            {
                if (start.Equals(eActionCom.eUpdateProgressBar))
                {
                    setProgressBar();
                    return;
                }
                UInt32 adrRf;
                if (!UInt32.TryParse(((CPanelService)myUserControls[(int)Index.ePanelService]).inputRFAdress.Text, out adrRf))
                {
                    InitEnable(false);
                    return;
                }
                // For a write, the control values are validated and stored before the byte image
                // is built. A CException here is caught below, and nothing is sent.
                if (start.Equals(eActionCom.eWriteData)) updateData();
                if (start.Equals(eActionCom.eReadData))
                {
                    // A read fetches the data block, which ZobrazResult decodes into the controls.
                    ActionCommunication(adrRf, false, false, RedasMeter.eCommand.eMeter_All_data, "PASWORDTTY", start);
                    return;
                }
                if (start.Equals(eActionCom.eWriteData))
                {
                    ActionCommunication(adrRf, false, false, RedasMeter.eCommand.eMeter_write_memory, "PASWORDTTY2", start);
                    return;
                }
                // A battery change only shows a message naming the action; no communication
                // starts.
                if (start.Equals(eActionCom.eChangeBaterry))
                {
                    System.Windows.MessageBox.Show(this, eActionCom.eChangeBaterry.ToString());
                    return;
                }
                if (start.Equals(eActionCom.eResetInput))
                {
                    // For a reset, a ComboBoxItem with text content shows that text. An Int32 is a
                    // zero-based input number shown one-based, so 0 appears as "Input 1". No
                    // communication starts.
                    if (param is System.Windows.Controls.ComboBoxItem && ((System.Windows.Controls.ComboBoxItem)param).Content is String)
                    {
                        System.Windows.MessageBox.Show(this, eActionCom.eResetInput.ToString() + " " + ((System.Windows.Controls.ComboBoxItem)param).Content);
                    }
                    if (param is Int32)
                    {
                        System.Windows.MessageBox.Show(this, eActionCom.eResetInput.ToString() + " Input " + ((Int32)param + 1).ToString());
                    }
                    return;
                }
                // Readout uses module identification with an empty password; ZobrazResult writes
                // the returned lines to a file.
                if (start.Equals(eActionCom.eReadOut))
                {
                    ActionCommunication(adrRf, false, false, RedasMeter.eCommand.eMeter_Module_identification, "", start);
                    return;
                }
                // Both modes use eMeter_set_mode; ActionCommunication picks the mode value from
                // start.
                if (start.Equals(eActionCom.eInstallMod) || start.Equals(eActionCom.eNormalMod))
                {
                    ActionCommunication(adrRf, false, false, RedasMeter.eCommand.eMeter_set_mode, "PASWORDTTY", start);
                    return;
                }
                // The time command is sent with "*" as its password argument.
                if (start.Equals(eActionCom.eSetTime))
                {
                    ActionCommunication(adrRf, false, false, RedasMeter.eCommand.eMeter_set_time, "*", start);
                    return;
                }
            }
            catch (CException ex)
            {
                // Only CException is caught here; other exceptions go back to the panel that
                // raised the event.
                System.Windows.MessageBox.Show(this, ex.Message, CStatic.getProductName());
            }
        }
        private void button_Checked(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Builds the command queue for one run and starts it. The queue and str_param are reset,
        /// entries are added for the command, and the final str_param is prepared. The COM port is
        /// then checked, and the buttons are disabled and the wait cursor set before StartRF.
        /// Returns true when the run has started; results arrive later through Result and
        /// ZobrazResult, which restore buttons and cursor via Stop. Any failure before that
        /// restores them here.
        /// </summary>
        private Boolean ActionCommunication(UInt32 adr, Boolean no_close, Boolean no_open, RedasMeter.eCommand command, String passw , eActionCom globalCommand)
        {
            try
            {     
                //start error data -> inicializace stromu zprav o dialogu s radic:
                this.Abort = false;
                // Clearing first keeps entries from an earlier run out of this one.
                this.sekupeni_povelu.Clear();
                List<object> errObjects;
                String coded = null; 

                // Clears the recorded address, key and failure counter so that results of this run
                // start from zero.
                resetStrAll(ref this.str_app_all);
                //inicializace povelu:
                this.str_param.param1 = "";
                this.str_param.param2 = "";
                this.str_param.str_adr.Data = null;
                this.str_param.str_adr.adresa = 0x0000;
                this.str_param.str_adr.delka = 0x0000;
                //dialogove promenne:
                this.str_param.sopen = false;
                //nastaveni stavu WKP - nastaveno (energie bude trvale zapata v radici):
                this.str_param.str_wkpcfg.proved = false;
                //nastaveni discovery timeout-u: atribut "proved" nebude brano v potaz:
                this.str_param.str_timeout.proved = false;
                //nastavení wakeup data: atribut "proved" default:
                this.str_param.str_wakeup.proved = false;
                // ZobrazResult checks this to decide whether to log a completed write.
                this.str_app_all.eGlobalAction = globalCommand;
         
                if (command.Equals(RedasMeter.eCommand.eMeter_set_mode))
                {
                    // The address is sent as eight hex digits: 255 becomes "000000FF" and
                    // 305419896 becomes "12345678".
                    this.str_param.adresa = String.Format("{0:X8}", adr);
                    this.str_param.command = RedasMeter.eCommand.eMeter_set_mode;
                    this.str_param.heslo = "PASWORDTTY";
                    // Install sends "10" as param1 and normal sends "00"; any other action throws,
                    // and the catch shows the message.
                    if (globalCommand.Equals(eActionCom.eInstallMod))
                        this.str_param.param1 = "10";
                    else if (globalCommand.Equals(eActionCom.eNormalMod))
                        this.str_param.param1 = "00";
                    else throw new System.Exception("Unknown mode:" + RedasMeter.eCommand.eMeter_set_mode.ToString());
                    this.str_param.param2 = "";
                    // One entry with no_open false and no_close true, the same pair as the first
                    // entry of a write sequence.
                    this.str_param.str_device.no_open = false;
                    this.str_param.str_device.no_close = true;

                    this.sekupeni_povelu.Add(this.str_param);
                }

                // A write queues three entries: set_mode with "11", write_memory carrying the byte
                // image, and set_mode with "00". Only the first has no_open false, and only the
                // last has no_close false.
                if (command.Equals(RedasMeter.eCommand.eMeter_write_memory))
                {
                    Byte[] data;
                    // Formatted with X2 below, so 64 is sent as "40".
                    UInt32 param1 = 64;
                    this.str_param.adresa = String.Format("{0:X8}", adr);
                    this.str_param.command = RedasMeter.eCommand.eMeter_set_mode;
                    this.str_param.heslo = "PASWORDTTY";
                    this.str_param.param1 = "11";
                    this.str_param.param2 = "";
                    this.str_param.str_device.no_open = false;
                    this.str_param.str_device.no_close = true;
                    //zapsat data do pameti radice:
                    this.sekupeni_povelu.Add(this.str_param);

                    // dataToBytes also returns a coded key when it makes one; otherwise coded
                    // stays null.
                    data = dataCFG.dataToBytes(out errObjects, adr, out coded);
                    
                    // Null data with errors throws them as CException. Null data without errors
                    // shows a message and returns false. Neither path starts communication, and
                    // the one entry already queued is cleared by the next run.
                    if ( data == null && errObjects != null && errObjects.Count > 0)
                    {
                        throw new CException(errObjects);
                    }
                    if ( data == null)
                        {
                        System.Windows.MessageBox.Show(this,"Chyba dat k zapisu.", CStatic.getProductName());
                        return false;
                    }
                    // The same str_param is changed and appended again for the write entry; it
                    // carries the byte image and the caller's password.
                    this.str_param.command = RedasMeter.eCommand.eMeter_write_memory;
                 
                    this.str_param.param1 = String.Format("{0:X2}", param1);
                    this.str_param.heslo = passw;
                    this.str_param.str_adr.Data = data;
                    this.str_param.str_device.no_open = true;
                    this.str_param.str_device.no_close = true;
                    this.sekupeni_povelu.Add(this.str_param);
                    // The closing entry clears Data, so no bytes are attached to it.
                    this.str_param.command = RedasMeter.eCommand.eMeter_set_mode;
                    this.str_param.heslo = "PASWORDTTY";                
                    this.str_param.param1 = "00";
                    this.str_param.param2 = "";
                    this.str_param.str_adr.Data = null;
                    this.str_param.str_device.no_open = true;
                    this.str_param.str_device.no_close = false;
                    this.sekupeni_povelu.Add(this.str_param);
                }
                //prikaz: READ DATA:
                if (command.Equals(RedasMeter.eCommand.eMeter_All_data))
                {
                    // Reads iDataLength bytes starting at device address 0x1000. Unlike most
                    // commands here, it takes the password from passw and the open and close flags
                    // from the arguments.
                    this.str_param.adresa = String.Format("{0:X8}", adr);
                    this.str_param.str_adr.adresa = 0x1000;
                    this.str_param.command = RedasMeter.eCommand.eMeter_All_data;
                    this.str_param.str_adr.delka = (UInt16)CFiles.CIC4XMLGUI.iDataLength;
                    this.str_param.heslo = passw;
                    this.str_param.str_device.no_close = no_close;
                    this.str_param.str_device.no_open = no_open;
                    this.sekupeni_povelu.Add(this.str_param);
                }
                //prikaz: CLOCK SET:
                if (command.Equals(RedasMeter.eCommand.eMeter_set_time))
                {
                    this.str_param.adresa = String.Format("{0:X8}", adr);
                    // The time comes from CStatic.retLocalTime as six space-separated two-digit
                    // fields: day, month, year, hour on a 24-hour clock, minute and second.
                    this.str_param.param1 = CStatic.retLocalTime().ToString("dd MM yy HH mm ss");
                    this.str_param.command = RedasMeter.eCommand.eMeter_set_time;
                    this.str_param.heslo = passw;
                    this.str_param.str_device.no_close = no_close;
                    this.str_param.str_device.no_open = no_open;
                    this.sekupeni_povelu.Add(this.str_param);
                }
                //prikaz: READOUT DATA:
                if (command.Equals(RedasMeter.eCommand.eMeter_Module_identification))
                {
                    // Identification sends an empty param1 and password; its result is a list of
                    // text lines.
                    this.str_param.adresa = String.Format("{0:X8}", adr);
                    this.str_param.param1 = "";
                    this.str_param.command = RedasMeter.eCommand.eMeter_Module_identification;
                    this.str_param.heslo = "";
                    this.str_param.str_device.no_close = no_close;
                    this.str_param.str_device.no_open = no_open;
                    this.sekupeni_povelu.Add(this.str_param);
                }
                //uchovat pro zobrazeni:
                this.str_app_all.str_input.codedAES = ( coded != null );
                // The key recorded for a write is the coded key when dataToBytes made one,
                // otherwise the configured CFG_AESKEY value.
                this.str_app_all.str_input.AES = ( coded == null ? this.dataCFG.getData(CFiles.eAllRegisters.CFG_AESKEY).value : coded );
                // Ten decimal digits, so 255 becomes "0000000255". This string is later used to
                // name the readout result file.
                this.str_app_all.str_input.adr = adr.ToString("D10");
                // After the queue is built, str_param is set to an eMeter_nothing entry and passed
                // to StartRF apart from the queue; ZobrazResult handles a failure for
                // eMeter_nothing like other failures.
                this.str_param.adresa = String.Format("{0:X8}", adr);
                this.str_param.command = RedasMeter.eCommand.eMeter_nothing;
                this.str_param.heslo = "PASWORDTTY2";
                this.str_param.param1 = "";
                this.str_param.sopen = false;
                this.str_param.str_device.no_close = no_close;
                this.str_param.str_device.no_open = no_open;
                this.str_param.str_wkpcfg.proved = false;
                this.str_param.str_timeout.proved = false;
                //kontrola COM portu: 
                String port = ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).getActualCom();
                // A missing port throws "COM", which the catch shows after restoring the buttons
                // and cursor.
                if (String.IsNullOrEmpty(port))
                {
                    throw new Exception("COM");
                }
                else
                {
                    // Buttons are disabled and the wait cursor set before starting, so the panels
                    // cannot launch a second command while this one runs.
                    InitEnable(false);
                    AddData("Command " + command.ToString(), null);
                    Mouse.OverrideCursor = Cursors.Wait;
                    this.str_param.str_device.strCOM = port;
                    // Abort is checked once more just before starting. If it is set, or StartRF
                    // returns false, the buttons and cursor are restored at once.
                    if (this.Abort || this.Redas.StartRF(port, this.sekupeni_povelu, this.str_param) == false)
                    {
                        InitEnable(true);
                        BackCursor();
                        return false;
                    }
                    return true;
                }                
            }
            catch (System.Exception e)
            {
                // The cursor and buttons are restored before the message box, so they are usable
                // again once the user closes it.
                BackCursor();    
                InitEnable(true);
                System.Windows.MessageBox.Show(this, e.Message, CStatic.getProductName());
                return false;
            }
        }
        /// <summary>
        /// Switches the visible panel. It clears the host and repaints the four input buttons in
        /// their unselected colours. If the sender is a toggle button, it checks that button,
        /// unchecks the other six, collapses every panel and adds the chosen one; any other sender
        /// leaves the host empty.
        /// </summary>
        private void menu_Click(object sender, RoutedEventArgs e)
        {     
            dcPanel.Children.Clear();
            // If the toggle button matches none of the seven, ordering stays at the first input
            // panel.
            eUsersControls ordering = eUsersControls.eActionFirst_1;
            buttonAction1.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];
            buttonAction2.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];
            buttonAction3.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];
            buttonAction4.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaLightBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaGrey"];

            if (sender is System.Windows.Controls.Primitives.ToggleButton)
            {
                ToggleButton tg = (ToggleButton)sender;
                // Forcing IsChecked keeps the clicked tab selected even when the click would have
                // cleared it; the branches below uncheck the rest, so one button stays checked.
                tg.IsChecked = true;
                foreach (UserControl usr in myUserControls)
                {
                    usr.Visibility = Visibility.Collapsed;
                }
                if (tg.Equals(buttonAction1))
                {
                    buttonAction2.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;
                    buttonService.IsChecked = false;
                    buttonSetting.IsChecked = false;

                    ordering = eUsersControls.eActionFirst_1;
                    ((CActionsFirst)myUserControls[(int)ordering]).buttonPrev.IsEnabled = false;
                    // The selected input tab gets the strong brush, blue when fitted and dark grey
                    // when not, the same rule Message_Fitted uses.
                    buttonAction1.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
                }
                if (tg.Equals(buttonAction2))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;
                    buttonService.IsChecked = false;
                    buttonSetting.IsChecked = false;

                    ordering = eUsersControls.eActionFirst_2;
                    buttonAction2.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
                }
                if (tg.Equals(buttonAction3))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction2.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;
                    buttonService.IsChecked = false;
                    buttonSetting.IsChecked = false;

                    ordering = eUsersControls.eActionFirst_3;
                    buttonAction3.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
                }
                if (tg.Equals(buttonAction4))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction2.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;
                    buttonService.IsChecked = false;
                    buttonSetting.IsChecked = false;

                    ordering = eUsersControls.eActionFirst_4;
                    buttonAction4.Background = ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).checkBoxFitted.IsChecked == true ? (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaBlue"] : (System.Windows.Media.Brush)Application.Current.Resources["PelnoliaDarkGrey"];
                }
                if (tg.Equals(buttonGeneralConfig))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction2.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonService.IsChecked = false;
                    buttonSetting.IsChecked = false;

                    ordering = eUsersControls.ePanelGeneralConfig;
                }
                if (tg.Equals(buttonService))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction2.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;                   
                    buttonSetting.IsChecked = false;
                    ordering = eUsersControls.ePanelService;
                }
                if (tg.Equals(buttonSetting))
                {
                    buttonAction1.IsChecked = false;
                    buttonAction2.IsChecked = false;
                    buttonAction3.IsChecked = false;
                    buttonAction4.IsChecked = false;
                    buttonGeneralConfig.IsChecked = false;
                    buttonService.IsChecked = false;
                    ordering = eUsersControls.ePanelSetting;
                }
                // The panel is added after all panels were collapsed and the host cleared, so the
                // host holds only the chosen panel.
                dcPanel.Children.Add(myUserControls[(int)ordering]);
                myUserControls[(int)ordering].Visibility = Visibility.Visible;
            }
        }
     
        //crossThread:
        public void AddData(Object data, EventArgs args)
        {
            lock (_syncRoot)
            {
                if (!(data is MyEventHandler)) return;
                MyEventHandler myData = (MyEventHandler)(data);
                if (myData.myObject is System.Windows.Controls.ListBox)
                {
                    System.Windows.Controls.ListBox listBox = (System.Windows.Controls.ListBox)(myData.myObject);
                    listBox.Items.Add(DateTime.Now.ToString("hh:mm:ss")+" - "+myData.myData);
                    listBox.SelectedIndex = listBox.Items.Count - 1;
                }
            }
        }
        //CrossThreadsa Evnet request
        public void String_Message(String data)
        {
            try
            {
                if (this.ActionEventMessage != null)
                {
                    this.ActionEventMessage(new MyEventHandler(null, data), null);
                }
            }
            catch (System.Exception e)
            {
                System.Windows.MessageBox.Show(this, e.Message + " String_Message");
            }
        }
        /// <summary>
        /// Handles RedasMeter results. Invoke runs ZobrazResult on the dispatcher thread and waits
        /// for it, so ZobrazResult can use the controls directly.
        /// </summary>
        public void Result(RedasMeter.STR_RESULT data)
        {
            try
            {
                if (this.ActionEventResultData != null)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                    {
                        this.ActionEventResultData(data);
                    }));
                }
            }
            catch (System.Exception e)
            {
                System.Windows.MessageBox.Show(this, e.Message + " Result");
            }
        }

        //ukonceni programu:
        void Stop()
        {
            this.Abort = true;
            this.Redas.StopApp();
            //pockat na konec vlakna Redas:
            this.AddData("Probíhá ukončování programu...", null);
            Thread.Sleep(1000);
            this.Redas.StopApp();
            this.AddData("...ukončeno", null);
            InitEnable(true);
            BackCursor();
        }
        /// <summary>
        /// Overload used by ZobrazResult. It sets Abort and stops RedasMeter once before calling
        /// Stop(), and does not read result.
        /// </summary>
        void Stop(RedasMeter.STR_RESULT result)
        {
            this.Abort = true;
            this.Redas.StopApp();
            Stop();                
        }
      
        /// <summary>
        /// Acts on a result. With Abort set, it only stops. A success resets the failure counter,
        /// is handled by command, and ends with Stop. A failure raises the counter; once it reaches
        /// max_pocet_pruchodu, the run stops and a localized port error naming the COM port is
        /// shown. Below the limit, nothing happens and later results are awaited. Any exception
        /// also stops the run.
        /// </summary>
        public void ZobrazResult(RedasMeter.STR_RESULT result)
        {
            try
            {
                //abort aplikace?
                if (this.Abort)
                {
                    Stop(result);
                    return;
                }
                //ziskana data z radice - prerusit komunikaci-uspesne:
                List<object> errObjects = new List<object>();
                if (result.result)
                {
                    this.str_app_all.str_vyroba.pocet_pruchodu_cteni = 0;
                    switch (result.command)
                    {
                        case RedasMeter.eCommand.eMeter_All_data:
                            //prevod na byte array:
                            int[] iData;
                            // ResultData holds ints, and each is cast to byte, keeping its low
                            // eight bits: 300 becomes 44.
                            iData = (int[])result.ResultData.ToArray(typeof(int));
                            byte[] bdata = new byte[iData.Length];
                            for (int index = 0; index < iData.Length; index++)
                                bdata[index] = (byte)iData[index];
                            // On conversion errors, the run stops first and then all errors are
                            // listed in one message.
                            if (!this.dataCFG.bytesToData(bdata, out errObjects)) 
                            {
                                Stop(result);
                                string error = CStatic.getStrErrs(errObjects);
                                System.Windows.MessageBox.Show(this, error, CStatic.getProductName());
                                return;
                            }
                            //zde update progress bar
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
                            {
                                // Redraws the device values and the life estimate. setProgressBar
                                // also runs updateData, which writes the values just shown back
                                // into dataCFG.
                                ViewData(dataCFG.getDataIC4());
                                setProgressBar();
                            }));
                            Stop(result);
                            break;
                        case RedasMeter.eCommand.eMeter_Module_identification:
                            //data
                            try
                            {
                                // The file name comes from the stored data folder and the
                                // ten-digit address recorded in ActionCommunication, and each
                                // returned string becomes one line. A failed write is shown but
                                // does not skip Stop.
                                string file = CStatic.getResultFile(dataCFG.getDataGUI(CFiles.eGUI.lastDataFolder).value, str_app_all.str_input.adr);
                                string strFile = "";
                                foreach (string str in result.ResultData)
                                {
                                    strFile += str+Environment.NewLine;
                                }
                                System.IO.File.WriteAllText(file, strFile);
                            }
                            catch (Exception e)
                            {
                                System.Windows.MessageBox.Show(this, e.Message, CStatic.getProductName());
                            }
                            Stop(result);
                            break;
                        case RedasMeter.eCommand.eMeter_write_memory:
                        case RedasMeter.eCommand.eMeter_set_mode:
                            // Only a run started as eWriteData appends the recorded address and
                            // key line to the result file; mode changes alone write nothing. A
                            // failed append shows a message, and the run still stops.
                            if (this.str_app_all.eGlobalAction.Equals(eActionCom.eWriteData))
                            {
                                if (!CStatic.saveLinetxt(this.str_app_all.str_input, CStatic.getResultFile(CStatic.getInitDir(this.dataCFG.getDataGUI(CFiles.eGUI.lastDataFolder).value))))
                                {
                                    System.Windows.MessageBox.Show(this, "Chyba zapisu do souboru, data zapsana", CStatic.getProductName());
                                }
                            }
                            Stop(result);
                            break;
                        case RedasMeter.eCommand.eMeter_set_time:
                            Stop(result);	//a ukoncitprogr
                            break;
                        default:
                            this.str_app_all.str_vyroba.pocet_pruchodu_cteni = 0;
                            Stop(result);
                            break;
                    }//switch command
                    return;
                }
                else
                {
                    // With max_pocet_pruchodu at 1, the first failure raises the counter from 0 to
                    // 1, meets the limit and ends the run.
                    this.str_app_all.str_vyroba.pocet_pruchodu_cteni++;
                    if (this.str_app_all.str_vyroba.pocet_pruchodu_cteni >= this.str_app_all.max_pocet_pruchodu)
                    {
                        //aktualizace str_app_all:
                        this.str_app_all.str_vyroba.pocet_pruchodu_cteni = 0;
                        
                        // Every command, including eMeter_nothing and unknown ones, is handled the
                        // same way: stop first, then show the port error with the COM name from
                        // str_param.
                        switch (result.command)
                        {
                            case RedasMeter.eCommand.eMeter_Module_identification:
                            case RedasMeter.eCommand.eMeter_All_data:
                            case RedasMeter.eCommand.eMeter_write_memory:
                            case RedasMeter.eCommand.eMeter_set_mode:
                            case RedasMeter.eCommand.eMeter_set_time:
                                 Stop(result);
                            System.Windows.MessageBox.Show(this, cLanguage.getCultureString("Chyba_komunikace_port") + this.str_param.str_device.strCOM, CStatic.getProductName());
                                break;
                            case RedasMeter.eCommand.eMeter_nothing:
                                //pokud jiz oscilator uspal:
                                Stop(result);//FALSE
                                System.Windows.MessageBox.Show(this, cLanguage.getCultureString("Chyba_komunikace_port") + this.str_param.str_device.strCOM, CStatic.getProductName());
                                break;
                            default:
                                Stop(result);
                                System.Windows.MessageBox.Show(this, cLanguage.getCultureString("Chyba_komunikace_port") + this.str_param.str_device.strCOM, CStatic.getProductName());
                                break;
                        }//switch command
                    }
                }
            }
            catch (System.Exception e)
            {
                // Stopping before the message restores the buttons and cursor even when result
                // handling throws.
                Stop(result);
                System.Windows.MessageBox.Show(this, e.Message + " ZobrazResult", CStatic.getProductName());
            }
        }

        /// <summary>
        /// Before closing, it stops RedasMeter and waits half a second if its thread is still
        /// alive, saves the configuration, then removes all handlers. A non-null cLanguage means
        /// the constructor got past panel creation, so the controls that saveCfg reads exist.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {

            if(this.Redas != null) this.Redas.StopApp();
            if (this.Redas != null && this.Redas.thread != null && this.Redas.thread.IsAlive) Thread.Sleep(500);

            if (cLanguage != null)
            {                
                try
                {
                    // A null file means the default configuration path. A CException from
                    // validation, or a failed save, lets the user keep the window open.
                    saveCfg(null);
                }
                catch (Exception ex)
                {
                    // Answering Yes continues closing without saving; No cancels the close.
                    System.Windows.MessageBoxResult mbr = System.Windows.MessageBox.Show(ex.Message + CStatic.strNewLine + CStatic.strNewLine + "Close application?", CStatic.getProductName(),System.Windows.MessageBoxButton.YesNo,System. Windows.MessageBoxImage.Question);
                    if (mbr == System.Windows.MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Removes the RedasMeter subscriptions made in the constructor, so no callbacks reach
            // this window after it closes.
            if (this.Redas != null)
            {
                this.Redas.MessageEvent -= new RedasMeter.StringDelegat(String_Message);
                this.Redas.ResultEvent -= new RedasMeter.ResultDelegat(Result);
                this.Redas.startProgresBar -= new RedasMeter.StartProgressBar(Message_StartProgressBar);
                this.Redas.runProgressBar -= new RedasMeter.RunProgressBar(Message_RunProgressBar);
                this.Redas.startRunProgressBar -= new RedasMeter.StartRunProgressBar(Message_StartRunProgressBar);
                this.Redas.endRunProgressBar -= new RedasMeter.EndRunProgressBar(Message_EndRunProgressBar);
            }
            ActionEventMessage -= new EventHandler(AddData);
            ActionEventResultData -= new ActionResultData(ZobrazResult);

            // Panel handlers are removed inside a try with an empty catch, so a failure here does
            // not stop the window from closing.
            if (myUserControls != null)
            {
                try
                {
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).MoveEvent -= new CActionsFirst.MoveDelegat(MessageMove_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).MoveEvent -= new CActionsFirst.MoveDelegat(MessageMove_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).MoveEvent -= new CActionsFirst.MoveDelegat(MessageMove_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).MoveEvent -= new CActionsFirst.MoveDelegat(MessageMove_action);

                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEventComActionCom -= new ActionCom(MessageStart_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEventComActionCom -= new ActionCom(MessageStart_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEventComActionCom -= new ActionCom(MessageStart_action);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEventComActionCom -= new ActionCom(MessageStart_action);

                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEnabledEventFromFitted -= new RoutedEventHandler(Message_Fitted);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEnabledEventFromFitted -= new RoutedEventHandler(Message_Fitted);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEnabledEventFromFitted -= new RoutedEventHandler(Message_Fitted);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEnabledEventFromFitted -= new RoutedEventHandler(Message_Fitted);

                   ((CActionsFirst)myUserControls[(int)Index.eActionFirst_1]).ActionEventEnabledFromAdrAction -= new ActionEnabled(Message_actionFromAdr);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_2]).ActionEventEnabledFromAdrAction -= new ActionEnabled(Message_actionFromAdr);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_3]).ActionEventEnabledFromAdrAction -= new ActionEnabled(Message_actionFromAdr);
                    ((CActionsFirst)myUserControls[(int)Index.eActionFirst_4]).ActionEventEnabledFromAdrAction -= new ActionEnabled(Message_actionFromAdr);

                   ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventGeneralConfig -= new ActionFile(MessageFile_action);
                    ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventComGeneralConfig -= new ActionCom(MessageStart_action);

                    ((CPanelService)myUserControls[(int)Index.ePanelService]).ActionEventComService -= new ActionCom(MessageStart_action);
                    ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).ActionEventEnabledFromAdrGeneralConfig -= new ActionEnabled(Message_actionFromAdr);
                    ((CPanelService)myUserControls[(int)Index.ePanelService]).ActionEventEnabledFromAdrService -= new ActionEnabled(Message_actionFromAdr);                
                }
                catch (System.Exception)
                {

                }
            }

        }

        /// <summary>
        /// Recomputes the battery life estimate and shows it on all seven panels, returning at once
        /// while bStart is true. It first runs updateData, so it also validates and stores the
        /// current control values; invalid input ends in a message box and leaves the bars
        /// unchanged.
        /// </summary>
        public void setProgressBar()
        {
            try
            {
                if (bStart) return;
                updateData();
                CFiles.CBateryLife bat = new CFiles.CBateryLife(dataCFG);
                int barValue = 0;
                // The bar percentage is dRoku divided by 10, times 100, capped at 100, so a dRoku
                // of 10 or more fills the bar.
                if ((barValue = (int)((bat.dRoku / 10) * 100)) > 100) barValue = 100;
                // Formats the localized "Life_expectancy" string with dRoku in the active culture,
                // so number formatting follows the chosen language.
                String life = String.Format(cLanguage.getActCultureInfo(), cLanguage.getCultureString("Life_expectancy"), bat.dRoku);
                    
                // Positions 0 to 3, that is ePanelGeneralConfig minus one, are the four input
                // panels; the other three panels are updated one by one below.
                for (int index = 0; index <= (int)(Index.ePanelGeneralConfig)-1; index ++ )
                {
                        ((CActionsFirst)myUserControls[index]).progressBarLife.Value = barValue;
                        ((CActionsFirst)myUserControls[index]).labelLife.Content = life;   
                }

                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).progressBarLife.Value = barValue;
                ((CPanelGeneralConfig)myUserControls[(int)Index.ePanelGeneralConfig]).labelLife.Content = life;

                ((CPanelService)myUserControls[(int)Index.ePanelService]).progressBarLife.Value = barValue;
                ((CPanelService)myUserControls[(int)Index.ePanelService]).labelLife.Content = life;

                ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).progressBarLife.Value = barValue;
                ((CPanelSetting)myUserControls[(int)Index.ePanelSetting]).labelLife.Content = life;

            }
            catch (Exception e)
            {
                // Errors from updateData or the life calculation are shown here and not passed on
                // to the caller.
                System.Windows.MessageBox.Show(this, e.Message, CStatic.getProductName());
                return;
            }
        }
    }
}
