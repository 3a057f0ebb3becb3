/*
 * Holds one device's register values and, for configuration instances, a second set of GUI
 * settings, and moves them between XML files, built-in defaults and a fixed 128-byte block. The
 * constructors decide eType from an argument or from the XML root, and eType then gates GUI
 * access, setValueGUI and the layout that save writes. Every value is kept as text, and
 * tryValidValue is the single per-register rule set used by setValue, tryValidAllValues,
 * setSpeedGUI and both byte conversions. bytesToData stages the values it reads and commits them
 * only when every field passed, while dataToBytes validates everything before packing. An input's
 * speed is the product of CFG_BASEFR and its CFG_DIVINn divider, and setSpeedGUI rebalances the
 * shared base across all four inputs.
 */
using Redas.All.ClassLibrary.Comunication;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Xml;

namespace VALSAVIK.CFiles
{
    /// <summary>
    /// Instances are built by one of three constructors and then changed in place through setters,
    /// copy helpers, setSpeedGUI and bytesToData. The getters hand out the live dictionaries and
    /// entries, so a caller's edits go straight into this state.
    /// </summary>
    public class CIC4XMLGUI
    {

      
        /// <summary>
        /// Length of the block that bytesToData accepts and dataToBytes returns; any other input
        /// length is rejected. The packed fields fill only offsets 0 to 43 (two bytes for
        /// CFG_RFUcc, sixteen for the key, five two-byte values and sixteen single bytes), so the
        /// rest of a produced block keeps its fill value of 255.
        /// </summary>
        public static uint iDataLength = 128u;

        /// <summary>
        /// getSpeedGUI maps the product CFG_DIVINn × CFG_BASEFR of 1, 8 and 64 to eQuick, eNormal
        /// and eSlow, and setSpeedGUI uses the same three products as its targets.
        /// </summary>
        public enum eSpeed
        {
            eSlow,
            eNormal,
            eQuick
        }


        /// <summary>
        /// Register values keyed by register. Most methods index it directly, so a register absent
        /// here makes those lookups throw KeyNotFoundException. The entries are shared objects, so
        /// changing a value through getData or getDataIC4 changes this instance.
        /// </summary>
        private Dictionary<eAllRegisters, CXMLData> dataIC4;         //dataIC4 of classIC4 variables
        /// <summary>
        /// GUI settings keyed by name. It stays null for data-type instances, for copies made by
        /// the copy constructor, and for a cfg file whose GUI node has no named Register, which is
        /// why the GUI accessors test for null.
        /// </summary>
        private Dictionary<string, CXMLDataGUI> dataCfgIC4;     //dataIC4 only for GUI this data isnt in IC4 module, is for little easy work with GUI.
        /// <summary>
        /// Only save takes this lock, so it serialises concurrent saves of one instance but no
        /// other member.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Set only in the constructors and read through ETypeFile; eNone never survives
        /// construction because each constructor either sets another value or throws.
        /// </summary>
        private eTypeFile eType = eTypeFile.eNone;

        /// <summary>
        /// eCfg instances carry both dictionaries and save under a CfgIC4 root; eData instances
        /// carry registers only and save under a DataIC4 root.
        /// </summary>
        public enum eTypeFile
        {
            eCfg,
            eData,
            eNone
        }

        /// <summary>
        /// Builds a configuration instance from built-in defaults: passing any value but eCfg
        /// throws, and then both dictionaries are created and filled through the ref overloads.
        /// </summary>
        public CIC4XMLGUI(eTypeFile ecfg)
        {
            if (!ecfg.Equals(eTypeFile.eCfg))
            {
                throw new Exception("Only cfg type.");
            }

            eType = ecfg;

            setData(ref dataIC4);
            setDataGUI(ref dataCfgIC4);
        }

        /// <summary>
        /// Loads an XML file and chooses its kind from its structure: a /CfgIC4/GUI node makes it a
        /// cfg file, otherwise a /DataIC4 root makes it a data file, and anything else throws. A
        /// missing file throws before any parsing.
        /// </summary>
        public CIC4XMLGUI(string fileXML)
        {
            if (!File.Exists(fileXML))
            {
                throw new Exception("File:" + fileXML + " not found.");
            }

            XmlDocument file = new XmlDocument();
            // XmlDocument.Load throws on unreadable or malformed XML; nothing here catches it, so
            // the exception reaches the caller.
            file.Load(fileXML);

            // The paths are absolute from the document root. A file whose root is CfgIC4 but that
            // has no GUI child falls through to the data check, which also fails, so the
            // constructor throws.
            XmlNode cfg = file.SelectSingleNode("/CfgIC4/GUI");

            // it's CFG file
            if (cfg != null)
            {
                eType = eTypeFile.eCfg;

                // A cfg file must also hold /CfgIC4/DataIC4. setData starts by reading FirstChild
                // of the node it receives, so without that node this constructor ends in a
                // NullReferenceException.
                setData(file.SelectSingleNode("/CfgIC4/DataIC4"), ref dataIC4);

                // GUI entries are read from the GUI node found above, and each register is paired
                // with its preceding comment as setDataGUI does it.
                setDataGUI(cfg, ref dataCfgIC4);
            }
            else
            {
                // check DATA FILE                     
                cfg = file.SelectSingleNode("/DataIC4");
                // Reached only when no GUI node exists; cfg now points at the data root or is
                // null.
                if (cfg != null)
                {
                    eType = eTypeFile.eData;
                }
                // the file is not CFG or DATA FILE
                if (eType.Equals(eTypeFile.eNone))
                {
                    // Thrown when neither root matched, because eType still holds eNone from its
                    // initializer.
                    throw new Exception("File " + fileXML + " not allowed!");
                }
                // process the DATA FILE
                setData(cfg, ref dataIC4);
            }
   
        }
        // copy constr
        public CIC4XMLGUI(CIC4XMLGUI IC4) {

            // The copy is always a data-type instance, even when the source is cfg, so it has no
            // GUI dictionary and saves without the GUI section.
            this.eType = eTypeFile.eData;
            this.dataIC4 = new Dictionary<eAllRegisters, CXMLData>();
            foreach (KeyValuePair<eAllRegisters, CXMLData> kam in IC4.dataIC4)
            {
                // Each entry is rebuilt as a new CXMLData from key, value and comment, so later
                // value changes on either instance do not reach the other. The source must have a
                // non-null dictionary.
                dataIC4.Add(kam.Key, new CXMLData(kam.Key, kam.Value.value, kam.Value.comment) );
            }

        }

        /// <summary>
        /// Returns the live GUI dictionary for cfg instances and null for any other kind, even when
        /// a dictionary exists.
        /// </summary>
        public Dictionary<string, CXMLDataGUI> getDataCfgIC4()
        {
            if (eType.Equals(eTypeFile.eCfg))
            {
                return (dataCfgIC4);
            }
            return null;
        }

        /// <summary>
        /// Returns the live register dictionary, not a copy, for every kind of instance.
        /// </summary>
        public Dictionary<eAllRegisters, CXMLData> getDataIC4()
        {
                return (dataIC4);
        }

        /// <summary>
        /// Default GUI settings: the braced block always assigns a fresh dictionary, so any
        /// previous contents of the passed variable are dropped before the seven fixed entries are
        /// added.
        /// </summary>
        private void setDataGUI(ref Dictionary<string, CXMLDataGUI> kam)
        {
            {
                kam = new Dictionary<string, CXMLDataGUI>();
            }

            kam.Add("lastLanguage", new CXMLDataGUI("lastLanguage", "en-GB", "Nastavení jazyka"));
            kam.Add("lastTab", new CXMLDataGUI("lastTab", "6", "Založka"));
            kam.Add("lastCom", new CXMLDataGUI("lastCom", "COM1", "posledni COM"));
            kam.Add("lastDataFolder", new CXMLDataGUI("lastDataFolder", "", "vybrany Data Folder"));
            kam.Add("maskCodeAES", new CXMLDataGUI("maskCodeAES", "000102030405060708090A0B0C0D0E0F", "mask AES for code AES"));
            kam.Add("lastResetInput", new CXMLDataGUI("lastResetInput", "3", "Posledni vybrany reset Input"));
            kam.Add("lastRFAdress", new CXMLDataGUI("lastRFAdress", "", "Posledni RF adresa"));
        }

        /// <summary>
        /// Reads GUI entries from the direct children of listData. A comment node sets the text
        /// remembered for the next Register element, and any Register element clears it, so a
        /// register with no comment right before it gets "". For example,
        /// &lt;!--a--&gt;&lt;Register name="x"&gt;1&lt;/Register&gt;&lt;Register
        /// name="y"&gt;2&lt;/Register&gt; yields x with comment "a" and y with "". Elements with
        /// other names leave the remembered comment in place.
        /// </summary>
        private void setDataGUI(XmlNode listData, ref Dictionary<string, CXMLDataGUI> kam)
        {
            XmlNode node = listData.FirstChild;
            string lastComment = "";

            while (node != null)
            {

                if (node.NodeType == XmlNodeType.Comment)
                {
                    lastComment = node.InnerText;
                }

                // check Register amd type is defined
                if (node.NodeType == XmlNodeType.Element && node.Name.Equals("Register"))
                {
                    if (node.Attributes["name"] != null)
                    {
                        // The dictionary is created lazily, only once a named Register appears, so
                        // a GUI node without one leaves the field null.
                        if (kam == null)
                        {
                            kam = new Dictionary<string, CXMLDataGUI>();
                        }

                        // Dictionary.Add throws on a repeated name, which aborts the constructor;
                        // the element's InnerText becomes the value unchanged.
                        kam.Add(node.Attributes["name"].Value, new CXMLDataGUI(node.Attributes["name"].Value, node.InnerText, lastComment) );
                    }

                    // Cleared even when the name attribute is absent, so a skipped Register still
                    // uses up the preceding comment.
                    lastComment = "";
                }

                node = node.NextSibling;
            }

        }

        /// <summary>
        /// Default register set: replaces the passed dictionary and adds 24 entries, one for each
        /// register that tryValidValue, the byte conversions and the speed logic index. With
        /// CFG_BASEFR 8, every CFG_DIVINn 1 and every CFG_INFLTn 1, getSpeedGUI reports eNormal for
        /// each input (8 × 1 = 8).
        /// </summary>
        private void setData(ref Dictionary<eAllRegisters, CXMLData> kam)
        {
                {
                    kam = new Dictionary<eAllRegisters, CXMLData>();
                }

            // Defaultni hodnoty
            kam.Add(eAllRegisters.CFG_RFUcc, new CXMLData(eAllRegisters.CFG_RFUcc, "645", "Ubat pri zatezi 100R"));
            // Stored with the registers but never packed into the byte block; dataToBytes only
            // reads it as a bool to decide whether the key comes from CFG_AESKEY or is derived
            // from the GUI maskCodeAES value.
            kam.Add(eAllRegisters.lastRandAESKey, new CXMLData(eAllRegisters.lastRandAESKey, "False", "Always randomly generate info this not data,is for cfg"));
            kam.Add(eAllRegisters.CFG_AESKEY, new CXMLData(eAllRegisters.CFG_AESKEY, "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF", "AES klic pro desifrovani dat"));
            kam.Add(eAllRegisters.CFG_WMBPER, new CXMLData(eAllRegisters.CFG_WMBPER, "65535", "Perioda vysilani WMBUS paketu v sekundach"));
            kam.Add(eAllRegisters.CFG_INSTME, new CXMLData(eAllRegisters.CFG_INSTME, "240", "Cas za ktery se samo ukonci kopirovani stavu vstupu na vstupni LED v instalacni procedure"));
            kam.Add(eAllRegisters.CFG_SHORT, new CXMLData(eAllRegisters.CFG_SHORT, "200", "Pomer napeti na vstupu ku napeti procesoru, pod ktere je nastavena chyba NAMUR"));
            kam.Add(eAllRegisters.CFG_BREAK, new CXMLData(eAllRegisters.CFG_BREAK, "750", "Pomer napeti na vstupu ku napeti procesoru, nad ktere je nastavena chyba NAMUR"));
            kam.Add(eAllRegisters.CFG_Utamp, new CXMLData(eAllRegisters.CFG_Utamp, "40", "Napeti na snimaci otevreni krytu, nad ktere je nastavena chyba snimace"));
            kam.Add(eAllRegisters.CFG_TAMP, new CXMLData(eAllRegisters.CFG_TAMP, "15", "Filtr pro snimac otevreni krytu, pocet po sobe jdoucich vzorku pro preklopeni hodnoty spinace"));
            kam.Add(eAllRegisters.CFG_CHGBAT, new CXMLData(eAllRegisters.CFG_CHGBAT, "120", "Cas za ktery se sama ukonci procedura vymeny baterie"));
            // The shared base that is multiplied by each CFG_DIVINn to give that input's speed
            // product; setSpeedGUI rewrites it together with the dividers.
            kam.Add(eAllRegisters.CFG_BASEFR, new CXMLData(eAllRegisters.CFG_BASEFR, "8", "Zakladni delicka pro rychlost obsluhy vstupu"));
            kam.Add(eAllRegisters.CFG_DIVIN1, new CXMLData(eAllRegisters.CFG_DIVIN1, "1", "Delicka pro rychlost obsluhy vstupu 1, deli frekvenci zakladni deličky"));
            kam.Add(eAllRegisters.CFG_DIVIN2, new CXMLData(eAllRegisters.CFG_DIVIN2, "1", "Delicka pro rychlost obsluhy vstupu 2, deli frekvenci zakladni deličky"));
            kam.Add(eAllRegisters.CFG_DIVIN3, new CXMLData(eAllRegisters.CFG_DIVIN3, "1", "Delicka pro rychlost obsluhy vstupu 3, deli frekvenci zakladni deličky"));
            kam.Add(eAllRegisters.CFG_DIVIN4, new CXMLData(eAllRegisters.CFG_DIVIN4, "1", "Delicka pro rychlost obsluhy vstupu 4, deli frekvenci zakladni deličky"));
            kam.Add(eAllRegisters.CFG_INFLT1, new CXMLData(eAllRegisters.CFG_INFLT1, "1", "Filtr pro vstup 1, pocet po sobe jdoucich vzorku pro preklopeni stavu vstupu"));
            kam.Add(eAllRegisters.CFG_INFLT2, new CXMLData(eAllRegisters.CFG_INFLT2, "1", "Filtr pro vstup 2, pocet po sobe jdoucich vzorku pro preklopeni stavu vstupu"));
            kam.Add(eAllRegisters.CFG_INFLT3, new CXMLData(eAllRegisters.CFG_INFLT3, "1", "Filtr pro vstup 3, pocet po sobe jdoucich vzorku pro preklopeni stavu vstupu"));
            kam.Add(eAllRegisters.CFG_INFLT4, new CXMLData(eAllRegisters.CFG_INFLT4, "1", "Filtr pro vstup 4, pocet po sobe jdoucich vzorku pro preklopeni stavu vstupu"));
            kam.Add(eAllRegisters.CFG_DIVNMR, new CXMLData(eAllRegisters.CFG_DIVNMR, "60", "Hodnota pro periodu pro obsluhu funkce ovlivneni NAMUR"));
            kam.Add(eAllRegisters.CFG_INX, new CXMLData(eAllRegisters.CFG_INX, "255", "Bitova promenna konfigurujici vlastnosti jednotlivych vstupu"));
            kam.Add(eAllRegisters.CFG_RISPWR, new CXMLData(eAllRegisters.CFG_RISPWR, "255", "Doba nabehu napeti na vstupech"));
            kam.Add(eAllRegisters.CFG_LEDS, new CXMLData(eAllRegisters.CFG_LEDS, "7", "Bitova promenne konfigurujici vlastnosti indikace pomoci LED"));
            kam.Add(eAllRegisters.CFG_MENU, new CXMLData(eAllRegisters.CFG_MENU, "7", "Bitova promenna konfigurujici vlastnosti tlacitkoveho MENU"));
        }

        /// <summary>
        /// Reads register entries the same way setDataGUI reads GUI entries, with the same comment
        /// pairing, lazy creation and exception on a repeated name.
        /// CIC4ariables.getEnumAllRegistersFromstring turns the name attribute into an
        /// eAllRegisters, and that value becomes both the key and the entry's Name, which writedata
        /// later writes back with ToString.
        /// </summary>
        private void setData(XmlNode listData, ref Dictionary<eAllRegisters, CXMLData> kam)
        {
            XmlNode node = listData.FirstChild;
            string lastComment = "";

            while (node != null)
            {

                if (node.NodeType == XmlNodeType.Comment)
                {
                    lastComment = node.InnerText;
                }

                // check Register amd type is defined
                if (node.NodeType == XmlNodeType.Element && node.Name.Equals("Register"))
                {
                    if (node.Attributes["name"] != null)
                    {
                        if (kam == null)
                        {
                            kam = new Dictionary<eAllRegisters, CXMLData>();
                        }

                        kam.Add(CIC4ariables.getEnumAllRegistersFromstring(node.Attributes["name"].Value),new CXMLData(CIC4ariables.getEnumAllRegistersFromstring(node.Attributes["name"].Value), node.InnerText, lastComment));
                    }

                    lastComment = "";
                }

                node = node.NextSibling;
            }
        }

        /// <summary>
        /// Writes the current state as XML and reports success as a bool, with any exception turned
        /// into false. A cfg instance produces CfgIC4 holding a GUI section followed by DataIC4,
        /// the layout the file constructor recognises as cfg, while a data instance produces
        /// DataIC4 as the root. An eNone instance returns false without touching the file.
        /// </summary>
        public bool save(string file)
        {
            lock (_syncRoot)
            {
                try
                {
                    if (ETypeFile == eTypeFile.eNone)
                    {
                        return false;
                    }

                    if (File.Exists(file))
                    {
                        // An existing file is deleted before the writer opens it, so after a
                        // failure later in this block the path holds either nothing or a partly
                        // written document.
                        File.Delete(file);
                    }

                    using XmlTextWriter xmlw = new XmlTextWriter(file, Encoding.UTF8);
                    // The writer is declared with using, so it is disposed when the try block
                    // ends, including on the early false returns and on exceptions.
                    xmlw.Formatting = Formatting.Indented;

                    xmlw.WriteStartDocument();

                    if (ETypeFile == eTypeFile.eCfg)
                    {
                        xmlw.WriteStartElement("CfgIC4");
                        xmlw.WriteStartElement("GUI");

                        // writedataGUI returns false instead of throwing. This covers a cfg
                        // instance whose GUI dictionary is null, because the foreach over it then
                        // fails inside that method's try.
                        if (!writedataGUI(xmlw, dataCfgIC4))
                        {
                            return false;
                        }
                        xmlw.WriteEndElement();
                    }

                    // For a cfg file this element nests inside CfgIC4 after GUI; for a data file
                    // it is the root.
                    xmlw.WriteStartElement("DataIC4");

                    if (!writedata(xmlw, dataIC4))
                    {
                        return false;
                    }

                    xmlw.WriteEndElement();
                    // WriteEndDocument closes every element still open, and that is what ends
                    // CfgIC4 in the cfg layout, since no explicit WriteEndElement is written for
                    // it.
                    xmlw.WriteEndDocument();
                    xmlw.Close();

                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pairs a register with a flag enum. It returns the register name held by CFG_INX,
        /// CFG_MENU or CFG_LEDS when data is that register and the runtime type of flag is that
        /// class's BITS enum, and UNKNOWN otherwise. Passing a struct that is not an enum throws
        /// ArgumentException.
        /// </summary>
        eAllRegisters isValidBits<U>(eAllRegisters data, U flag) where U : struct
        {
            if (!typeof(U).IsEnum)
            {
                throw new ArgumentException("U must be an enum type");
            }

            // flag is boxed here; after the enum check above the cast cannot yield null, and the
            // is patterns then test its exact enum type.
            Enum enumFlag = flag as Enum;

            if (data.Equals(eAllRegisters.CFG_INX) && enumFlag is CFG_INX.BITS)
            {
                return CFG_INX.name;
            }


            if (data.Equals(eAllRegisters.CFG_MENU) && enumFlag is CFG_MENU.BITS)
            {
                return CFG_MENU.name;
            }

            if (data.Equals(eAllRegisters.CFG_LEDS) && enumFlag is CFG_LEDS.BITS)
            {
                return CFG_LEDS.name;
            }

            return eAllRegisters.UNKNOWN;
        }

        /// <summary>
        ///  see CBits
        /// </summary>
        public bool unsetBinary<U>(eAllRegisters data, U flag) where U : struct
        {
            // Clears flag in the paired register through CBits. A register and enum that do not
            // pair throw ArgumentException instead of returning false, and true is returned
            // whenever CBits.Unset does not throw.
            eAllRegisters registers = isValidBits<U>(data, flag);

            if (registers == eAllRegisters.UNKNOWN)
            {
                throw new ArgumentException("Name class and Enum U is not compatible.");
            }

            // The entry is fetched by the paired register, so that register must be present or the
            // indexer throws.
            CXMLData cxml = dataIC4[registers];

            CBits.Unset<U>(ref cxml, flag);

            return true;
        }

        /// <summary>
        /// Tests flag in the paired register through CBits, with the same pairing rule and
        /// ArgumentException as unsetBinary; the stored entry itself is handed to CBits.IsSet.
        /// </summary>
        public bool isSetBinary<U>(eAllRegisters data, U flag) where U : struct
        {
            eAllRegisters registers = isValidBits<U>(data, flag);

            if (registers == eAllRegisters.UNKNOWN)
            {
                throw new ArgumentException("Name class and Enum U is not compatible.");
            }

            return CBits.IsSet<U>(dataIC4[registers], flag);
        }
        /// <summary>
        ///  see CBits
        /// </summary>
        public bool setBinary<U>(eAllRegisters data, U flag) where U : struct
        {
            // Sets flag in the paired register through CBits, in the same way unsetBinary clears
            // it, and returns true whenever no exception occurs.
            eAllRegisters registers = isValidBits<U>(data, flag);

            if (registers == eAllRegisters.UNKNOWN)
            {
                throw new ArgumentException("Name class and Enum U is not compatible.");
            }

            CXMLData cxml = dataIC4[registers];

            CBits.Set<U>(ref cxml, flag);

            return true;
        }

        /// <summary>
        /// Stores a GUI setting, and returns false without changing anything for data-type
        /// instances. An existing key gets only its value replaced and keeps its comment. A new key
        /// is added with the given comment, or with "nodef. comment" when the comment is empty. For
        /// example, setValueGUI("lastTab", "2", "x") on a default cfg instance changes the value of
        /// lastTab and ignores "x".
        /// </summary>
        public bool setValueGUI(string key , string value, string comment)
        {
            if (ETypeFile == eTypeFile.eData || ETypeFile == eTypeFile.eNone)
            {
                return false;
            }

            // A cfg instance loaded from a file whose GUI node had no named Register has a null
            // dictionary, so it is created on the first write.
            if (dataCfgIC4 == null)
            {
                dataCfgIC4 = new Dictionary<string, CXMLDataGUI>();
            }

            if (dataCfgIC4.ContainsKey(key))
            {
                dataCfgIC4[key].value = value;
            }
            else
            {
                // comment.Length is read only for new keys, so a null comment throws here but not
                // when an existing key is updated.
                dataCfgIC4.Add(key, new CXMLDataGUI(key, value, comment.Length == 0 ? "nodef. comment" : comment));
            }

            return true;
        }

        /// <summary>
        /// Returns the live entry, or null for an unknown register, so callers must check for null
        /// rather than catch an exception.
        /// </summary>
        public CXMLData getData(eAllRegisters name)
        {

            if (!dataIC4.ContainsKey(name))
            {
                return null;
            }

            return dataIC4[name];

        }

        /// <summary>
        /// Returns null both when no GUI dictionary exists and when the name is absent; unlike
        /// getDataCfgIC4 it does not check eType.
        /// </summary>
        public CXMLDataGUI getDataGUI(string name)
        {

            if (dataCfgIC4 == null || !dataCfgIC4.ContainsKey(name))
            {
                return null;
            }

            return dataCfgIC4[name];

        }

        /// <summary>
        /// Writes each GUI entry as an XML comment followed by a Register element with a name
        /// attribute and the value as text. setDataGUI pairs comments with registers in this same
        /// comment-then-element order when the file is read back, so loading a saved file restores
        /// the comments. Any exception from the writer or the dictionary becomes false.
        /// </summary>
        private bool writedataGUI(XmlTextWriter xmlw, Dictionary<string, CXMLDataGUI> data)
        {
            try
            {
                foreach (KeyValuePair<string, CXMLDataGUI> pair in data)
                {
                    xmlw.WriteComment(pair.Value.comment);

                    xmlw.WriteStartElement("Register");
                    xmlw.WriteAttributeString("name", pair.Value.name);
                    xmlw.WriteString(pair.Value.value);

                    xmlw.WriteEndElement();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes register entries in the same comment-then-element form, naming each by the text
        /// of its Name enum so setData can turn it back into the same register on load. Entries are
        /// written in dictionary enumeration order.
        /// </summary>
        private bool writedata(XmlTextWriter xmlw, Dictionary<eAllRegisters, CXMLData> data)
        {
            try
            {
                foreach (KeyValuePair<eAllRegisters, CXMLData> pair in data)
                {
                    xmlw.WriteComment(pair.Value.comment);

                    xmlw.WriteStartElement("Register");
                    xmlw.WriteAttributeString("name", pair.Value.Name.ToString());
                    xmlw.WriteString(pair.Value.value);

                    xmlw.WriteEndElement();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Converts hex text to bytes, two digits per byte: "0A1B" gives { 0x0A, 0x1B }. An odd
        /// number of characters throws, a string with any non-hex character returns null, and an
        /// empty string gives an empty array.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {


            if (hex.Length % 2 != 0)
            {
                throw new Exception("The binary key cannot have an odd number of digits");
            }

            if (!IsHexString(hex))
            {
                return null;
            }

            // Every even index starts a pair; Convert.ToByte with base 16 accepts both letter
            // cases, matching IsHexString.
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        /// <summary>
        /// Sets input ename to a target speed and returns null on success or the validation error
        /// object on failure. The target product is 1, 8 or 64. The shared CFG_BASEFR is lowered in
        /// steps of 8 until it suits every other input's current speed, the target divider becomes
        /// the target product ÷ base, and the other dividers are rescaled so their products stay
        /// the same. All new values are validated before any of them is written.
        /// </summary>
        public object setSpeedGUI(CIC4ariables.eCFG_DIVIN ename, eSpeed espeed)
        {

            object error = null;

            try
            {

                // The last character of the divider's name picks the matching filter, so
                // CFG_DIVIN3 selects CFG_INFLT3; this relies on the names ending in a single
                // digit.
                char lastCh = ename.ToString().Last();

                // get actual BASEFR
                uint actualBaseFr = ushort.Parse(dataIC4[eAllRegisters.CFG_BASEFR].value);

                // Current dividers of all four inputs, copied so they can be rescaled before
                // anything is written back.
                Dictionary<CIC4ariables.eCFG_DIVIN, ushort> listCFG_DIVIN = new Dictionary<CIC4ariables.eCFG_DIVIN, ushort>();

                // get actual list DIVI
                listCFG_DIVIN.Add(CIC4ariables.eCFG_DIVIN.CFG_DIVIN1, ushort.Parse(dataIC4[eAllRegisters.CFG_DIVIN1].value));
                listCFG_DIVIN.Add(CIC4ariables.eCFG_DIVIN.CFG_DIVIN2, ushort.Parse(dataIC4[eAllRegisters.CFG_DIVIN2].value));
                listCFG_DIVIN.Add(CIC4ariables.eCFG_DIVIN.CFG_DIVIN3, ushort.Parse(dataIC4[eAllRegisters.CFG_DIVIN3].value));
                listCFG_DIVIN.Add(CIC4ariables.eCFG_DIVIN.CFG_DIVIN4, ushort.Parse(dataIC4[eAllRegisters.CFG_DIVIN4].value));

                // list without ename
                if (listCFG_DIVIN.ContainsKey(ename)) {
                    // The target input is removed so that only the other inputs constrain the
                    // base; it is added back with its new divider later.
                    listCFG_DIVIN.Remove(ename);
                }

                // max speed , MAX_BASEFR
                uint maxCFGBasefrVal = 64;

                // default is SLOW
                uint initSpeedVal = 64;

                // default 
                uint FLT_name_val = 2;

                // default divider to divin, not change true divin
                ushort exactDivinVal = 1;

                // The target product is 1 for eQuick, 8 for eNormal and 64 for eSlow. The filter
                // value is 1 for eQuick and eNormal and stays at its default of 2 for eSlow.
                switch (espeed)
                {
                    case eSpeed.eQuick:
                        {
                            initSpeedVal = 1;
                            FLT_name_val = 1;
                            break;
                        }
                    case eSpeed.eNormal:
                        {
                            initSpeedVal = 8;
                            FLT_name_val = 1;
                            break;
                        }
                    case eSpeed.eSlow:
                        {
                            initSpeedVal = 64;
                            break;
                        }
                    default:
                        {
                            throw new Exception("Error setting eSpeed.");
                        }
                }
                

   

                // The base starts at the target product, which lets the target keep divider 1 when
                // no other input forces the base lower.
                maxCFGBasefrVal = initSpeedVal;

                // search max basefr in other divin
                maxCFGBasefr(listCFG_DIVIN, ref maxCFGBasefrVal);

                // I need up basefr
                if (maxCFGBasefrVal < initSpeedVal)
                {

                    // When the base had to drop, the target gets the rest of its product as its
                    // divider. A target of eSlow (64) with another input at eQuick forces base 1,
                    // giving divider 64 / 1 = 64. All values are powers of 8, so the float
                    // division is exact before the cast.
                    exactDivinVal = (ushort)(exactDivinVal * ((float)initSpeedVal / maxCFGBasefrVal));
                }

                // I need down basefr
                if (maxCFGBasefrVal > initSpeedVal)
                {
                    // maxCFGBasefr only ever divides the value, so the base can end up equal to
                    // the target product or below it, but not above it.
                    throw new Exception(" neco je spatne, sem to nesmi");
                }

                // if ( actualBaseFr == maxCFGBasefrVal ) -> calc only new divin 
                if (maxCFGBasefrVal != actualBaseFr)
                {
                    // for all divin at eName
                    foreach (CIC4ariables.eCFG_DIVIN key in listCFG_DIVIN.Keys.ToArray())
                    {
                        // overwrite all CFG_DIVIN-1 - 4
                        ushort exDiv = (ushort)(ushort.Parse(dataIC4[CIC4ariables.getEnumAllRegistersFromstring(key.ToString())].value) * (ushort)(actualBaseFr / maxCFGBasefrVal));
                        // Each other divider is rescaled so that divider × base stays unchanged. A
                        // base dropping from 8 to 1 turns an eNormal divider of 1 into 1 × (8 / 1)
                        // = 8, and a base rising from 1 to 8 turns an eSlow divider of 64 into 64
                        // / (8 / 1) = 8. When the base rises, the integer division in the line
                        // above gives 0, so this line replaces that result.
                        if (maxCFGBasefrVal > actualBaseFr)
                        {
                            exDiv = (ushort)(ushort.Parse(dataIC4[CIC4ariables.getEnumAllRegistersFromstring(key.ToString())].value) / (ushort)(maxCFGBasefrVal / actualBaseFr));
                        }

                        // check new value
                        if (!tryValidValue(CIC4ariables.getEnumAllRegistersFromstring(key.ToString()), exDiv.ToString(), out error, null, eUsersControls.eError))
                        {

                            // Returning here leaves dataIC4 untouched, because every write in this
                            // branch comes after all the validations.
                            return error;
                        }

                        // when success write to list listCFG_DIVIN
                        listCFG_DIVIN[key] = exDiv;

                    }//foreach
                     // new eName div

                    // check new value
                    if (!tryValidValue(CIC4ariables.getEnumAllRegistersFromstring(ename.ToString()), exactDivinVal.ToString(), out error, null, eUsersControls.eError))
                    {
                        return error;
                    }
                    // The target input rejoins the list with its new divider so that the write
                    // loop below stores all four.
                    listCFG_DIVIN.Add(ename, exactDivinVal);

                    // BASERF only if other divi changes
                    //   (ename speed is different)

                    // check new MAX_BASEFR this because otheres divin is not actual data, if is updated
                    if (!tryValidValue(eAllRegisters.CFG_BASEFR, maxCFGBasefrVal.ToString(), out error, null, eUsersControls.eError))
                    {
                        return error;
                    }

                    // wite to data IC4
                    dataIC4[eAllRegisters.CFG_BASEFR].value = maxCFGBasefrVal.ToString();
                    // set INFLT_name filter
                    dataIC4[CIC4ariables.getEnumAllRegistersFromstring("CFG_INFLT" + lastCh.ToString())].value = FLT_name_val.ToString();

                    // write to IC all changes in CFG_DIV one by one 
                    foreach (var data in listCFG_DIVIN)
                    {
                        dataIC4[CIC4ariables.getEnumAllRegistersFromstring(data.Key.ToString())].value = data.Value.ToString();
                    }

                    return null;
                }
                else
                {
                    // ? maxCFGBasefrVal == actualBaseFr

                    if (!tryValidValue(CIC4ariables.getEnumAllRegistersFromstring(ename.ToString()), exactDivinVal.ToString(), out error, null, eUsersControls.eError))
                    {
                        return error;
                    }

                    dataIC4[CIC4ariables.getEnumAllRegistersFromstring(ename.ToString())].value = exactDivinVal.ToString();
                    dataIC4[CIC4ariables.getEnumAllRegistersFromstring("CFG_INFLT" + lastCh.ToString())].value = FLT_name_val.ToString();
                }
                return null;
            }
            catch (Exception ex) {
                // Any failure, including a parse error on a stored value or an exception from
                // getSpeedGUI, is rethrown as a plain Exception carrying only the original
                // message, so the original exception type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Lowers maxBas by factors of 8 until isValidBasefr accepts it for every input in list.
        /// When one input rejects the current value, the method divides and recurses over the whole
        /// list, and the outer loop then continues with the lowered value for the remaining inputs.
        /// Starting from 64 with an eQuick input, the value goes 64 → 8 → 1. Reaching 1 while an
        /// input still rejects it throws.
        /// </summary>
        private void maxCFGBasefr(Dictionary<CIC4ariables.eCFG_DIVIN, ushort> list, ref uint maxBas)
        {

            foreach (KeyValuePair<CIC4ariables.eCFG_DIVIN, ushort> aItem in list)
            {

                if (!isValidBasefr(aItem.Key, maxBas ))
                {
                    if (maxBas == 1)
                    {
                        throw new Exception("maxCFGBasefr");
                    }

                    maxBas = maxBas / 8;
                    // recurance call
                    maxCFGBasefr(list, ref maxBas);
                }
            }
        }


        /// <summary>
        /// A base suits an input only if it divides that input's current product, so the input can
        /// keep its speed with a whole divider: eQuick allows base 1, eNormal allows 1 or 8, and
        /// eSlow allows 1, 8 or 64. The input's current speed comes from getSpeedGUI, which may
        /// throw for inconsistent stored values.
        /// </summary>
        private bool isValidBasefr(CIC4ariables.eCFG_DIVIN ename, uint maxBasefr) {

            switch (getSpeedGUI(ename)) {
                case eSpeed.eQuick: {
                        if (maxBasefr == 1)
                        {
                            return true;
                        }
                        break;
                    }
                case eSpeed.eNormal: {
                        if (maxBasefr == 1 || maxBasefr == 8)
                        {
                            return true;
                        }
                        break;
                    }
                 case eSpeed.eSlow: {
                        if (maxBasefr == 1 || maxBasefr == 8 || maxBasefr == 64)
                        {
                            return true;
                        }
                        break;
                    }
                default: {
                        // Reached only for a value outside the three eSpeed members.
                        throw new Exception("isValidBasefr:" + ename.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Derives an input's current speed from stored values. Its filter must be 1 or 2, and its
        /// divider × CFG_BASEFR must be 1, 8 or 64, or the method throws. For example, CFG_BASEFR 8
        /// with CFG_DIVIN2 8 gives 64, so CFG_DIVIN2 reports eSlow, while CFG_BASEFR 8 with
        /// CFG_DIVIN2 2 gives 16 and throws.
        /// </summary>
        public eSpeed getSpeedGUI(CIC4ariables.eCFG_DIVIN ename)
        {
            // The filter register is found from the divider's last digit, as in setSpeedGUI.
            eAllRegisters FLT_name = CIC4ariables.getEnumAllRegistersFromstring("CFG_INFLT" + ename.ToString().Last().ToString());

            ushort DIVIN_name = ushort.Parse(dataIC4[CIC4ariables.getEnumAllRegistersFromstring(ename.ToString())].value);
            ushort BASEFR = ushort.Parse(dataIC4[eAllRegisters.CFG_BASEFR].value);

            // The message is built before the checks so it can report the filter value that
            // failed.
            string error = "Setting error:" + FLT_name.ToString() + ":" + dataIC4[FLT_name].value + " ->" + ename.ToString() + " x " + eAllRegisters.CFG_BASEFR.ToString();

            // This range is narrower than the 0 to 254 that tryValidValue accepts for filters, so
            // a stored filter of 0 or 3 passes validation but makes this method throw.
            if (ushort.Parse(dataIC4[FLT_name].value) < 1 || ushort.Parse(dataIC4[FLT_name].value) > 2)
            {
                throw new Exception(error);
            }

            // Both ushort operands are promoted to int, so the product cannot overflow; 1, 8 and
            // 64 are the only accepted results.
            switch (DIVIN_name * BASEFR)
            {

                case 1: {

                        return eSpeed.eQuick;
                    }

                case 8: {

                        return eSpeed.eNormal;
                    }
                case 64: {

                        return eSpeed.eSlow;
                    }
            }

            throw new Exception("Setting error:" + ename.ToString() + " x " + eAllRegisters.CFG_BASEFR.ToString());
        }


        /// <summary>
        /// Checks one register value against its rule and reports success as a bool. On failure,
        /// error receives an error object built from the register, the bounds, errUI and page. The
        /// rules form one else-if chain keyed by register, so at most one branch runs. A register
        /// outside the chain, or any exception, returns false with error left null.
        /// </summary>
        public bool tryValidValue(eAllRegisters name, string value, out object error, UIElement errUI, eUsersControls page)
        {

            error = null;

            try
            {
                // Scratch outputs for TryParse; when parsing fails they hold 0, and that 0 is the
                // value passed to the error objects.
                ushort convChk16;
                byte convChk8;
                bool convChBool;

                // RFU comp [10b]

                if (name.Equals(eAllRegisters.CFG_RFUcc))
                {
                    // Ten-bit range: any ushort from 0 to 1023 passes, while "1024", "-1" and
                    // "abc" all fail.
                    if (!ushort.TryParse(value, out convChk16) || convChk16 > 1023)
                    {
                        error = new CErrorNumberConvers(name, convChk16.ToString(), "0", "1023", null, errUI, page);
                        return false;
                    }

                }
                else

                // RAND AES KEY  [bool]
                if (name.Equals(eAllRegisters.lastRandAESKey))
                {
                    // bool.TryParse accepts "True" or "False" in any letter case and with
                    // surrounding whitespace, so "true" passes but "1" fails.
                    if (!bool.TryParse(value, out convChBool ))
                    {
                        error = new CErrorBoolConvers(name, value, errUI, page);
                        return false;
                    }
                    
                }
                else

                // AES KEY
                if (name.Equals(eAllRegisters.CFG_AESKEY))
                {
                    // Exactly 32 hexadecimal digits in either letter case, which StringToByteArray
                    // later turns into 16 bytes.
                    if (value.Length != 32 || !IsHexString(value))
                    {
                        // nebudu kontrlovat error pointer po tomhle
                        error = new CErrorStringConvers(name, value, 32, 32, CErrorStringConvers.typStr.eHex, errUI, page);
                        return false;
                    }

                }
                else

                // WMBPER CFG_INSTME [1-65535] [10b]
                if (name.Equals(eAllRegisters.CFG_WMBPER) || name.Equals(eAllRegisters.CFG_INSTME))
                {
                    // Any text that parses as a ushort passes, which covers 0 to 65535; negative
                    // text and text above 65535 fail the parse.
                    if (!ushort.TryParse(value, out convChk16) || convChk16 > 65535)
                    {
                        error = new CErrorNumberConvers(name, convChk16.ToString(), "0", "65535", null, errUI, page);
                        return false;
                    }

                }
                else
                // Unsigned short [50, 800] [10b] -> arg1 = supply voltage(24B) NAMUR
                if (name.Equals(eAllRegisters.CFG_SHORT) || name.Equals(eAllRegisters.CFG_BREAK))
                {
                    // Both thresholds are inclusive, so 50 to 800 passes while "49" and "801"
                    // fail.
                    if (!ushort.TryParse(value, out convChk16) || convChk16 < 50 || convChk16 > 800)
                    {
                        error = new CErrorNumberConvers(name, convChk16.ToString(), "50", "800", null, errUI, page);
                        return false;
                    }

                }
                else
                // Unsigned short [10, 800] [10b] -> arg1
                if (name.Equals(eAllRegisters.CFG_Utamp))
                {
                    // Accepts 10 to 800 inclusive.
                    if (!ushort.TryParse(value, out convChk16) || convChk16 < 10 || convChk16 > 800)
                    {
                        error = new CErrorNumberConvers(name, convChk16.ToString(), "10", "800", null, errUI, page);
                        return false;
                    }

                }
                else


                // Unsigned chars [0],[1,3,7,15] CFG_TAMP  [10b] -> arg1
                if (name.Equals(eAllRegisters.CFG_TAMP))
                {
                    // Only these five values pass. "2" parses as a byte but is rejected because it
                    // is not in the list, and the list is also handed to the error object.
                    List<string> allowedTAMP = new List<string> { "0", "1", "3", "7", "15" };

                    if (!byte.TryParse(value, out convChk8) || !allowedTAMP.Contains(convChk8.ToString()))
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "0", "15", allowedTAMP, errUI, page);
                        return false;
                    }

                }
                else

                // CHGBAT BASEFR DIVNMR DIVIN1 DIVIN2 DIVIN3 DIVIN4  [1,255]
                if (name.Equals(eAllRegisters.CFG_CHGBAT) || name.Equals(eAllRegisters.CFG_BASEFR) || name.Equals(eAllRegisters.CFG_DIVNMR) || name.Equals(eAllRegisters.CFG_DIVIN1) || name.Equals(eAllRegisters.CFG_DIVIN2) || name.Equals(eAllRegisters.CFG_DIVIN3) || name.Equals(eAllRegisters.CFG_DIVIN4))
                {
                    // Accepts 1 to 255: 0 is rejected, and anything above 255 already fails to
                    // parse as a byte. These registers include CFG_BASEFR and the four dividers
                    // used by the speed logic.
                    if ( ! byte.TryParse(value, out convChk8) || convChk8 > 255 || convChk8 < 1)
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "1", "255", null, errUI, page);
                        return false;
                    }

                }
                else

                // FLT1 FLT2 FLT3 FLT4
                if (name.Equals(eAllRegisters.CFG_INFLT1) || name.Equals(eAllRegisters.CFG_INFLT2) || name.Equals(eAllRegisters.CFG_INFLT3) || name.Equals(eAllRegisters.CFG_INFLT4))
                {
                    // Accepts 0 to 254, so a byte of 255 is rejected.
                    if (! byte.TryParse(value, out convChk8) || convChk8 < 0 || convChk8 > 254 )
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "0", "254", null, errUI, page);
                        return false;
                    }

                }
                else

                // Unsigned chars [0,255] [1B] -> INX
                if (name.Equals(eAllRegisters.CFG_INX))
                {
                    // Any text that parses as a byte, from 0 to 255, passes.
                    if (!byte.TryParse(value, out convChk8) )
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "0", "255", null, errUI, page);
                        return false;
                    }
                }
                else
                // Unsigned chars 1 2 3 4 [5,10] 255 [1B] -> CFG_RISPWR
                if (name.Equals(eAllRegisters.CFG_RISPWR))
                {
                    List<string> allowedRISPWR = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "255" };

                    // Accepts 1 to 10 and 255, so "11" and "254" fail while "255" passes.
                    if (!byte.TryParse(value, out convChk8) || convChk8 < 1 || (convChk8 > 10 && convChk8 < 255))
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "1", "255", allowedRISPWR, errUI, page);
                        return false;
                    }

                }
                else
                // CFG_LEDS CFG_MENU 
                if (name.Equals(eAllRegisters.CFG_LEDS) || name.Equals(eAllRegisters.CFG_MENU))
                {
                    // Any byte value passes for both registers.
                    if (!byte.TryParse(value, out convChk8))
                    {
                        error = new CErrorNumberConvers(name, convChk8.ToString(), "0", "7", null, errUI, page);
                        return false;
                    }
                }
                else
                {
                    // nikdy se tu nemuze dostat
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates and then stores one register value. An unknown register throws, an invalid
        /// value returns the error object and leaves the stored value as it was, and success
        /// returns null. No eType check is made, so data and cfg instances both accept it.
        /// </summary>
        public object setValue(eAllRegisters name, string value, UIElement errUI, eUsersControls page)
        {


            if (!dataIC4.ContainsKey(name))
            {
                throw new Exception("Unknown variable " + name.ToString());
            }

            object error;
            // error is set to an error object only when this call fails.
            if (!tryValidValue(name, value, out error, errUI, page))
            {
                return (error);
            }

                dataIC4[name].value = value;

            return null;
        }

        /// <summary>
        /// Case-insensitive check that every character is 0-9 or A-F; an empty string returns true,
        /// and a null string throws on ToUpper.
        /// </summary>
        public static bool IsHexString(string value)
        {
            string hexChar = "0123456789ABCDEF";
            string hexString = value.ToUpper();

            for (int i = 0; i < hexString.Length; i++)
            {
                char aChar = hexString[i];

                if (!hexChar.Contains(aChar)) return false;
            }

            return true;
        }

        /// <summary>
        /// Validates every register of this instance against the matching value in data and returns
        /// all the error objects, or null when there are none. Keys come from this instance's
        /// dictionary while values come from data, so data must contain each of those keys or the
        /// indexer throws. Unlike bytesToData, this also checks lastRandAESKey as a bool.
        /// </summary>
        public List<object> tryValidAllValues(Dictionary<eAllRegisters, CXMLData> data)
        {
            List<object> errlist = new List<object>();
            object error;

            // GUI Catched before it come here

            foreach (eAllRegisters name in dataIC4.Keys)
            {
                if (!tryValidValue(name, data[name].value, out error, null, eUsersControls.eError)) // pokud chce uzivatel opustit okno s ulozenim vysledku do CFG
                {
                    // if is more than one error
                    errlist.Add(error);
                }
            }
            if (errlist.Count != 0)
            {
                return (errlist);
            }

            return null;
        }


        // Pamatovat si ze Byte tam byl a ted je ToInt16 ,
        // ale nevim jestli to takto nefunguej spravne kvuli
        // rozpoznavani MSB,LSB (zjistil jsem ze ne)
        private byte[] getBytes(byte[] b) {

            // Puts a two-byte value into little-endian order whatever the host: on a big-endian
            // machine the array is reversed in place and returned, so the caller's array is
            // changed. 645 is 0x0285 and leaves as { 0x85, 0x02 }. The same call serves both
            // directions, because reversing twice restores the order. Null or empty input throws.
            if (b == null || (b.Length == 0)) {
                throw new Exception("getBytes(b[]), b[]==null");
            }

            if (!BitConverter.IsLittleEndian)
                Array.Reverse(b);

            return b;
        }



        /// <summary>
        /// Turns a received block into register values. Fields are read in a fixed order from
        /// offset 0, each converted to text and validated with tryValidValue. Valid values are
        /// staged in checkDataIC4 with this instance's existing comments, and invalid ones add an
        /// error to errList. Only when every field passed are the staged values copied into
        /// dataIC4, so a block with one bad field changes nothing. lastRandAESKey is not part of
        /// the block and keeps its value. Any exception returns false, with errList holding the
        /// errors gathered so far.
        /// </summary>
        public bool bytesToData(byte[] bytes, out List<object> errList)
        {

            errList = new List<object>();

            try {

                // A null bytes array also throws here, and the catch turns that into false.
                if (bytes.Length != iDataLength)
                {
                    throw new ArgumentException("Length error data.");
                }

                object error;

                byte[] chkVal16 = new byte[2];
                byte[] chkVal16x8 = new byte[16];

                Dictionary<eAllRegisters, CXMLData> checkDataIC4 = new Dictionary<eAllRegisters, CXMLData>();

                int ib = 0;

                // Offset 0 holds the two-byte CFG_RFUcc value.
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length); 

                string value;


                // RFU comp [dta, table:0]
                // Unsigned short CFG_RFUcc
                value = BitConverter.ToInt16(getBytes(chkVal16), 0).ToString();

                // This field is read as a signed Int16, so a raw value of 32768 or more becomes
                // negative and fails the ushort rule; { 0x85, 0x02 } gives "645".
                if (!tryValidValue(eAllRegisters.CFG_RFUcc, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_RFUcc, new CXMLData(eAllRegisters.CFG_RFUcc, value, dataIC4[eAllRegisters.CFG_RFUcc].comment));
                }
                // ib is the running offset, which advances by 2 for each two-byte value and by 1
                // for each single byte.
                ib += 2 ;

                // [dta, table:2]
                // CFG_AESKEY
                Array.Copy(bytes, ib, chkVal16x8, 0, chkVal16x8.Length);

                // CStatic.ByteArrayToHexString turns the sixteen key bytes into text, and that
                // text must pass the 32-hex-digit rule for CFG_AESKEY.
                value = CStatic.ByteArrayToHexString(chkVal16x8);

                
                // Errors for this field are tagged with ePanelGeneralConfig rather than eError, as
                // are errors for CFG_WMBPER, and that is the page passed to the error object.
                if (!tryValidValue(eAllRegisters.CFG_AESKEY, value, out error, null, eUsersControls.ePanelGeneralConfig)) //cfg_ID ePanelGeneralConfig
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_AESKEY, new CXMLData(eAllRegisters.CFG_AESKEY, value, dataIC4[eAllRegisters.CFG_AESKEY].comment));
                }
                // The key spans offsets 2 to 17, so CFG_WMBPER starts at 18.
                ib += 16;

                // [dta, table:50]
                // Unsigned short CFG_WMBPER
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length);

                // Unlike CFG_RFUcc, the remaining two-byte fields are read unsigned, giving 0 to
                // 65535.
                value = BitConverter.ToUInt16(getBytes(chkVal16), 0).ToString();

                if (!tryValidValue(eAllRegisters.CFG_WMBPER, value, out error, null, eUsersControls.ePanelGeneralConfig))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_WMBPER, new CXMLData(eAllRegisters.CFG_WMBPER, value, dataIC4[eAllRegisters.CFG_WMBPER].comment));
                }
                ib += 2;

                // [dta, table:52]
                // Unsigned short CFG_INSTME
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length);

                value = BitConverter.ToUInt16(getBytes(chkVal16), 0).ToString();

                if (!tryValidValue(eAllRegisters.CFG_INSTME, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INSTME, new CXMLData(eAllRegisters.CFG_INSTME, value, dataIC4[eAllRegisters.CFG_INSTME].comment));
                }
                ib += 2;

                // [dta, table:54]
                // Unsigned short CFG_SHORT
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length);

                value = BitConverter.ToUInt16(getBytes(chkVal16), 0).ToString();

                if (!tryValidValue(eAllRegisters.CFG_SHORT, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_SHORT, new CXMLData(eAllRegisters.CFG_SHORT, value, dataIC4[eAllRegisters.CFG_SHORT].comment));
                }
                ib += 2;

                // [dta, table:56]
                // Unsigned short CFG_BREAK
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length);

                value = BitConverter.ToUInt16(getBytes(chkVal16), 0).ToString();

                if (!tryValidValue(eAllRegisters.CFG_BREAK, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_BREAK, new CXMLData(eAllRegisters.CFG_BREAK, value, dataIC4[eAllRegisters.CFG_BREAK].comment));
                }
                ib += 2;

                
                // [dta, table:58]
                // Unsigned short CFG_Utamp
                Array.Copy(bytes, ib, chkVal16, 0, chkVal16.Length);

                value = BitConverter.ToUInt16(getBytes(chkVal16), 0).ToString();

                if (!tryValidValue(eAllRegisters.CFG_Utamp, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_Utamp, new CXMLData(eAllRegisters.CFG_Utamp, value, dataIC4[eAllRegisters.CFG_Utamp].comment));
                }
                ib += 2;
                
                // [dta, table:60]
                // Unsigned CFG_TAMP
                uint chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_TAMP, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_TAMP, new CXMLData(eAllRegisters.CFG_TAMP, value, dataIC4[eAllRegisters.CFG_TAMP].comment));
                }
                ib ++;
                
                // [dta, table:61]
                // Unsigned CFG_CHGBAT
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_CHGBAT, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_CHGBAT, new CXMLData(eAllRegisters.CFG_CHGBAT, value, dataIC4[eAllRegisters.CFG_CHGBAT].comment));
                }
                ib ++;

                // [dta, table:62]
                // Unsigned CFG_BASEFR
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                // Only the [1,255] rule is applied to the base and the dividers here; getSpeedGUI
                // later also requires each divider × base to be 1, 8 or 64.
                if (!tryValidValue(eAllRegisters.CFG_BASEFR, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_BASEFR, new CXMLData(eAllRegisters.CFG_BASEFR, value, dataIC4[eAllRegisters.CFG_BASEFR].comment));
                }
                ib ++;

                // [dta, table:63]
                // Unsigned CFG_DIVIN1
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_DIVIN1, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_DIVIN1, new CXMLData(eAllRegisters.CFG_DIVIN1, value, dataIC4[eAllRegisters.CFG_DIVIN1].comment));
                }
                ib ++;

                // [dta, table:64]
                // Unsigned CFG_DIVIN2
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_DIVIN2, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_DIVIN2, new CXMLData(eAllRegisters.CFG_DIVIN2, value, dataIC4[eAllRegisters.CFG_DIVIN2].comment));
                }
                ib ++;

                // [dta, table:65]
                // Unsigned CFG_DIVIN3
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_DIVIN3, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_DIVIN3, new CXMLData(eAllRegisters.CFG_DIVIN3, value, dataIC4[eAllRegisters.CFG_DIVIN3].comment));
                }
                ib ++;

                // [dta, table:66]
                // Unsigned CFG_DIVIN4
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_DIVIN4, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_DIVIN4, new CXMLData(eAllRegisters.CFG_DIVIN4, value, dataIC4[eAllRegisters.CFG_DIVIN4].comment));
                }
                ib ++;

                // [dta, table:67]
                // Unsigned CFG_INFLT1
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_INFLT1, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INFLT1, new CXMLData(eAllRegisters.CFG_INFLT1, value, dataIC4[eAllRegisters.CFG_INFLT1].comment));
                }
                ib ++;

                // [dta, table:68]
                // Unsigned CFG_INFLT2
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_INFLT2, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INFLT2, new CXMLData(eAllRegisters.CFG_INFLT2, value, dataIC4[eAllRegisters.CFG_INFLT2].comment));
                }
                ib ++;

                // [dta, table:69]
                // Unsigned CFG_INFLT3
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_INFLT3, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INFLT3, new CXMLData(eAllRegisters.CFG_INFLT3, value, dataIC4[eAllRegisters.CFG_INFLT3].comment));
                }
                ib ++;

                // [dta, table:70]
                // Unsigned CFG_INFLT4
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_INFLT4, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INFLT4, new CXMLData(eAllRegisters.CFG_INFLT4, value, dataIC4[eAllRegisters.CFG_INFLT4].comment));
                }
                ib ++;

                // [dta, table:71]
                // Unsigned CFG_DIVNMR
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_DIVNMR, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_DIVNMR, new CXMLData(eAllRegisters.CFG_DIVNMR, value, dataIC4[eAllRegisters.CFG_DIVNMR].comment));
                }
                ib ++;

                // INX
                // Unsigned CFG_INX
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_INX, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_INX, new CXMLData(eAllRegisters.CFG_INX, value, dataIC4[eAllRegisters.CFG_INX].comment));
                }
                ib ++;

                // CFG_RISPWR
                // Unsigned CFG_RISPWR
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_RISPWR, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_RISPWR, new CXMLData(eAllRegisters.CFG_RISPWR, value, dataIC4[eAllRegisters.CFG_RISPWR].comment));
                }
                ib ++;

                // LEDS
                // Unsigned CFG_LEDS
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_LEDS, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_LEDS, new CXMLData(eAllRegisters.CFG_LEDS, value, dataIC4[eAllRegisters.CFG_LEDS].comment));
                }
                ib ++;

                // [dta, table:75]
                // Unsigned CFG_MENU
                chkVal8 = bytes[ib];

                value = chkVal8.ToString();

                if (!tryValidValue(eAllRegisters.CFG_MENU, value, out error, null, eUsersControls.eError))
                {
                    errList.Add(error);
                }
                else
                {
                    checkDataIC4.Add(eAllRegisters.CFG_MENU, new CXMLData(eAllRegisters.CFG_MENU, value, dataIC4[eAllRegisters.CFG_MENU].comment));
                }


                // Any rejected field stops here, before dataIC4 is touched.
                if (errList.Count > 0)
                {
                    return false;
                }
                // all check are successful

                foreach (eAllRegisters aRr in checkDataIC4.Keys)
                {

                    // Every staged register must already exist in dataIC4.
                    if (!dataIC4.ContainsKey(aRr))
                    {
                        throw new Exception("Key '" + aRr.ToString() + "' isnt contain dataIC4[]");
                    }

                    // Only the value is copied, so each existing entry keeps its own object and
                    // comment.
                    dataIC4[aRr].value = checkDataIC4[aRr].value;
                }


                return true;

            }
            catch (Exception) {
                return false;
            }
        }


        /// <summary>
        /// Packs the register values into an iDataLength block in the order bytesToData reads them.
        /// All values are validated first, and errors come back in errList with a null result. When
        /// lastRandAESKey is true, CStatic.getCodeAESKey derives the key from the GUI maskCodeAES
        /// value and adr, and that key is also returned in resCodeAES; otherwise the stored
        /// CFG_AESKEY is used and resCodeAES stays null. Any exception returns null with both out
        /// values null.
        /// </summary>
        public byte[] dataToBytes(out List<object> errList, uint adr, out string resCodeAES)
        {

            try
            {
                resCodeAES = null;

                byte[] chkVal16;

                // Prefilled with 255, so offsets 44 onward, which no field uses, leave as 255.
                byte[] bytes = Enumerable.Repeat((byte)255, (int)iDataLength).ToArray();
                int i = 0;


                // null means every register present passed, including lastRandAESKey as a bool and
                // CFG_AESKEY as 32 hex digits.
                errList = tryValidAllValues(dataIC4);

                if (errList != null)
                {
                    return null;
                }

                // RFU comp [dta, table:0]
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_RFUcc].value));
                // BitConverter gives host order and getBytes makes it little-endian, so 645 lands
                // as 0x85 at offset 0 and 0x02 at offset 1.
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);


                bool resRAND = false;

                // Parsed again to get the flag's value; the validation above already required it
                // to be a bool.
                if (!bool.TryParse(dataIC4[eAllRegisters.lastRandAESKey].value, out resRAND))
                {
                    string valKe = dataIC4[eAllRegisters.lastRandAESKey].value;
                    errList.Add(new CErrorBoolConvers(eAllRegisters.lastRandAESKey, valKe == null ? "unknown" : valKe, null, eUsersControls.eError));
                    return null;
                }

                i += 2;
                // yet! I'm in 128 Bytes size

                // [dta, table:2]
                // CFG_AESKEY
                string chkValx8;

                // control IF RAND KEY ! 
                chkValx8 = dataIC4[eAllRegisters.CFG_AESKEY].value;
                if (resRAND)
                {
                    // Data-type instances normally have no GUI dictionary, so they cannot use a
                    // derived key and return null with this error.
                    if (dataCfgIC4 == null || !dataCfgIC4.ContainsKey("maskCodeAES"))
                    {
                        if (errList == null)
                        {
                            errList = new List<object>();
                        }

                        errList.Add(new CErrorStringConvers("maskCodeAES", "unknown", 0, 0, CErrorStringConvers.typStr.eAscii,null,eUsersControls.eError));
                        return null;
                    }

                    // Both the packed key and resCodeAES get the derived value, so the caller
                    // learns which key was written.
                    chkValx8 = resCodeAES = CStatic.getCodeAESKey(dataCfgIC4["maskCodeAES"].value, adr);
                }

                // chkVal16 is reused for the key bytes. StringToByteArray returns null for non-hex
                // text and throws for an odd length, and the catch handles the throw.
                chkVal16 = StringToByteArray(chkValx8);
                if (chkVal16 == null)
                {
                    return null;
                }

                // The whole converted key is copied, which is 16 bytes for a 32-digit key, and the
                // offset then moves to 18.
                Array.Copy(chkVal16, 0, bytes, i, chkVal16.Length);
                i += 16;

                // [dta, table:50]
                // CFG_WMBPER
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_WMBPER].value));
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);
                i += 2;

                // [dta, table:52]
                // CFG_INSTME
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_INSTME].value));
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);
                i += 2;

                // [dta, table:54]
                // CFG_SHORT
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_SHORT].value));
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);
                i += 2;

                // [dta, table:56]
                // CFG_BREAK
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_BREAK].value));
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);
                i += 2;

                // [dta, table:58]
                // CFG_Utamp
                chkVal16 = BitConverter.GetBytes(ushort.Parse(dataIC4[eAllRegisters.CFG_Utamp].value));
                Array.Copy(getBytes(chkVal16), 0, bytes, i, 2);
                i += 2;

                // [dta, table:60]
                // CFG_TAMP
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_TAMP].value);
                i++;

                // [dta, table:61]
                // CFG_CHGBAT
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_CHGBAT].value);
                i ++ ;

                // [dta, table:62]
                // CFG_BASEFR
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_BASEFR].value);
                i ++ ;

                // [dta, table:63]
                // CFG_DIVIN1
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_DIVIN1].value);
                i ++ ;

                // [dta, table:64]
                // CFG_DIVIN2
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_DIVIN2].value);
                i ++ ;

                // [dta, table:65]
                // CFG_DIVIN3
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_DIVIN3].value);
                i ++ ;

                // [dta, table:66]
                // CFG_DIVIN4
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_DIVIN4].value);
                i ++ ;

                // [dta, table:67]
                // CFG_INFLT1
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_INFLT1].value);
                i ++ ;

                // [dta, table:68]
                // CFG_INFLT2
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_INFLT2].value);
                i ++ ;

                // [dta, table:69]
                // CFG_INFLT3
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_INFLT3].value);
                i ++ ;

                // [dta, table:70]
                // CFG_INFLT4
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_INFLT4].value);
                i ++ ;

                // CFG_DIVNMR
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_DIVNMR].value);
                i ++ ;

                // CFG_INX
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_INX].value);
                i ++ ;

                // CFG_RISPWR
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_RISPWR].value);
                i ++ ;

                // CFG_LEDS
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_LEDS].value);
                i ++ ;

                // [dta, table:75]
                // CFG_MENU
                bytes[i] = byte.Parse(dataIC4[eAllRegisters.CFG_MENU].value);


                // The block is returned with errList null.
                return bytes;
            } catch (Exception ) {
                errList = null;
                resCodeAES = null;
                return null;
            }
        }


        /// <summary>
        /// Merges another instance's state into this one: GUI entries first, then registers through
        /// copyDataIC4. Existing GUI entries take only the source value and keep their own comment,
        /// new ones are added as fresh objects, and entries the source lacks stay. A source without
        /// a GUI dictionary leaves this one as it is, and eType never changes.
        /// </summary>
        public void copyDataAllIC4(CIC4XMLGUI source)
        {

            if (source == null)
            {
                throw new Exception("copyDataIC4 , source == null");
            }

            // copy dataCfgIC4
            if (source.dataCfgIC4 != null)
            {
                if (dataCfgIC4 == null)
                {
                    // A data-type instance gains a GUI dictionary here, but getDataCfgIC4 still
                    // returns null for it because that getter checks eType.
                    dataCfgIC4 = new Dictionary<string, CXMLDataGUI>();
                }
                foreach (KeyValuePair<string, CXMLDataGUI> val in source.dataCfgIC4)
                {

                    if (dataCfgIC4.ContainsKey(val.Key))
                    {

                        dataCfgIC4[val.Key].value = source.dataCfgIC4[val.Key].value;
                    }
                    else {
                        // without clone to dictionary
                        dataCfgIC4.Add(val.Key, new CXMLDataGUI(val.Key, val.Value.value, val.Value.comment));
                    }
                }
            }

            copyDataIC4(source.dataIC4);
        }

        /// <summary>
        /// Updates registers from source. Keys already present get only the source value, absent
        /// keys are added as new CXMLData built from the source entry, and keys not in source keep
        /// their values. A null source throws when it is enumerated.
        /// </summary>
        public void copyDataIC4(Dictionary<eAllRegisters, CXMLData> source) {

            if (dataIC4 == null)
            {
                dataIC4 = new Dictionary<eAllRegisters, CXMLData>();
            }
            // only update
            foreach (KeyValuePair<eAllRegisters, CXMLData> val in source)
            {
                // A new entry is keyed by the source entry's Name rather than by its dictionary
                // key.
                if ( dataIC4.ContainsKey(val.Key)) {

                  dataIC4[val.Key].value =  source[val.Key].value;
                }
                else {
                    // without clone to dictionary
                    dataIC4.Add(source[val.Key].Name, new CXMLData(val.Key, val.Value.value, val.Value.comment));
                }
            }
        }


        /// <summary>
        /// Compares the registers with source entry by entry: the counts must match, every source
        /// key must be present here, and Name, value and comment must be equal, with strings
        /// compared ordinally. Comments count, so two sets with identical values but different
        /// comments are unequal. When exactly one side is null, the result is false.
        /// </summary>
        public bool isEqualDataIC4(Dictionary<eAllRegisters, CXMLData> source)
        {

            if (source != null && dataIC4 == null || source == null && dataIC4 != null )
            {
                return false;
            }

            if ( dataIC4.Count != source.Count ) {
                return false;
            }

            foreach (KeyValuePair<eAllRegisters, CXMLData> val in source)
            {

                if (!dataIC4.ContainsKey(val.Key))
                {
                    return false;
                }

                if ( dataIC4[val.Key].Name != source[val.Key].Name) {
                    return false;
                }

                if (dataIC4[val.Key].value != source[val.Key].value)
                {
                    return false;
                }

                if ( dataIC4[val.Key].comment != source[val.Key].comment) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Read-only view of the kind chosen at construction.
        /// </summary>
        public eTypeFile ETypeFile {
            get {
                return (eType);
            }
        }

    }//CIC4XMLGUI
}
