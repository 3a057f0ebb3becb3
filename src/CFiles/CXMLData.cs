/*
 * A register entry stored as name, value and comment strings. CXMLData adds a typed Name on top of
 * the string name.
 */
namespace VALSAVIK.CFiles
{
    /// <summary>
    /// konverzni trida v pripade, ze se zmeni key registru
    /// </summary>
    public class CXMLDataGUI
    {             
        public CXMLDataGUI(string name, string value, string comment) { this.name = name; this.value = value;this.comment = comment; }
        public string  name { get; set; }
        public string value { get; set; }
        public string comment { get; set; }
    }

    public class CXMLData: CXMLDataGUI
    {
        public CXMLData(eAllRegisters name, string value, string comment) : base(name.ToString(),value,comment)
        {
            
        }
        /// <summary>
        /// The getter parses the string on every read and throws for names that are not members.
        /// The setter stores the member name as text.
        /// </summary>
        public eAllRegisters Name { get => CIC4ariables.getEnumAllRegistersFromstring(name); set => this.name = value.ToString(); }
       
    }

}
