/*
 * Records a value that failed conversion for a register, with the UI element and page it came
 * from, and turns it into a readable message. CError holds the name, page and control. Each
 * subclass adds the rejected text and the allowed length, range or set of values, and overrides
 * ToString to print them. The Name properties turn the stored string back into eAllRegisters on
 * every read, so they throw when the string is not a member name.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace VALSAVIK.CFiles
{
    public class CErrorStringConvers : CError
    {       
        /// <summary>
        /// Printed by its member name in the message, for example "eHex".
        /// </summary>
        public enum typStr
        { 
            eHex,
            eNum,
            eAscii
        }

        private int mindelka;
        private int maxdelka;
        private string res;
        private typStr eTyp;
        /// <summary>
        /// Any string is accepted as the name here, so Name can later throw for it. The
        /// eAllRegisters overload below always stores a valid member name.
        /// </summary>
        public CErrorStringConvers(string name, string resString, int mindelka, int maxdelka, typStr eTyp, UIElement controlErr, eUsersControls page) : base(name, controlErr, page)
        {
            this.mindelka = mindelka; 
            this.maxdelka = maxdelka;
            this.eTyp = eTyp;
            this.res = resString;
        }

        public CErrorStringConvers(eAllRegisters name, string resString, int mindelka, int maxdelka, typStr eTyp, UIElement controlErr, eUsersControls page) : base(name.ToString(), controlErr, page)
        {
            this.mindelka = mindelka;
            this.maxdelka = maxdelka;
            this.eTyp = eTyp;
            this.res = resString;
        }

        public override string ToString()
        {
            // For example, name CFG_AESKEY, res "12", eHex and lengths 32 and 32 give "CFG_AESKEY
            // error value:12    allowed eHex range length:<32;32>".
            return name + " error value:" + res + "    allowed " + eTyp.ToString() + " range length:<" + mindelka + ";" + maxdelka + ">";
        }

        public eAllRegisters Name => CIC4ariables.getEnumAllRegistersFromstring(name);
        public int MinLength => mindelka;
        public int Maxlength => maxdelka;
        public typStr ETyp => eTyp;
        public string StringValue => res;

        
    }

    public class CError
    {
        public CError(string name, UIElement uiControl, eUsersControls page)
        {
            this.name = name;
            this.uiControl = uiControl;
            Page = page;
        }

        public string name { get; }
        public eUsersControls Page { get; }
        public System.Windows.UIElement uiControl { get; }
    }

    public class CErrorBoolConvers : CError
    {
        private string errValue; 
        public CErrorBoolConvers(eAllRegisters name,string errvalueToValidate, UIElement controlErr, eUsersControls page) : base(name.ToString(), controlErr, page)
        {
            errValue = errvalueToValidate;
        }

        public override string ToString()
        {
            // For example, a rejected value "yes" prints "... error value:yes    allowed
            // range:True or False".
            return name + " error value:" + errValue + "    allowed range:" + bool.TrueString + " or " + bool.FalseString;
        }
    }

    public class CErrorNumberConvers : CError
    {    
        private string res;
        private string validmin;
        private string validmax;
        private List<string> addValidValues; 
        public CErrorNumberConvers(eAllRegisters name, string resConvers, string validmin, string validmax, List<String> addValidValues, UIElement controlErr, eUsersControls page) : base(name.ToString(), controlErr, page)
        {
            this.res = resConvers;
            this.validmin = validmin;
            this.validmax = validmax;
            this.addValidValues = addValidValues;
        }

        public override string ToString()
        {
            string strError;    
            // Result must parse as a long, or long.Parse throws. A value of 0 is printed as the
            // word outside instead of the number.
            if (long.Parse( Result) == 0)
            {
                 strError = name + " error value:" +  " outside" + "    allowed range:";
            }else
            {
                 strError = name + " error value:" + Result + "    allowed range:";
            }
          
            // When a list of values is given, validmin and validmax are left out. Each value gets
            // a comma after it, so "1" and "2" give "< 1,2,>".
            if (addValidValues != null)
            {
                strError += "< " ;
                foreach (String a in addValidValues)
                {
                    strError += a + ",";
                }
                return strError + ">";
            }              
            // For example, min "0" and max "255" end the message with "< 0;255>".
            return strError + "< " + validmin + ";" + validmax + ">";
        }

        public eAllRegisters Name => CIC4ariables.getEnumAllRegistersFromstring(name);
        public string Result => res;
        public string MinValid => validmin;
        public string MaxValid => validmax;
        public List<string> DiscretValues => addValidValues;
    }
}
