/*
 * Enumerations for communication actions, UI pages and file actions.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALSAVIK
{
    public enum eActionCom
    {
        eReadData,
        eWriteData,
        eSetTime,
        eChangeBaterry,
        eResetInput,
        eUpdateProgressBar,
        eReadOut, 
        eInstallMod, eNormalMod
    }


    public enum eUsersControls
    {
        eActionFirst_1,
        eActionFirst_2,
        eActionFirst_3,
        eActionFirst_4,
        ePanelGeneralConfig,
        ePanelService,
        ePanelSetting,
        /// <summary>
        /// Set to 255 so it stays apart from the page values, which count up from zero.
        /// </summary>
        eError = byte.MaxValue
    }

    public enum eActionFile
    {
        SaveCfg, OpenCfg, SaveData, OpenData
    }

}
