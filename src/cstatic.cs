/*
 * Shared static helpers for the application. They locate and create the configuration and output
 * folders, wrap the WinForms file and folder dialogs, fill a port ComboBox, and format error
 * lists. They also derive a per-device 32-hex-digit key from a base hex key and a numeric address,
 * append readout lines to a text file after backing it up, and ask the user for a device address.
 * Most methods catch their own exceptions and return null, false, an empty string or a fallback
 * path instead of throwing.
 */
using System; 
using System.IO; 
using System.Collections.Generic; 
using System.Linq; 
using System.Windows;  
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace VALSAVIK
{
internal static class CStatic
    { 
        /// <summary>
        /// Builds the configuration file path once: the common application-data folder, then
        /// cfgFiles, then ic4.cfg. GetCommonAppDataDir creates that folder as a side effect.
        /// </summary>
        static CStatic() 
        {
            strCfgFile = CStatic.GetCommonAppDataDir() + CStatic.strPathCfg + Path.DirectorySeparatorChar + CStatic.strFileIni;
        }
  public static string strResultFile="result.dat"; 
  public static string strNewLine=Environment.NewLine;

    public const string strExtCfg = "cfg";
    const string strFileIni = "ic4.cfg";
    public const string strPathCfg = "cfgFiles"; 

    /// <summary>
    /// Returns the folder with a trailing separator, so callers can append names directly. The
    /// folder is created if it is missing.
    /// </summary>
    public static   string  GetCommonAppDataDir()
        {
            string  path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            const    string slozka = "PELNOLIA IC4";
            path=path+Path.DirectorySeparatorChar+slozka+Path.DirectorySeparatorChar;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string strExtIC4 = "dataic4";
        /// <summary>
        /// Dialog filter strings made of description|pattern pairs.
        /// </summary>
        public static string strFilterExtCfg = "IC4 cfg files (.cfg)| *.cfg| All files (*.*)|*.*";
        public static string strFilterExtIC4 = "IC4 data files (." + strExtIC4 + ")| *." + strExtIC4  + "| All files (*.*)|*.*";




        public static string strCfgFile;
        
        /// <summary>
        /// Creates the folder when missing but throws if the file itself does not exist, so callers
        /// must handle a missing configuration file.
        /// </summary>
        public  static string getCfgFile() 
        { 
          if (!Directory.Exists(Path.GetDirectoryName(CStatic.strCfgFile))) 
          { 
              Directory.CreateDirectory(Path.GetDirectoryName(CStatic.strCfgFile)); 
             
          } 
          if (!File.Exists(CStatic.strCfgFile))
          { 
              throw new Exception("File not found:" +  CStatic.strCfgFile); 
          } 
            return CStatic.strCfgFile;
        }

        public static string getVersion()
        {
           
            try
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            }
            catch (Exception exd)
            {
                // Returns the exception text inside a placeholder version instead of throwing.
                return "x.x.x.x[" + exd.Message + "]";
            }
        }

        /// <summary>
        /// Only the three conversion-error types are printed, one per line. Once index 5 is reached
        /// with entries still left, the rest are summarised. For example, 9 entries gives a suffix
        /// of 9 - 5 - 1 = 3 ("... and next 3 error(s)!"). The count includes entries of other
        /// types. Any exception returns an empty string.
        /// </summary>
        public static string getStrErrs(List<object> errs)
        {
            try
            { 
                int maxErr = 5;
                string ret = ""; 
                for (int i = 0; i < errs.Count; i++)
                {
                    object o_ec = errs[i];

                    if (o_ec is CFiles.CErrorBoolConvers || o_ec is CFiles.CErrorNumberConvers || o_ec is CFiles.CErrorStringConvers)
                        ret += o_ec.ToString() + strNewLine;

                    if (i == maxErr && i < errs.Count - 1)
                    {
                        ret += strNewLine + "... and next " + (errs.Count - i - 1) + " error(s)!";
                        return ret;
                    }

                }
                return ret;
            }
           catch(Exception)
            {
                return "";
            }

        }

        public static string getProductName()
        {
            // The assembly's simple name, which CLanguage uses as the file-name prefix when
            // detecting language folders.
            return System.Windows.Application.ResourceAssembly.GetName().Name;  // Name => chceme pouze nazev exe/dll souboru
        }

        // vraci adresar v ktrem aspn bezi dany program
     
        public static string ExecutablePath()
        {
            // BaseDirectory ends with a separator, so callers concatenate file and folder names
            // straight onto it.
            return AppDomain.CurrentDomain.BaseDirectory;
            // vraci cestu k programu ve tvaru x:\...\debug\ nebo x:\...\release\
        }   
    // System log do appdata
        public static string EnvironmentGetMainNameFile(Environment.SpecialFolder envin, string path, string soubor)
    {
        // Builds special folder + path + file and creates the path subfolder. An empty path skips
        // the subfolder, and an empty file name returns the folder with a trailing backslash. On
        // any exception the message is shown and the same layout is built under the executable's
        // directory instead.
        try
        {
            string strUstr = Environment.GetFolderPath(envin) + "\\";
            if (path.Length > 0)
            {
                strUstr = strUstr + path + "\\";
                if (!System.IO.Directory.Exists(strUstr)) System.IO.Directory.CreateDirectory(strUstr); 
            }
            if (soubor.Length > 0)
            {
                strUstr = strUstr + soubor; 
            } 
            return strUstr;
        }
        catch (Exception e) { MessageBox.Show(e.Message); }

            string strUstr_local = System.IO.Path.GetDirectoryName(CStatic.ExecutablePath()) + "\\";

            if (path.Length > 0)
            {
                strUstr_local = strUstr_local + path + "\\";
            }
            if (!System.IO.Directory.Exists(strUstr_local)) System.IO.Directory.CreateDirectory(strUstr_local);
            
            strUstr_local = strUstr_local + soubor;
            return strUstr_local;
    } 
        /// <summary>
        /// Returns path only when it exists, and otherwise, or on an exception, returns the
        /// executable directory.
        /// </summary>
        public static string getInitDir(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    return path;
               return ExecutablePath();
            }
            catch(Exception)
            {
                return ExecutablePath();
            }
        }

        /// <summary>
        /// Appends to the existing items without clearing them, so callers clear the list first
        /// when re-detecting. With no ports, a message is shown unless ticho is true, and the combo
        /// is disabled. Otherwise the first port is shown and lastCom is selected when it is in the
        /// list.
        /// </summary>
        public static void NastavPorty(System.Windows.Controls.ComboBox port,bool ticho,string lastCom,string[] ports,string errorporttext)
        {
            try
            {
                if (ports == null || ports.Length==0)
                {
                    if (!ticho)
                        MessageBox.Show(errorporttext);
                    port.IsEnabled = false;
                    return;
                }
                foreach (string s in ports)
                    port.Items.Add(s); 
                if (port.Items.Count > 0)
                    port.Text = (string)port.Items[0]; 
                if (string.IsNullOrEmpty (lastCom))
                    return;
                if (port.Items.IndexOf(lastCom) >= 0)
                    port.SelectedIndex = port.Items.IndexOf(lastCom); 
            }
            catch (Exception e) { MessageBox.Show(e.Message); } 
        }

        /// <summary>
        /// Returns null when the user cancels, otherwise the chosen path. Overwriting an existing
        /// file asks for confirmation first.
        /// </summary>
        public static string SaveDialog(string filter,string ext,string initDir)
        {
           
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.InitialDirectory = initDir;
            dlg.ValidateNames = true;
            dlg.OverwritePrompt = true;
            dlg.DefaultExt = ext;
            dlg.Filter = filter;
            dlg.FilterIndex = 0;
            // Display New File Dialog
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return null;
            // Determine Selected File Name
            return dlg.FileName;
        }


        /// <summary>
        /// Returns null when the user cancels. Title is shown as the dialog caption.
        /// </summary>
        public static string OpenDialog(string filter, string ext, string initDir, string Title)
        {

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = filter; 
            dlg.DefaultExt = ext;
            dlg.ValidateNames = true;
            dlg.FilterIndex = 0; 
            
            dlg.InitialDirectory = initDir;
            dlg.Title = Title;

            // Display New File Dialog
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return null;
            // Determine Selected File Name
            return dlg.FileName;
        }


        /// <summary>
        /// Starts in the executable directory unless defaultPath exists. Returns null when the user
        /// cancels.
        /// </summary>
        public static string OpenDir(string defaultPath, string description)
        {

            // Configure open file dialog box
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();

            dlg.Description = description;
            dlg.RootFolder = Environment.SpecialFolder.MyComputer;
            dlg.ShowNewFolderButton = true;
            dlg.SelectedPath = CStatic.ExecutablePath();
            if (Directory.Exists(defaultPath))
                dlg.SelectedPath = defaultPath;
            
            // Display New File Dialog
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                return null;
            // Determine Selected File Name
            return dlg.SelectedPath;
        }

        /// <summary>
        /// Characters below ':' are digits and subtract '0'. Those below 'a' are taken as uppercase
        /// and subtract '7', so 'A' gives 10 and 'F' gives 15. All others subtract 'W', so 'a'
        /// gives 10. The input character is not checked.
        /// </summary>
        public static int GetHexVal(char hex)
        {
            return hex - (hex < ':' ? '0' : (hex < 'a' ? '7' : 'W'));
        }

        /// <summary>
        /// Two characters make each byte, high nibble first, so "1F" gives 31. An odd length throws
        /// before any parsing.
        /// </summary>
        private static byte[] StrToByteArray(string hex)
        {
          
           if ((hex.Length % 2) == 1)
                throw new Exception("The binary key cannot have an odd number of digits");

            byte[] arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }

            return arr;
        }

        private static uint getNahoda(uint krok)
        {
            // int times uint is computed as long, the cast to uint keeps the low 32 bits, and the
            // modulus keeps the low 31 bits. The result is therefore 0 to 2^31 - 1. For example,
            // krok 0 gives 12345 and krok 1 gives 1103527590.
            return (uint)(1103515245 * krok + 12345) % (uint)(Math.Pow(2, 31));
        }

        /// <summary>
        /// Needs exactly 16 key bytes and two 4-byte values, otherwise it throws. Output bytes 0 to
        /// 3 XOR bnahoda1 with source bytes 0, 7, 2 and 4. Bytes 4 to 7 XOR bnahoda2 with source
        /// bytes 3, 5, 6 and 1. Bytes 8 to 15 are copied unchanged.
        /// </summary>
        private static byte[] getAesKey(byte[] acs_key_puvodni, byte[] bnahoda1, byte[] bnahoda2)
        {

            if (acs_key_puvodni.Length != 16 || bnahoda1.Length != 4 || bnahoda2.Length != 4)
                throw new Exception("Chybná délka dat u acs_key nebo jeho parametru.");


            byte[] key = new byte[acs_key_puvodni.Length];
            key[0] = BitConverter.GetBytes(bnahoda1[0] ^ acs_key_puvodni[0])[0];
            key[1] = BitConverter.GetBytes(bnahoda1[1] ^ acs_key_puvodni[7])[0];
            key[2] = BitConverter.GetBytes(bnahoda1[2] ^ acs_key_puvodni[2])[0];
            key[3] = BitConverter.GetBytes(bnahoda1[3] ^ acs_key_puvodni[4])[0];

            key[4] = BitConverter.GetBytes(bnahoda2[0] ^ acs_key_puvodni[3])[0];
            key[5] = BitConverter.GetBytes(bnahoda2[1] ^ acs_key_puvodni[5])[0];
            key[6] = BitConverter.GetBytes(bnahoda2[2] ^ acs_key_puvodni[6])[0];
            key[7] = BitConverter.GetBytes(bnahoda2[3] ^ acs_key_puvodni[1])[0];

            // zbytek prepis
            for (int i = 8; i < acs_key_puvodni.Length; i++)
                key[i] = acs_key_puvodni[i];


            return key;
        }

        public static string   ByteArrayToHexString(byte[] array)
        {
            // Each byte becomes two lowercase hex digits and the result is then uppercased, so
            // {0x1f, 0xa0} gives "1FA0".
            string hex = string.Empty;

            array.ToList().ForEach(b => hex += b.ToString("x2"));

      
            return hex.ToUpper();
        }

        /// <summary>
        /// The base key must be 32 hex characters. The address yields a first value, that value
        /// yields a second, and their BitConverter bytes mix the first half of the key. The same
        /// base key and address always give the same 32-character uppercase result. Errors show a
        /// message box and return null.
        /// </summary>
        public static string getCodeAESKey(string cfg_AESKEY, uint rfadr)
        {
            // vstupem je 16 byte (hex 32) KEY , konstanta
            // vystupem je 16 byte (hex 32) unikatni KEY derivovat z adresy
            try
            {
                if (cfg_AESKEY.Length != 32) // cfg_AESKEY.TXT obsahuje konstantu/podkladovy AES KEY ve tvaru byte[a,b...] 
                    throw new Exception("Chybná délka podkladového AES klíče");
                byte[] aes = StrToByteArray(cfg_AESKEY); 
                uint nahoda = getNahoda(rfadr);
                byte[] arr = BitConverter.GetBytes(nahoda);
                byte[] arr2 = BitConverter.GetBytes(getNahoda(nahoda));

                return ByteArrayToHexString(getAesKey(aes, arr, arr2)); // navratova hodnota je retezec pripraveny k tisku
            }
            catch (Exception e)
            {
                 MessageBox.Show(e.Message);
                return null;
            }
            

        }


        /// <summary>
        /// Before appending, an existing file is copied over its .bak sibling, replacing any
        /// earlier backup. It then appends one line of the form "adr ; yy_MM_dd_HH_mm_ss ; AES".
        /// Any exception returns false.
        /// </summary>
        internal static bool saveLinetxt(STR_INPUT str_input, string file)
        {
            string nameBak;
            string ustr;
            try
            {

                ustr = string.Empty;
                if (System.IO.File.Exists(file))
                {
                    nameBak = Path.ChangeExtension(file, "bak");  
                    File.Copy(file, nameBak, true);
                }
              
                using (StreamWriter tw = new StreamWriter(file, true))
                {
                    // separátor je zpytek z doby kdy G9-11 se dalo konfigurovat separator .cvs pořadí sloupců
                    // po změně souboru na běžný text, (xls_hlavicka + ic4 , s separátorem ,) je lepší nechat '; '
                    ustr = str_input.adr + " ; " + System.DateTime.Now.ToString("yy_MM_dd_HH_mm_ss") + " ; " + str_input.AES;
                    tw.WriteLine(ustr);
                    
                }

                return true;
            }
            catch (Exception ) { return false; }

        } 
         
 
  
        /// <summary>
        /// Ensures a trailing separator, creates the ReadOut subfolder, and returns
        /// ReadOut\&lt;adr&gt;_&lt;yyyy_MM_dd_HH_mm_ss&gt;.txt under path. The timestamp comes from
        /// the local clock at the time of the call.
        /// </summary>
        public static string getResultFile(string path, string adr)
        {

            DateTime datum;

            if (path.Last() != Path.DirectorySeparatorChar)
                path += Path.DirectorySeparatorChar.ToString();
            path += "ReadOut";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            datum = System.DateTime.Now;

            path = path +
            Path.DirectorySeparatorChar.ToString()
              + adr
              + "_"
              + datum.ToString("yyyy_MM_dd_HH_mm_ss") + ".txt";

            return path;
        }


        public static string getResultFile(string path)
        {
           // A missing folder falls back to the executable directory, and result.dat is appended
           // to whichever folder is used.
           path=getInitDir(path);  

            if (path.Last() != Path.DirectorySeparatorChar)
                path += Path.DirectorySeparatorChar.ToString();

            return path+strResultFile;
        }

        internal static DateTime retLocalTime()
        {
            // BaseUtcOffset excludes any daylight-saving adjustment, so this result differs from
            // DateTime.Now while daylight time is in effect.
            TimeSpan offset = TimeZoneInfo.Local.BaseUtcOffset;

            DateTime realTime = DateTime.Now.ToUniversalTime() + offset;
            return realTime;
        }

        /// <summary>
        /// Prompt texts come from zdroj_res when it is given, with English defaults if the lookup
        /// throws. Returns false when the dialog is cancelled or the text is not a uint in the
        /// range 0 to 4294967295. A failed parse leaves adrDevice at 0.
        /// </summary>
        public static bool getAdrDevice(ref uint adrDevice,string impl,string zdroj_res)
        {
            string ustr2 = "Please enter adress";
            string caption = "Input adress";

            try
            {
                if (!string.IsNullOrEmpty(zdroj_res))
                {
                    System.Resources.ResourceManager rm = new System.Resources.ResourceManager(zdroj_res, System.Reflection.Assembly.GetExecutingAssembly());
                    ustr2 = rm.GetString("PleaseEnterAdress");
                    caption = rm.GetString("InputAdress");
                }
            }
            catch (Exception ) {
               ustr2 = "Please enter adress";
               caption = "Input adress";
            }

            InputDialog input = new VALSAVIK.InputDialog(ustr2, impl, caption);
            if (input.ShowDialog() == false)
                return false;

            if (!uint.TryParse(input.Adress, out adrDevice))
            {
                MessageBox.Show("Error:interval adres<0,4294967295>");
                return false;
            }
            return true;
        }

    }
}
