/*
 * Holds the program's settings and lookup data as static state shared by the whole application.
 * initSetting loads four semicolon-separated prefix lists, an output path and a 0/1 flag from an
 * INI file in the parent of the system directory. When the file is absent it creates it with the
 * in-memory values; when a key is empty or invalid it rewrites that key with its fallback.
 * initPrvcCityData and initRegionData fill two static dictionaries from text files, and
 * getRgxByIsPhoneNum reads pre2, so initSetting should run first for the file's value to apply.
 * The remaining helpers write settings back, time an operation and dump a list of lines to a file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Ini;

namespace NumMagicCube
{
    class DataMoudle
    {
        /// <summary>
        /// The same file name is used for the existence check in initSetting and for every IniFile
        /// that getINIFile returns.
        /// </summary>
        public static string setFileName = "MagicPhoneNum.INI";
        public static string NumTagSection = "NumTagSetting";
        public static string settingSection = "Setting";

        #region "默认参数"
        /// <summary>
        /// These are live values: they start equal to the default constants below, initSetting
        /// replaces them from the INI file, and writeAllNumTag writes them back. Each is a
        /// semicolon-separated list of digit prefixes.
        /// </summary>
        public static string pre2 = "13;14;15;17;18;16;19;";
        public static string cmmc = "1340;1341;1342;1343;1344;1345;1346;1347;1348;135;136;137;138;139;1440;147;148;150;151;152;157;158;159;172;178;182;183;184;187;188;198;165;1703;1705;1706";
        public static string cutc = "130;131;132;145;146;155;156;166;175;176;185;186;167;1704;1707;1708;1709;171";
        public static string ctc = "133;1349;1410;149;153;173;17400;17401;17402;17403;17404;17405;177;180;181;189;191;199;1700;1701;1702";
        public static string outPath = @"c:\";
        /// <summary>
        /// Stored as 0 or 1, because initSetting accepts only those two strings from the file.
        /// </summary>
        public static int pathChangeChek = 0;
        /// <summary>
        /// Fallbacks that are written to the INI file and adopted whenever a key reads back empty.
        /// </summary>
        public const string defaultPre2 = "13;14;15;17;18;16;19;";
        public const string defaultCmmc = "1340;1341;1342;1343;1344;1345;1346;1347;1348;135;136;137;138;139;1440;147;148;150;151;152;157;158;159;172;178;182;183;184;187;188;198;165;1703;1705;1706";
        public const string defaultCutc = "130;131;132;145;146;155;156;166;175;176;185;186;167;1704;1707;1708;1709;171";
        public const string defaultCtc = "133;1349;1410;149;153;173;17400;17401;17402;17403;17404;17405;177;180;181;189;191;199;1700;1701;1702";
        public const string defaultOutPath = @"c:\";
        #endregion
        public static void initSetting()
        {
            // Existence is checked in the parent of the system directory, e.g.
            // C:\Windows\MagicPhoneNum.INI when the system directory is C:\Windows\System32.
            string outerMagic8InitFilePath = Directory.GetParent(Environment.SystemDirectory).FullName + "\\" + setFileName;
            
            FileInfo outerSetFinfo = new FileInfo(outerMagic8InitFilePath);
            IniFile iniFile = getINIFile();
            if (!outerSetFinfo.Exists)//如果该设置文件不存在，则创建并写入默认配置
            {
                // The file is only created empty here. Any open error is swallowed, and the writes
                // below still go through the IniFile.
                FileStream fs = null;
                try
                {
                    fs=File.Open(outerMagic8InitFilePath, FileMode.OpenOrCreate);
                }
                catch (Exception)
                {}
                finally
                {
                    if (fs!=null)
                    {
                        fs.Close();
                    }
                }
                // Writes the current static values, which are the defaults unless something
                // changed them before this call.
                iniFile.IniWriteValue(NumTagSection, "pre2", pre2);
                iniFile.IniWriteValue(NumTagSection, "cmmc", cmmc);
                iniFile.IniWriteValue(NumTagSection, "cutc", cutc);
                iniFile.IniWriteValue(NumTagSection, "ctc", ctc);
                iniFile.IniWriteValue(settingSection, "outPath", outPath);
                iniFile.IniWriteValue(settingSection, "pathChangeChek", Convert.ToString(pathChangeChek));
            }
            else//存在则读取并设置相关参数内容
            {
                // Each key is read, and an empty result both resets the in-memory value and
                // repairs the file with the default, so later reads find a value.
                pre2 = iniFile.IniReadValue(NumTagSection, "pre2");
                if (pre2 == null || pre2.Length == 0)//对话框第二页内容为空
                {
                    iniFile.IniWriteValue(NumTagSection, "pre2", defaultPre2);
                    pre2 = defaultPre2;
                }
                cmmc = iniFile.IniReadValue(NumTagSection, "cmmc");
                if (cmmc == null || cmmc.Length == 0)//对话框第二页内容为空
                {
                    iniFile.IniWriteValue(NumTagSection, "cmmc", defaultCmmc);
                    cmmc = defaultCmmc;
                }
                cutc = iniFile.IniReadValue(NumTagSection, "cutc");
                if (cutc == null || cutc.Length == 0)//对话框第二页内容为空
                {
                    iniFile.IniWriteValue(NumTagSection, "cutc", defaultCutc);
                    cutc = defaultCutc;
                }
                ctc = iniFile.IniReadValue(NumTagSection, "ctc");
                if (ctc == null || ctc.Length == 0)//对话框第二页内容为空
                {
                    iniFile.IniWriteValue(NumTagSection, "ctc", defaultCtc);
                    ctc = defaultCtc;
                }
                outPath = iniFile.IniReadValue(settingSection, "outPath");
                if (outPath == null || outPath.Length == 0)//输出文件的默认路径为空
                {
                    iniFile.IniWriteValue(settingSection, "outPath", defaultOutPath);
                    outPath = defaultOutPath;
                }
                
                string pcckStr=iniFile.IniReadValue(settingSection, "pathChangeChek");//路径非法时是否自动修改为默认文件的相关信息
                Regex rgx = new Regex(@"^[01]{1}$");
                // Anything other than exactly 0 or 1 is replaced by the current in-memory flag,
                // which is 0 unless set earlier, so Convert.ToInt32 below gets a single digit.
                if (pcckStr == null || pcckStr.Length == 0 || !rgx.IsMatch(pcckStr))
                {
                    string temp = Convert.ToString(pathChangeChek);
                    iniFile.IniWriteValue(settingSection, "pathChangeChek", temp);
                    pcckStr = temp;
                }
                pathChangeChek = Convert.ToInt32(pcckStr);
            }
        }
        public static Dictionary<string, string> prvcCityData = new Dictionary<string, string>();
        public const string prvcCityFile = "add.dat";
        /// <summary>
        /// Returns true once at least one pair is added. The path is relative, so it resolves
        /// against the process's current directory. An exception stops reading but keeps the pairs
        /// added so far. The dictionary is never cleared, so a second call only adds new keys.
        /// </summary>
        public static bool initPrvcCityData()
        {
            FileStream dataFs = null;
            StreamReader fileReader = null;
            bool result = false;
            try
            {
                // ReadWrite sharing lets the file open while another process holds it open for
                // writing.
                dataFs = File.Open(prvcCityFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileReader = new StreamReader(dataFs, Encoding.Default);
                string line = fileReader.ReadLine();
                while (line != null)
                {
                    // For example, a line key*value*extra maps key to value; fields after the
                    // second are ignored.
                    string[] t = line.Split('*');
                    // Lines without '*' are skipped, and a repeated key keeps its first value.
                    if (t != null && t[0] != null && t.Length > 1 && !prvcCityData.ContainsKey(t[0]))
                    {
                        prvcCityData.Add(t[0], t[1]);
                        if (!result)
                        {
                            result = true;
                        }
                    }
                    line = fileReader.ReadLine();
                }
            }
            catch (Exception)
            {}
            finally
            {
                if (fileReader != null)
                {
                    fileReader.Close();
                }
                if (dataFs != null)
                {
                    dataFs.Close();
                }
            }
            return result;
        }
        public const string regionDataDir = @"Addr_Data\";
        public static Dictionary<string, HashSet<string>> regionData = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Reads every non-empty file in Addr_Data under the application's startup folder and
        /// groups seven-digit numbers by region name. Nothing happens when the folder is missing. A
        /// failure in one file ends reading of that file only, and the loop moves on to the next.
        /// </summary>
        public static void initRegionData()
        {
            DirectoryInfo regionDataInfo = new DirectoryInfo(Application.StartupPath + @"\" + regionDataDir);
            if (regionDataInfo.Exists)
            {
                FileInfo[] dataFiles=regionDataInfo.GetFiles();
                if (dataFiles!=null)
                {
                    foreach (FileInfo dataFile in dataFiles)
                    {
                        if (dataFile.Length>0)
                        {
                            FileStream dataFs = null;
                            StreamReader fileReader = null;
                            try
                            {   
                                dataFs = dataFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                fileReader = new StreamReader(dataFs, Encoding.Default);
                                string line = fileReader.ReadLine();
                                while (line != null)
                                {
                                    // Field 1 is the region and field 2 the number; extra fields
                                    // are ignored. For example, x$R$1234567 adds 1234567 to the
                                    // set for R, while x$R$123456 fails the pattern and is
                                    // dropped. The HashSet discards repeated numbers.
                                    string[] columByTn = line.Split('$');
                                    if (columByTn!=null&& columByTn.Length>=3)
                                    {
                                        HashSet<string> tnHs;
                                        string currRegion = columByTn[1];
                                        string currTn = columByTn[2];
                                        Regex tnRgx = new Regex(@"^1[0-9]{6}$");
                                        if (currRegion != null && currRegion.Length > 0 && tnRgx.Match(currTn).Success)
                                        {
                                            if (regionData.TryGetValue(currRegion, out tnHs))
                                            {
                                                tnHs.Add(currTn);
                                            }
                                            else//当不存在该key，新建Set并以key为键加入字典
                                            {
                                                tnHs = new HashSet<string>();
                                                tnHs.Add(currTn);
                                                regionData.Add(currRegion, tnHs);
                                            }
                                        }
                                    }
                                    line = fileReader.ReadLine();
                                }
                            }
                            catch (Exception)
                            {}
                            finally
                            {
                                if (fileReader != null)
                                {
                                    fileReader.Close();
                                }
                                if (dataFs != null)
                                {
                                    dataFs.Close();
                                }
                            }
                        }
                    }
                }
                
                
            }
        }
        
        /// <summary>
        /// Builds the path from the same parent directory that initSetting uses. C:\Windows becomes
        /// C: plus \ plus \Windows, and two more backslashes and the file name follow, so IniFile
        /// receives C:\\Windows\\MagicPhoneNum.INI.
        /// </summary>
        public static IniFile getINIFile()
        {
            string str = Directory.GetParent(Environment.SystemDirectory).FullName;
            str = str.Substring(0, str.IndexOf(":") + 1) + "\\" + str.Substring(str.IndexOf("\\"));
            return new IniFile(str + "\\\\" + setFileName);
        }
       
        /// <summary>
        /// Creates a new IniFile on each call and writes one key; the static fields are left
        /// unchanged.
        /// </summary>
        public static void writeSetting(string section,string keyName,string val)
        {
            IniFile settingFile = getINIFile();
            settingFile.IniWriteValue(section, keyName, val);
        }
        /// <summary>
        /// Persists only the four prefix lists; outPath and pathChangeChek are not written here.
        /// </summary>
        public static void writeAllNumTag()
        {
            IniFile settingFile = getINIFile();
            settingFile.IniWriteValue(NumTagSection, "pre2", pre2);
            settingFile.IniWriteValue(NumTagSection, "cmmc", cmmc);
            settingFile.IniWriteValue(NumTagSection, "cutc", cutc);
            settingFile.IniWriteValue(NumTagSection, "ctc", ctc);
        }
        public const string adURL = "http://blog.example/author";
        /// <summary>
        /// Zero means no start mark is set.
        /// </summary>
        private static long preTime = 0;
        public static void timeSet()
        {
            preTime = DateTime.Now.Ticks;
        }
        /// <summary>
        /// Shows the milliseconds since timeSet in a message box and clears the mark, so the next
        /// call does nothing until timeSet runs again.
        /// </summary>
        public static void showCostTime()
        {
            if (preTime != 0)
            {
                // Ticks are 100-nanosecond units, so a difference of 25,000,000 ticks divided by
                // TicksPerMillisecond shows as 2500.
                MessageBox.Show("耗时" + (DateTime.Now.Ticks - preTime) / TimeSpan.TicksPerMillisecond + "毫秒");
                preTime = 0;
            }

        }
        /// <summary>
        /// Turns pre2 into an anchored pattern of prefix alternatives followed by digits. Empty
        /// entries from ;; add nothing. A trailing ; still leaves a | after the last real prefix,
        /// and the step below removes it.
        /// </summary>
        public static Regex getRgxByIsPhoneNum()
        {
            string[] pres=pre2.Split(';');
            StringBuilder sb = new StringBuilder();
            sb.Append(@"^");
            if (pres != null)
            {
                sb.Append(@"(");
                for (int i = 0; i < pres.Length;i++ )
                {
                    if (pres[i].Length > 0)
                    {
                        sb.Append(pres[i]);
                    }
                    if (i != pres.Length - 1 && pres[i].Length>0)
                    {
                        sb.Append(@"|");
                    }
                }
                sb.Append(@")");
            }
            sb.Append(@"[0-9]+$");//最终得到^(前缀1| 前缀2 |前缀3 |前缀4)[0-9]+$
            
            string pattern = sb.ToString();
            // Trace with pre2 13;14;: the parts 13, 14 and an empty one give ^(13|14|)[0-9]+$. The
            // last | sits right before ), so it is cut, leaving ^(13|14)[0-9]+$. With an empty
            // pre2 the pattern is ^()[0-9]+$, which matches any digit string.
            int positon = pattern.LastIndexOf('|');
            if (positon > 0 && pattern[positon+1]==')')
            {
                pattern = pattern.Substring(0,positon)+pattern.Substring(positon+1, pattern.Length-positon-1);
            }
            return new Regex(pattern);
        }
        /// <summary>
        /// Unlike getRgxByIsPhoneNum, this returns the pattern text rather than a Regex, has no end
        /// anchor, and skips entries that are not all digits.
        /// </summary>
        public static string getNumTagPattern(string numTags)
        {
            string[] tgs = numTags.Split(';');
            const string numPat = "^[0-9]+$";
            StringBuilder sb = new StringBuilder();
            Regex rgx = new Regex(numPat);
            if (tgs != null)
            {
                sb.Append(@"^(");
                for (int i = 0; i < tgs.Length ; i++)
                {
                    string tg = tgs[i];
                    if (tg.Length == 0 || !rgx.IsMatch(tg))
                    {
                        continue;
                    }
                    sb.Append(tg);
                    // The group closes here only when the final element is a valid tag; otherwise
                    // the trailing | is trimmed below.
                    if (i == tgs.Length - 1)
                    {
                        sb.Append(@")[0-9]+");
                    }
                    else
                    {
                        sb.Append(@"|");
                    }
                }
                // Trace with 135;136;: the loop builds ^(135|136|, skips the empty last part, then
                // replaces the final | to give ^(135|136)[0-9]+. A length above 2 means at least
                // one tag follows ^(.
                if (sb.Length > 2 && sb[sb.Length - 1] == '|')
                {
                    sb.Length--;
                    sb.Append(@")[0-9]+");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. Items are written one per line in the system
        /// ANSI code page. Any failure, including a null list, shows a message box and returns
        /// false.
        /// </summary>
        public static bool WriteFileFromList(string fName, List<string> list)
        {
            StreamWriter sw = null;
            FileStream fs = null;
            bool result = false;
            try
            {
                fs = File.Open(fName, FileMode.Create);
                sw = new StreamWriter(fs, Encoding.Default);   //创建写入流  

                foreach (string item in list)
                {
                    sw.WriteLine(item);
                }
                sw.Flush();     //清空缓冲区  
                // Closing the writer also closes fs; the finally block closes both again, which
                // both stream types permit.
                sw.Close();     //关闭流'
                result = true;
            }
            catch (Exception)
            {
                MessageBox.Show("写入文件" + (fs != null ? fs.Name : fName) + "文件时发生错误!");
                result = false;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return result;
        }
    }
}
