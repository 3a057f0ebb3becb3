/*
 * Value structs that group input settings, a counter, a limit and the current global action into
 * one application state.
 */
namespace VALSAVIK
{
    public struct STR_INPUT
    {
        public bool codedAES;
        public string AES;
        public string adr;
    }

    public struct STR_VYROBA
    {
        public int pocet_pruchodu_cteni;
    }

    public struct STR_APP_ALL
    {
        public STR_VYROBA str_vyroba;
        public uint max_pocet_pruchodu;
        public STR_INPUT str_input;
        public eActionCom eGlobalAction;
    }
}
