/*
 * Finds which UI languages are installed next to the executable, shows them in a language ComboBox
 * with flag images, and switches the active culture when the user picks one. The constructor
 * discovers the cultures, fills the combo and then selects the entry for the current culture, in
 * that order. Each selection change sets actCultureInfo and the thread's UI culture together, then
 * raises MessageEvent. Resource strings are then read through the shared ResourceManager in that
 * culture. The static Display and Show methods only print culture, region and resource details to
 * the console.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.IO; 


namespace VALSAVIK
{
    /// <summary>
    /// Tracks one active culture for the UI and keeps it in step with the bound combo and the
    /// calling thread's CurrentUICulture.
    /// </summary>
    public class CLanguage
    {
        /// <summary>
        /// Indexed by eActionLanguage: eLanguageChange is 0, so the language-change notification
        /// passes "click" as its action string.
        /// </summary>
        public static string[] languageAction = new string[] { "click" };
        public enum eActionLanguage { eLanguageChange = 0 };
     
        /// <summary>
        /// setCultureInfo(string) treats this name as a request to go back to the thread's current
        /// UI culture. getDspNameCultureInfos returns it as the only item when no language folders
        /// were found.
        /// </summary>
        public static string strItemMenuDefault = "Default";
        /// <summary>
        /// Raised only from mnLanguage_SelectionChanged, after the new culture is already active,
        /// so subscribers can read it straight away.
        /// </summary>
        public event StringDelegat MessageEvent; // delegate event
  
        // napravit prototyp delegatu
        public delegate void StringDelegat(string akce,CultureInfo aktualni);
       
        /// <summary>
        /// Filled once in the constructor by getListLanguages, and null when no qualifying folder
        /// exists. Its order matches the combo items, because setCBLanguage builds both in one
        /// loop.
        /// </summary>
        private CultureInfo[] nameLanguagesInDir; // jmena adresaru reprezentujicich jazyky dle kultury
        private ResourceManager resMan;  // pro pristup k resources
        private CultureInfo actCultureInfo; // aktualni pouzita kultura	
        /// <summary>
        /// Stored as a UIElement. Every combo operation first checks that it really is a ComboBox
        /// and does nothing otherwise.
        /// </summary>
        private UIElement combo;  // menici jazyk

        /// <summary>
        /// Bound as the combo's ItemsSource. Entry i describes nameLanguagesInDir[i], and
        /// getComboItem finds entries by native name.
        /// </summary>
        List<Employeedata> Employeedatalist = new List<Employeedata>();

        /// <summary>
        /// Serialises the selection handler so that a culture switch and its notification are not
        /// interleaved.
        /// </summary>
        object lockObject = new object();

        /// <summary>
        /// The order matters: actCultureInfo must hold the thread culture before setSelected looks
        /// it up, and the culture list and combo must be set before setCBLanguage builds the items.
        /// </summary>
        public CLanguage(ResourceManager rm, UIElement cb)
        {
            resMan=rm;
            actCultureInfo = Thread.CurrentThread.CurrentUICulture;
            nameLanguagesInDir = getListLanguages();
            combo = cb;
            setCBLanguage();
            setSelected();
        }

        public ResourceManager getResMan() { return resMan; }
        public string getBaseNameResMan() { return resMan.BaseName; }
        public string getCulturedef() {return actCultureInfo.Name;}

        /// <summary>
        /// Only a culture whose NativeName matches dspname exactly is applied; an unmatched name
        /// leaves the culture unchanged. The default item resets actCultureInfo but leaves the
        /// thread culture as it is.
        /// </summary>
        public void setCultureInfo(string dspname)
        {
            if (dspname.CompareTo (CLanguage.strItemMenuDefault)==0)
            {
                actCultureInfo = Thread.CurrentThread.CurrentUICulture; 
                return;
            }
            foreach (CultureInfo x in nameLanguagesInDir)
                if (x.NativeName.CompareTo(dspname) == 0)
                {
                    setCultureInfo(x);  
                    break;
                } 
        }

        /// <summary>
        /// Linear search over the bound items, returning the first index whose Name equals
        /// NativeName, or -1 when none does.
        /// </summary>
        private int getComboItem(string NativeName)
        {
            for (int i=0;i<Employeedatalist.Count;i++)
                if (NativeName == Employeedatalist[i].Name)
                    return i; 
            
            return -1;
        }

        /// <summary>
        /// Example: the thread culture is en-US but only cs and de folders exist. The index is then
        /// -1, so item 0 is selected and its culture becomes active. Setting SelectedIndex can
        /// raise SelectionChanged, but during construction no MessageEvent subscriber can exist
        /// yet.
        /// </summary>
        public void setSelected()
        {
            if (combo is ComboBox)
            {
                ComboBox comboTmp = (ComboBox)combo;
            
                int index = getComboItem(getActCultureInfo().NativeName);

                if (index >= 0)
                {
                    comboTmp.SelectedIndex = index;
                    setCultureInfo(getActCultureInfo().NativeName);
                }
                else
                    if (comboTmp.Items.Count > 0)
                    {
                        comboTmp.SelectedIndex = 0;
                        setCultureInfo(((Employeedata)comboTmp.Items[0]).Name);  
                    }
            }
        }

        /// <summary>
        /// Maps the chosen item's native name back to a discovered culture, activates it and then
        /// notifies subscribers.
        /// </summary>
        private void mnLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            lock (lockObject)
            {
                if (combo is ComboBox)
                {
                    ComboBox combo_tmp = (ComboBox)combo;
                    // The exact type check means a sender derived from ComboBox is ignored, as is
                    // a combo with no items.
                    if ((!sender.GetType().Equals(typeof(ComboBox))) || combo_tmp.Items.Count == 0)
                        return;
                    ComboBox cb = (ComboBox)sender;
                    setCultureInfo(((Employeedata)cb.SelectedItem).Name);

                    if (MessageEvent != null)
                        MessageEvent(CLanguage.languageAction[(int)eActionLanguage.eLanguageChange], getActCultureInfo());
                }
            }

        }

        /// <summary>
        /// Builds one item per discovered culture. The flag path is the executable directory plus
        /// Images\flags\&lt;culture name&gt;.png, so "cs-CZ" gives ...\Images\flags\cs-CZ.png. Any
        /// exception is swallowed and leaves the combo as far as it got.
        /// </summary>
        public void setCBLanguage()
        {
            try
            {
                if (combo is ComboBox)
                {
                    ComboBox combo_tmp = (ComboBox)combo;
                    combo_tmp.Items.Clear();
                    
                    for (int i = 0; i < nameLanguagesInDir.Length;i++)
                    {
                        string path = CStatic.ExecutablePath() + "Images\\flags\\" + nameLanguagesInDir[i].Name + ".png";
                        Employeedatalist.Add(new Employeedata() { ID = i, Image = path, Name = nameLanguagesInDir[i].NativeName });

                    }
                    combo_tmp.ItemsSource = Employeedatalist;
                    // This subscription is what ties a user's pick to setCultureInfo and
                    // MessageEvent.
                    combo_tmp.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(mnLanguage_SelectionChanged);
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Uses actCultureInfo explicitly instead of the thread culture. ResourceManager.GetString
        /// returns null when the key is missing.
        /// </summary>
        public string getCultureString(string id) 
        { 
            return resMan.GetString(id,actCultureInfo );         
        }
        public string getCultureString(string id,CultureInfo culture)
        {
            return resMan.GetString(id, culture);
        }

        /// <summary>
        /// Also sets the calling thread's CurrentUICulture, so lookups that give no culture, such
        /// as those in CPanelSetting.setLanguage, follow the same choice. Other threads are not
        /// affected.
        /// </summary>
        public void setCultureInfo(CultureInfo culture)
        {
            actCultureInfo = culture; 
            Thread.CurrentThread.CurrentUICulture = actCultureInfo;
        }

        public CultureInfo getActCultureInfo() { return actCultureInfo;}

        // vraci nazvy dostupnych kultur
        public string[] getDspNameCultureInfos()
        {
            // A null or empty discovery result still yields one menu entry, the default item.
            if (nameLanguagesInDir == null || nameLanguagesInDir.Length == 0)
                return new string[] { strItemMenuDefault };
            string[] items = new string[nameLanguagesInDir.Length];            
            for (int i = 0; i < nameLanguagesInDir.Length; i++)
                items[i] = nameLanguagesInDir[i].NativeName;
            return items;
        }

        // zjisteni vsech podadresaru pracovniho adresare
        public CultureInfo[] getListLanguages()
        {
          // Path.GetDirectoryName strips the trailing separator from BaseDirectory, so the
          // executable's own folder is scanned rather than its parent.
          string[] name_dirs = Directory.GetDirectories(Path.GetDirectoryName(CStatic.ExecutablePath()));    
          return getValidCultureInfo(name_dirs);
        } 

        /// <summary>
        /// A subfolder counts as a language when it holds at least one file matching &lt;product
        /// name&gt;*.dll and its folder name parses as a culture. For example, folder "de" holding
        /// "&lt;product&gt;.resources.dll" gives culture de. Names that do not parse throw and are
        /// skipped. The method returns null, not an empty array, when nothing qualifies.
        /// </summary>
        private CultureInfo[] getValidCultureInfo( string[] name_dirs)  // used for setting
        {
            if (name_dirs == null || name_dirs.Length == 0)
                return null; 

            List<CultureInfo> culturesF = new List<CultureInfo>(); 
            foreach (string tmpDir in name_dirs)
            {
                try
                {
                    if (Directory.GetFiles(tmpDir, CStatic.getProductName() + "*.dll").Length != 0)
                        culturesF.Add(CultureInfo.GetCultureInfo(Path.GetFileName(tmpDir)));
                 }
                catch (Exception) { }
                }

            if (culturesF.Count == 0)
                return null;

            CultureInfo[] cultures = new CultureInfo[culturesF.Count];
            for (int i = 0; i < culturesF.Count; i++)
                cultures[i] = culturesF[i];

            return cultures;
        } 

        /// <summary>
        /// Console listing of every specific culture, printed as its two-letter language code and
        /// display name, followed by the total count.
        /// </summary>
        public static void DisplayAllCultures()
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

            foreach (CultureInfo culture in cultures)
                Console.WriteLine("{0} - {1}", culture.TwoLetterISOLanguageName,
                                  culture.DisplayName);
            Console.WriteLine("Pocet moznych kultur : {0}", cultures.Length);
        }

        public static void DisplayCurrent()
        {
            Console.WriteLine(Thread.CurrentThread.CurrentCulture.DisplayName);
        }
        /// <summary>
        /// Prints the cs-CZ names, calendar, currency and infinity symbols, and the day and month
        /// names.
        /// </summary>
        public static void DisplayCzech()
        {
            CultureInfo ci = new CultureInfo("cs-CZ");

            Console.WriteLine(ci.DisplayName);
            Console.WriteLine(ci.NativeName);
            Console.WriteLine(ci.Calendar);


            NumberFormatInfo nfi = ci.NumberFormat;

            Console.WriteLine("Symbol meny : {0}", nfi.CurrencySymbol);
            Console.WriteLine("SYMBOLY NEKONECNA : ");
            Console.WriteLine(nfi.PositiveInfinitySymbol);
            Console.WriteLine(nfi.NegativeInfinitySymbol);


            DateTimeFormatInfo dtfi = ci.DateTimeFormat;
            Console.WriteLine("NAZVY DNU TYDNU : ");
            foreach (string str in dtfi.DayNames)
                Console.Write(str + ", ");
            Console.WriteLine();
            Console.WriteLine("NAZVY MESICU :");
            foreach (string str in dtfi.MonthNames)
                Console.Write(str + ", ");
        }
        /// <summary>
        /// Looks up the same key "Msg1" in another resource base name, once for the current culture
        /// and once for en-US, so the two outputs can be compared.
        /// </summary>
        public static void DisplayMessage()
        {
            ResourceManager myResMan = new ResourceManager("PrikladyZive74.Messages", typeof(CLanguage).Assembly);

            CultureInfo myCulture = System.Globalization.CultureInfo.CurrentCulture;
            CultureInfo usCulture = new CultureInfo("en-US");

            string msg1 = myResMan.GetString("Msg1", myCulture);
            string msg2 = myResMan.GetString("Msg1", usCulture);
            Console.WriteLine(msg1);
            Console.WriteLine(msg2);
        }

        /// <summary>
        /// GetString without a culture argument resolves through the thread's CurrentUICulture,
        /// which is printed just before it.
        /// </summary>
        public static void DisplayDefaultMessage()
        {
            ResourceManager myResMan = new ResourceManager("PrikladyZive74.Messages", typeof(CLanguage).Assembly);


            Console.WriteLine(Thread.CurrentThread.CurrentCulture);
            Console.WriteLine(Thread.CurrentThread.CurrentUICulture);
            Console.WriteLine(myResMan.GetString("Msg1"));
        }


        // Ukazka pouziti generovane tridy vytvorene resgenem
        public static void UseGeneratedClass()
        { }

        /// <summary>
        /// Prints the native region name, the currency name and the metric flag for the region code
        /// "cz".
        /// </summary>
        public static void ShowCzechRegion()
        {
            RegionInfo ri = new RegionInfo("cz");

            Console.WriteLine("Nazev oblasti : {0}", ri.NativeName);
            Console.WriteLine("Nazev meny : {0}", ri.CurrencyNativeName);
            Console.WriteLine("Pouziva metrickou soustavu : {0}", ri.IsMetric);
        }
    
        /// <summary>
        /// Item shape bound to the language combo. Name holds a culture's NativeName and is what
        /// the handlers match on, Image holds the flag file path and ID holds the list index.
        /// </summary>
        public class Employeedata
        {
            public int ID { get; set; }
            public string Image { get; set; }
            public string Name { get; set; }
        }




    }    
}
