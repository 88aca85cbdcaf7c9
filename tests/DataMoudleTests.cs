/*
 * Tests DataMoudle's static pattern builders, its add.dat and Addr_Data loaders and its list
 * writer. Each test gets a fresh random temp folder set as the current directory, and the add.dat
 * tests rely on it. The constructor resets pre2 and clears both static tables before each test.
 * Dispose restores the current directory and deletes the temp folder and any Addr_Data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace NumMagicCube
{
    // DataMoudle's fields are static: the tests stay in one class, which xunit runs one at a time.
    public class DataMoudleTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string oldCurrent = Environment.CurrentDirectory;
        /// <summary>
        /// This folder sits under the startup path, not the temp folder, so Dispose must delete it
        /// or its files would feed later region tests.
        /// </summary>
        private readonly string regionDir = Path.Combine(Application.StartupPath, "Addr_Data");

        public DataMoudleTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // One test changes pre2, and the default-digit assertions would fail if that value
            // carried over.
            DataMoudle.pre2 = DataMoudle.defaultPre2;
            DataMoudle.prvcCityData.Clear();
            DataMoudle.regionData.Clear();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldCurrent;
            Directory.Delete(dir, true);
            if (Directory.Exists(regionDir))
            {
                Directory.Delete(regionDir, true);
            }
        }

        [Fact]
        public void PhoneNumPatternTakesTheDefaultFirstDigitsOnly()
        {
            Assert.Matches(DataMoudle.getRgxByIsPhoneNum(), "13800138000");
            // The first two digits 12 are outside the default set, and a letter in the last place
            // also fails, so a match needs every digit.
            Assert.DoesNotMatch(DataMoudle.getRgxByIsPhoneNum(), "12800138000");
            Assert.DoesNotMatch(DataMoudle.getRgxByIsPhoneNum(), "1380013800a");
        }

        [Fact]
        public void PhoneNumPatternSkipsEmptyEntries()
        {
            DataMoudle.pre2 = "13;14";
            string clean = DataMoudle.getRgxByIsPhoneNum().ToString();
            DataMoudle.pre2 = "13;;14;";
            // Empty entries, doubled or trailing, must leave the pattern text unchanged, so the
            // two patterns are compared as strings.
            Assert.Equal(clean, DataMoudle.getRgxByIsPhoneNum().ToString());
        }

        [Theory]
        [InlineData("135;136")]
        [InlineData("135;13a;136")]
        [InlineData("135;136;x6")]
        public void NumTagPatternSkipsEntriesThatAreNotAllDigits(string tags)
        {
            // Each case shows that an entry with a non-digit is dropped alone rather than spoiling
            // the whole pattern.
            Assert.Equal("^(135|136)[0-9]+", DataMoudle.getNumTagPattern(tags));
        }

        [Fact]
        public void PrvcCityDataReadsEachPairOfAddDat()
        {
            // The blank line is skipped, and the second 1380013 line is not added; the expected
            // Beijing value shows the first pair for a key is kept.
            File.WriteAllLines(Path.Combine(dir, "add.dat"), new[] { "1380013*Beijing", "", "1380013*Tianjin", "1390021*Shanghai" }, Encoding.Default);
            Assert.True(DataMoudle.initPrvcCityData());
            Assert.Equal(2, DataMoudle.prvcCityData.Count);
            Assert.Equal("Beijing", DataMoudle.prvcCityData["1380013"]);
            Assert.Equal("Shanghai", DataMoudle.prvcCityData["1390021"]);
        }

        [Fact]
        public void PrvcCityDataIsFalseWithoutAddDat()
        {
            Assert.False(DataMoudle.initPrvcCityData());
        }

        [Fact]
        public void RegionDataMergesTheValidSegmentsOfEveryFile()
        {
            Directory.CreateDirectory(regionDir);
            // Rows dropped here: one with no segment, one with six digits and one starting with 2.
            // b.txt's repeated Beijing segment is held once in the set, and the empty c.txt adds
            // nothing.
            File.WriteAllLines(Path.Combine(regionDir, "a.txt"), new[] { "1$Tianjin", "2$Beijing$1380013$x", "3$Beijing$138001$x", "4$Beijing$2380013$x", "5$Guangzhou$1330020$x" });
            File.WriteAllLines(Path.Combine(regionDir, "b.txt"), new[] { "1$Beijing$1380013$x", "2$Shanghai$1390021$x" });
            File.WriteAllText(Path.Combine(regionDir, "c.txt"), "");
            DataMoudle.initRegionData();
            Assert.Equal(3, DataMoudle.regionData.Count);
            Assert.Equal(new[] { "1380013" }, DataMoudle.regionData["Beijing"]);
            Assert.Equal(new[] { "1330020" }, DataMoudle.regionData["Guangzhou"]);
            Assert.Equal(new[] { "1390021" }, DataMoudle.regionData["Shanghai"]);
        }

        [Fact]
        public void WriteFileFromListReplacesTheFile()
        {
            string file = Path.Combine(dir, "out.txt");
            // Old lines are written first so the assertion proves they were replaced, not appended
            // to.
            File.WriteAllLines(file, new[] { "13000130000", "13100131000", "13200132000" });
            Assert.True(DataMoudle.WriteFileFromList(file, new List<string> { "13800138000", "13900139000" }));
            Assert.Equal(new[] { "13800138000", "13900139000" }, File.ReadAllLines(file));
        }
    }
}
