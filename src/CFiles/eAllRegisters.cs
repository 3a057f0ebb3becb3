/*
 * Lists every name the register parsing accepts, matched exactly. UNKNOWN is the last member.
 */
namespace VALSAVIK.CFiles
{
    public enum eAllRegisters
    {
        CFG_RFUcc, lastRandAESKey, CFG_AESKEY, CFG_WMBPER, CFG_INSTME, CFG_SHORT, CFG_BREAK,
        CFG_Utamp, CFG_TAMP, CFG_CHGBAT, CFG_BASEFR, CFG_DIVIN1, CFG_DIVIN2, CFG_DIVIN3, CFG_DIVIN4,
        CFG_INFLT1, CFG_INFLT2, CFG_INFLT3, CFG_INFLT4, CFG_DIVNMR, CFG_INX, CFG_RISPWR, CFG_LEDS, CFG_MENU, UNKNOWN
    };
}
