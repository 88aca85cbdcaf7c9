using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace NumMagicCube
{
    /// <summary>
    /// Runs DataMoudle's jobs as the program does: loads the tables, keeps the phone numbers of a
    /// file and writes one list a carrier. Usage: Example.exe numbersFile [outFolder]
    /// </summary>
    class Example
    {
        static void Main(string[] args)
        {
            // The settings file lies in the Windows folder. Under Mono Environment.SystemDirectory
            // is empty and initSetting throws, so it runs on Windows only.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                DataMoudle.initSetting();
            }
            DataMoudle.timeSet();
            if (DataMoudle.initPrvcCityData())
            {
                Console.WriteLine("add.dat: " + DataMoudle.prvcCityData.Count + " pairs");
            }
            else
            {
                Console.WriteLine("add.dat: none");
            }
            DataMoudle.initRegionData();
            foreach (KeyValuePair<string, HashSet<string>> region in DataMoudle.regionData)
            {
                Console.WriteLine(region.Key + ": " + region.Value.Count + " segments");
            }

            string outDir = args.Length > 1 ? args[1] : DataMoudle.outPath;
            string[] names = { "cmmc", "cutc", "ctc" };
            string[] tags = { DataMoudle.cmmc, DataMoudle.cutc, DataMoudle.ctc };
            Regex phoneRgx = DataMoudle.getRgxByIsPhoneNum();
            List<string> phones = new List<string>();
            foreach (string line in File.ReadAllLines(args[0], Encoding.Default))
            {
                if (phoneRgx.IsMatch(line))
                {
                    phones.Add(line);
                }
            }
            for (int i = 0; i < names.Length; i++)
            {
                Regex tagRgx = new Regex(DataMoudle.getNumTagPattern(tags[i]));
                List<string> nums = phones.FindAll(tagRgx.IsMatch);
                string fName = Path.Combine(outDir, names[i] + ".txt");
                if (DataMoudle.WriteFileFromList(fName, nums))
                {
                    Console.WriteLine(fName + ": " + nums.Count + " numbers");
                }
            }
            DataMoudle.showCostTime();
        }
    }
}
