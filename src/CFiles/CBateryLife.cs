/*
 * Estimates a device's average current draw from its configuration registers and turns it into a
 * lifetime figure. Consumption adds a fixed base to separate terms for the wM-Bus broadcast
 * period, enabled pulse inputs, enabled Namur inputs and LED modes, and reads them through data on
 * every call. The constructor takes one snapshot of that sum into dRoku, so later register changes
 * show in Consumption but not in dRoku.
 */
using System;

namespace VALSAVIK.CFiles
{
    class CBateryLife
    {
        CIC4XMLGUI data;

        const float fBase = 0.24f;

        public CBateryLife(CIC4XMLGUI data) 
        {
            this.data = data;

            // The result is 1440 divided by the consumption, then by 365; with only the base of
            // 0.24 this gives 6000 / 365 ≈ 16.44. Parse errors thrown by any term surface here, in
            // the constructor.
            _dRoku =60* 24/Consumption/365;
        }

        double _dRoku;
        public double dRoku { get { return _dRoku; } }

        double getBroadcastWMBusOms()
        {
            ushort rep;

            if (ushort.TryParse(data.getData(eAllRegisters.CFG_WMBPER).value, out rep))
            {
                // The value 0xFFFF is treated as off and adds nothing.
                if (rep == 0xFFFF)
                {
                    //vypnuto
                    return 0;
                }

                // Integer division truncates before scaling: rep 3600 gives 24 * 0.00025 = 0.006,
                // rep 7000 gives 12 * 0.00025, and rep 0 throws DivideByZeroException.
                return ((24 * 60 * 60) / rep) * 0.00025;

            }
            else { throw new Exception("Parse " + eAllRegisters.CFG_WMBPER.ToString()); }

        }

        double getInputs() 
        {
            double sloucena = 0;

            for (int i = 0; i < 4; i++) 
            {
                CFG_INX.BITS radek =  getINX(i);
                

                // Only inputs whose enable bit is set in CFG_INX add a term, and the cast below
                // relies on CFG_DIVIN1 to CFG_DIVIN4 being consecutive enum values.
                if (data.isSetBinary<CFG_INX.BITS>(eAllRegisters.CFG_INX,radek))
                {
                    sloucena += getOneInputs(
                        (eAllRegisters)((int)eAllRegisters.CFG_DIVIN1 + i) );                  
                }
            }

            return sloucena;
        }

        /// <summary>
        /// Indexes 0 to 3 map to the input bits and 4 to 7 to the Namur bits, so index i + 4 pairs
        /// with input i; any other index throws.
        /// </summary>
        CFG_INX.BITS getINX(int poradi) 
        {
            switch (poradi) 
            {
                case 0:
                    return CFG_INX.BITS.OnInput1;
                case 1:
                    return CFG_INX.BITS.OnInput2;
                case 2:
                    return CFG_INX.BITS.OnInput3;
                case 3:
                    return CFG_INX.BITS.OnInput4;
                case 4:
                    return CFG_INX.BITS.OnNamur1;
                case 5:
                    return CFG_INX.BITS.OnNamur2;
                case 6:
                    return CFG_INX.BITS.OnNamur3;
                case 7:
                    return CFG_INX.BITS.OnNamur4;
            }

            throw new Exception("Parse CFG_INX.BITS");
        }


        double getOneInputs(eAllRegisters divin) 
        {
            if (divin.Equals(eAllRegisters.CFG_DIVIN1) ||
                divin.Equals(eAllRegisters.CFG_DIVIN2) ||
                divin.Equals(eAllRegisters.CFG_DIVIN3) ||
                divin.Equals(eAllRegisters.CFG_DIVIN4))
            {

                // For example, a base frequency of 1 and a divider of 128 give 128, so 128 *
                // 7.8125 = 1000, mA = 1, and the method returns 0.002. A zero product makes mA
                // infinite instead of throwing.
                uint pocet = uint.Parse(data.getData(eAllRegisters.CFG_BASEFR).value)*uint.Parse(data.getData(divin).value);

                //vydtele mi to za sekundu milkaj 128.
                float mA = (1.0f / (pocet* 7.8125f)) * 1000;

                return mA*0.002;
                
            }
            else
            {
               throw new Exception("Parse " + divin.ToString());
            }
        }

        double getNamur() 
        {
            double sloucena = 0;

            for (int i = 0; i < 4; i++)
            {
                CFG_INX.BITS radek = getINX(i);

                // A Namur term counts only when both the input bit and its paired Namur bit are
                // set; getOneNamur makes the second check.
                if (data.isSetBinary<CFG_INX.BITS>(eAllRegisters.CFG_INX, radek))
                {
                    CFG_INX.BITS radek2 = getINX(i+4);
                    sloucena += getOneNamur(radek2);
                }
            }

            return sloucena;
        }

        double getOneNamur(CFG_INX.BITS namur) 
        {
            if(  data.isSetBinary<CFG_INX.BITS>(eAllRegisters.CFG_INX,namur))
            { 
        
                // The division is done in float, so a DIVNMR of 5 gives 0.2 * 0.035 = 0.007, and a
                // DIVNMR of 0 gives infinity.
                return (1.0f/ uint.Parse(data.getData(eAllRegisters.CFG_DIVNMR).value)) *0.035;
            }
            else
            {
                return 0.0;
            }
        }
        
        double getLeds() 
        {
            double dsloucena = 0;

            // The two LED modes add independently; with both set the result is 0.208.
            if (data.isSetBinary<CFG_LEDS.BITS>(eAllRegisters.CFG_LEDS, CFG_LEDS.BITS.OnBlick)) 
            {
                dsloucena += 0.108;
            }

            if (data.isSetBinary<CFG_LEDS.BITS>(eAllRegisters.CFG_LEDS, CFG_LEDS.BITS.OnNorm))
            {
                dsloucena += 0.1;
            }

            return dsloucena;
        }


        public double Consumption { get { return fBase + getBroadcastWMBusOms() + getInputs() + getNamur() + getLeds(); } }

    }
}
