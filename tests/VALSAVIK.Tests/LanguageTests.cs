/*
 * Loads the "VALSAVIK.language" resources from the assembly holding CIC4XMLGUI and checks that
 * every key in keys has a non-empty string in en-GB and cs-CZ, that the titles differ, and that
 * the life-expectancy text formats numbers by culture.
 */
using System;
using System.Globalization;
using System.Resources;
using VALSAVIK.CFiles;
using Xunit;

namespace VALSAVIK.Tests
{
    /// <summary>
    /// The strings every panel reads from "VALSAVIK.language" in the offered cultures.
    /// </summary>
    public class LanguageTests
    {
        private static readonly string[] keys =
        {
            "AESKey", "Always_randomly_generate", "AppSettings", "Chyba_komunikace_port", "ComPort", "DataFolder",
            "DetectComPort", "Fitted", "Frequency_Broadcast", "GeneralConfig", "GeneralConfig_tooltip",
            "GeneralSettings", "GetFolder", "Input", "Input1", "Input2", "Input3", "Input4", "InputAdress", "Language",
            "LED_status_signaling", "Life_expectancy", "Load", "Next", "PleaseEnterAdress", "Previous",
            "RandomlyGenerate", "Read", "ReadOut", "ReadOutDevice", "Save", "SavedConfig", "SelectFolder", "Service",
            "Service_tooltip", "ServiceCommands", "SetInstallMode", "SetInstallModeToolTip", "SetNormalMode",
            "SetNormalModeToolTip", "Set_Time", "Set_Time_Local", "Setting", "Setting_tooltip", "Speed", "Title", "Write"
        };

        [Fact]
        public void EveryPanelStringResolvesInEnglishAndCzech()
        {
            ResourceManager rm = new ResourceManager("VALSAVIK.language", typeof(CIC4XMLGUI).Assembly);
            CultureInfo english = new CultureInfo("en-GB");
            CultureInfo czech = new CultureInfo("cs-CZ");

            // A key that is missing or empty in either culture fails here, with the key itself as
            // the assertion message.
            foreach (string key in keys)
            {
                Assert.False(string.IsNullOrEmpty(rm.GetString(key, english)), key);
                Assert.False(string.IsNullOrEmpty(rm.GetString(key, czech)), key);
            }
            // Equal titles would mean both cultures resolve to the same text, so this checks that
            // a Czech translation exists.
            Assert.NotEqual(rm.GetString("Title", english), rm.GetString("Title", czech));
            // 6.82 matches the default life traced in RegistersTests; the en-GB text must show it
            // with a point, the cs-CZ text with a comma.
            Assert.Contains("6.8", string.Format(english, rm.GetString("Life_expectancy", english), 6.82));
            Assert.Contains("6,8", string.Format(czech, rm.GetString("Life_expectancy", czech), 6.82));
        }
    }
}
