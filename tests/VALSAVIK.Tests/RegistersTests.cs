/*
 * Checks register rules on fresh eCfg defaults: the battery life from CBateryLife, the speed class
 * read from a base frequency and an input divider, single-bit set and clear on flag registers, and
 * the hex-digit reader.
 */
using System;
using VALSAVIK.CFiles;
using Xunit;

namespace VALSAVIK.Tests
{
    /// <summary>
    /// The register rules behind the input and general panels.
    /// </summary>
    public class RegistersTests
    {
        [Fact]
        public void BatteryLifeFollowsItsFormula()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);
            // Defaults: no broadcast, four inputs at BASEFR 8 x DIVIN 1, all NAMUR with DIVNMR 60,
            // both LED bits: 0.24 + 4 x 0.032 + 4 x 0.035 / 60 + 0.108 + 0.1 mA.
            double consumption = 0.24 + 4 * 0.032 + 4 * 0.035 / 60 + 0.108 + 0.1;
            double defaults = new CBateryLife(cfg).dRoku;

            // Traced: 0.24 + 0.128 + 0.00233 + 0.108 + 0.1 ≈ 0.5783, 1440 / 0.5783 ≈ 2490, and
            // 2490 / 365 ≈ 6.82, compared to four decimal places.
            Assert.Equal(1440 / consumption / 365, defaults, 4);

            cfg.getData(eAllRegisters.CFG_WMBPER).value = "60";
            Assert.True(new CBateryLife(cfg).dRoku < defaults);

            // The largest 16-bit value together with one input fewer must give a longer life than
            // the defaults.
            cfg.getData(eAllRegisters.CFG_WMBPER).value = "65535";
            cfg.unsetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnInput3);
            Assert.True(new CBateryLife(cfg).dRoku > defaults);
        }

        [Fact]
        public void SpeedIsReadFromBaseTimesDivider()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);

            // Defaults give 8 x 1 = 8 and eNormal; divider 8 on input 2 gives 8 x 8 = 64 and
            // eSlow; base 1 leaves input 3 at 1 x 1 = 1 and eQuick.
            Assert.Equal(CIC4XMLGUI.eSpeed.eNormal, cfg.getSpeedGUI(CIC4ariables.eCFG_DIVIN.CFG_DIVIN1));
            cfg.getData(eAllRegisters.CFG_DIVIN2).value = "8";
            Assert.Equal(CIC4XMLGUI.eSpeed.eSlow, cfg.getSpeedGUI(CIC4ariables.eCFG_DIVIN.CFG_DIVIN2));
            cfg.getData(eAllRegisters.CFG_BASEFR).value = "1";
            Assert.Equal(CIC4XMLGUI.eSpeed.eQuick, cfg.getSpeedGUI(CIC4ariables.eCFG_DIVIN.CFG_DIVIN3));
        }

        [Fact]
        public void SpeedOutsideItsClassesThrows()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);
            // INFLT1 at 3 must put input 1 outside every class, and divider 2 gives input 2 a
            // product of 8 x 2 = 16, between the 8 and 64 mapped above; both calls must throw.
            cfg.getData(eAllRegisters.CFG_INFLT1).value = "3";
            cfg.getData(eAllRegisters.CFG_DIVIN2).value = "2";

            Assert.ThrowsAny<Exception>(() => cfg.getSpeedGUI(CIC4ariables.eCFG_DIVIN.CFG_DIVIN1));
            Assert.ThrowsAny<Exception>(() => cfg.getSpeedGUI(CIC4ariables.eCFG_DIVIN.CFG_DIVIN2));
        }

        [Fact]
        public void BitsChangeOnlyTheirOwnBit()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);

            cfg.unsetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnNamur2);
            Assert.Equal("223", cfg.getData(eAllRegisters.CFG_INX).value);
            Assert.False(cfg.isSetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnNamur2));
            Assert.True(cfg.isSetBinary(eAllRegisters.CFG_INX, CFG_INX.BITS.OnInput2));

            cfg.unsetBinary(eAllRegisters.CFG_LEDS, CFG_LEDS.BITS.OnBlick);
            cfg.unsetBinary(eAllRegisters.CFG_LEDS, CFG_LEDS.BITS.OnNorm);
            // Going from "1" to "5" shows OnNorm is the bit worth 4, and setting it leaves the
            // remaining bit as it was.
            Assert.Equal("1", cfg.getData(eAllRegisters.CFG_LEDS).value);
            cfg.setBinary(eAllRegisters.CFG_LEDS, CFG_LEDS.BITS.OnNorm);
            Assert.Equal("5", cfg.getData(eAllRegisters.CFG_LEDS).value);
        }

        [Fact]
        public void AesMaskHexDigitsReadTheSameInEitherCase()
        {
            // The mask that the device keys are derived from passes the validator in either case.
            Assert.Equal(9, CStatic.GetHexVal('9'));
            Assert.Equal(15, CStatic.GetHexVal('F'));
            Assert.Equal(15, CStatic.GetHexVal('f'));
            Assert.Equal(10, CStatic.GetHexVal('a'));
        }

        [Fact]
        public void FlagOfAnotherRegisterThrows()
        {
            CIC4XMLGUI cfg = new CIC4XMLGUI(CIC4XMLGUI.eTypeFile.eCfg);

            // Assert.Throws demands exactly ArgumentException, not a derived type, when a BITS
            // value belongs to a register other than the one named.
            Assert.Throws<ArgumentException>(() => cfg.setBinary(eAllRegisters.CFG_INX, CFG_LEDS.BITS.OnNorm));
            Assert.Throws<ArgumentException>(() => cfg.isSetBinary(eAllRegisters.CFG_LEDS, CFG_INX.BITS.OnInput1));
        }
    }
}
