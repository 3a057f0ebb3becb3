/*
 * Exercises CIC4XMLGUI files on disk: a cfg object is saved and read back, a data file is written
 * from a copy of it and merged into another cfg object, and unreadable input must throw. Each test
 * gets its own temporary folder, made in the constructor and removed with its contents in Dispose.
 */
using System;
using System.IO;
using VALSAVIK.CFiles;
using Xunit;

namespace VALSAVIK.Tests
{
    /// <summary>
    /// ic4.cfg read at start and written at close, and the *.dataic4 files of
    /// the General panel.
    /// </summary>
    public class ConfigFilesTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form makes the folder name unique, so test classes run at the same time
        /// never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "valsavik-" + Guid.NewGuid().ToString("N"));

        public ConfigFilesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ConfigurationSavedAtCloseReadsBackAtStart()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);
            cfg.setValueGUI(eGUI.lastTab, "4", "Zalozka");
            // Clearing one input bit moves this register off its default, so the checks after
            // reading back prove that changed register values survive the round trip.
            cfg.unsetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnInput2);
            string file = Path.Combine(folder, "ic4.cfg");

            Assert.True(cfg.save(file));
            CIC4XMLGUI read = new CIC4XMLGUI(file);

            Assert.Equal(CIC4XMLGUI.eTypeFile.eCfg, read.ETypeFile);
            Assert.Equal("4", read.getDataGUI(eGUI.lastTab).value);
            // eGUI names the default keys, so setting one adds no key of its own.
            Assert.Equal(7, read.getDataCfgIC4().Count);
            Assert.False(read.isSetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnInput2));
            Assert.True(read.isEqualDataIC4(cfg.getDataIC4()));
        }

        [Fact]
        public void DataFileHoldsRegistersOnlyAndLoadsIntoConfiguration()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);
            cfg.getData(eAllRegisters.CFG_WMBPER).value = "60";
            string file = Path.Combine(folder, "a.dataic4");

            // The file is saved from a copy built from cfg, and it reads back as eData, so this is
            // the path that writes register-only files.
            Assert.True(new CIC4XMLGUI(cfg).save(file));
            CIC4XMLGUI data = new CIC4XMLGUI(file);

            Assert.Equal(CIC4XMLGUI.eTypeFile.eData, data.ETypeFile);
            Assert.Null(data.getDataCfgIC4());
            Assert.Equal("60", data.getData(eAllRegisters.CFG_WMBPER).value);

            CIC4XMLGUI other = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);
            other.setValueGUI(eGUI.lastCom, "COM7", "posledni COM");
            // Copying registers must leave the GUI key set just before untouched, as the last
            // assert checks.
            other.copyDataIC4(data.getDataIC4());

            Assert.Equal("60", other.getData(eAllRegisters.CFG_WMBPER).value);
            Assert.Equal("COM7", other.getDataGUI(eGUI.lastCom).value);
        }

        [Fact]
        public void MissingFileOrForeignXmlIsRefused()
        {
            string foreign = Path.Combine(folder, "other.xml");
            File.WriteAllText(foreign, "<Other><Register name=\"CFG_INX\">1</Register></Other>");

            Assert.ThrowsAny<Exception>(() => new CIC4XMLGUI(Path.Combine(folder, "none.cfg")));
            // Readable XML with another root element is refused even though it holds a Register
            // element.
            Assert.ThrowsAny<Exception>(() => new CIC4XMLGUI(foreign));
        }
    }
}
