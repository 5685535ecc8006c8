/*
 * Checks SoulStruct's decoders and save string on fresh instances with no port, feeding reply
 * lines as the decoders receive them, echoed command first.
 */
using System.Globalization;
using G70xLib;
using Xunit;

namespace G70xLib.Tests
{
    /// <summary>
    /// Replies are given as SoulWindow's cleanString and getLines hand them to the decoders.
    /// </summary>
    public class SoulStructTests
    {
        [Fact]
        public void DecodeVersionReadsNameAndNumbersAndRefusesOtherForms()
        {
            var soul = new SoulStruct();

            Assert.True(soul.DecodeVersion("SOUL 1.3.27"));
            Assert.Equal(("SOUL", 1, 3, 27), (soul.VerStr, soul.Maj, soul.Min, soul.Build));

            var other = new SoulStruct();
            // Two numbers after the name miss the pattern, which needs three.
            Assert.False(other.DecodeVersion("SOUL 1.3"));
            Assert.False(other.DecodeVersion("ERROR"));
            // A refused line leaves the defaults: null name, zero numbers.
            Assert.Equal((null, 0), (other.VerStr, other.Maj));
        }

        [Fact]
        public void DecodeDiagsReadsBatteryWhateverTheCulture()
        {
            // German formatting uses a decimal comma, so this passes only because DecodeDiags
            // parses with the invariant culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var soul = new SoulStruct();

            soul.DecodeDiags(new[] { "AT+DIAG?", "TEMP=21", "BATT=12.48" });

            Assert.Equal(12.48, soul.Battery);
        }

        [Fact]
        public void DecodeTKConfigSetsTanksByNameAndPassesOverBadLines()
        {
            var soul = new SoulStruct();

            // The echo has no commas; BLACK_1 has a flag of 2; PUMP and 3 match no TankID name,
            // since lookup is by name, not index.
            soul.DecodeTKConfig(new[] { "AT+TKCONFIG?", "fresh_1,1,0", "GREY_2,1,1", "LPG,0,1", "BLACK_1,2,1", "PUMP,1,1", "3,1,1" });

            Assert.True(soul.Tanks[(int)TankID.Fresh_1].Enabled);
            Assert.False(soul.Tanks[(int)TankID.Fresh_1].StackCal);
            Assert.True(soul.Tanks[(int)TankID.Grey_2].Enabled && soul.Tanks[(int)TankID.Grey_2].StackCal);
            Assert.True(soul.Tanks[(int)TankID.LPG].StackCal);
            // Fresh_2 would be enabled if "3" were read as an index.
            Assert.False(soul.Tanks[(int)TankID.Black_1].Enabled || soul.Tanks[(int)TankID.Fresh_2].Enabled);
        }

        [Fact]
        public void GetSaveStringWritesTanksInOrder()
        {
            var soul = new SoulStruct();
            soul.Tanks[(int)TankID.Fresh_1].Enabled = true;
            soul.Tanks[(int)TankID.Grey_1] = new Tank { Enabled = true, StackCal = true };
            soul.Tanks[(int)TankID.LPG] = new Tank { Enabled = true, StackCal = true };

            // Fresh_1 gives 10, Grey_1 and LPG 11, the rest 00.
            Assert.Equal("AT+TKCONFIG=10,11,00,00,00,00,00,11\r", soul.GetSaveString());
        }
    }
}
