/*
 * Callback signatures for a communication or file action with its argument, a page enable flag,
 * and a meter result.
 */
using Redas.All.ClassLibrary.Comunication;

namespace VALSAVIK
{
    public delegate void ActionCom(eActionCom action, object param);
    public delegate void ActionFile(eActionFile action, string file);
    public delegate void ActionEnabled(eUsersControls from, bool povoleno);
    public delegate void ActionResultData(RedasMeter.STR_RESULT result);
}
