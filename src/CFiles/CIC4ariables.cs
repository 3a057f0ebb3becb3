/*
 * Converts register name strings into eAllRegisters, and declares bit-flag enums for the CFG_INX,
 * CFG_LEDS and CFG_MENU registers. Each static class pairs its BITS enum with the matching
 * register in a name field.
 */
using System;
using System.Windows;
namespace VALSAVIK.CFiles
{
    public static class CIC4ariables
    {
        public static eAllRegisters getEnumAllRegistersFromstring(String name)
        {
            try
            {
                // Enum.Parse is case-sensitive here. An unknown name throws ArgumentException and
                // a null name throws ArgumentNullException, and either is rethrown as a plain
                // Exception carrying the name.
                return (eAllRegisters)Enum.Parse(typeof(eAllRegisters), name);
            }
            catch (Exception e)
            {
                throw new System.Exception("Unknown register:" + name + " " + e.Message);
            }
        }
       

      

        public enum eCFG_DIVIN
        {
            CFG_DIVIN1,
            CFG_DIVIN2,
            CFG_DIVIN3,
            CFG_DIVIN4            
        }
    }

    public static class CFG_INX
    {
        /// <summary>
        /// Each value is a single bit, so flags combine with OR. For example, OnInput1 | OnNamur1
        /// is 0x011.
        /// </summary>
        public enum BITS
        {
            OnInput1 = 0x001,
            OnInput2 = 0x002,
            OnInput3 = 0x004,
            OnInput4 = 0x008,
            OnNamur1 = 0x010,
            OnNamur2 = 0x020,
            OnNamur3 = 0x040,
            OnNamur4 = 0x080
        }
        public static eAllRegisters name = eAllRegisters.CFG_INX;
    }
    public static class CFG_LEDS
    {       
        public enum BITS
        {
            OnCopy = 0x01,
            OnBlick = 0x02,
           OnNorm = 0x04          
        }
        public static eAllRegisters name = eAllRegisters.CFG_LEDS;
    }

    public static class CFG_MENU
    {
        public enum BITS
        {
            PrechodInstRez = 0x01,
            OnVymenaBat = 0x02,
            OnNulReg = 0x04
        }
        public static eAllRegisters name = eAllRegisters.CFG_MENU;
    }
}
