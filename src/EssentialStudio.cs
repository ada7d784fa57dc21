/*
 * Reads install, sample and license-key details for each installed version from HKEY_LOCAL_MACHINE
 * and merges them into InstallInfo.xml in the current working directory. Essential picks the
 * normal or digitally signed registry branch from the executable's folder. It then runs
 * InstallLocation before SamplesLocation, because XMLParseInstalled creates the per-version
 * EssentialStudio entries and the empty SamplePath children that XMLParseSample later fills. For
 * the version equal to this assembly's version, InstallLocation can start the generator of each
 * other installed platform as a hidden process. EssentialStudioKeys attaches license key names to
 * entries that must already exist.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    class EssentialStudio
    {
        #region Fields
        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE whose subkeys are version names; each subkey holds a
        /// sample folder, either in its default value (before 16.2) or in one value per platform.
        /// </summary>
        public string sampleLocation = "SOFTWARE\\Syncfusion\\Essential Suite\\SamplesFolder";
        /// <summary>
        /// Subkeys here are version names, but the key also holds lettered subkeys such as Keys and
        /// Digitally Signed Binaries, which InstallLocation filters out.
        /// </summary>
        string studioLocation = "SOFTWARE\\Syncfusion\\Essential Suite\\InstalledVersions";
        /// <summary>
        /// Used instead of studioLocation when the executable's folder path contains "digitally
        /// signed"; for its version subkeys only the default value is read as the install path.
        /// </summary>
        string digitallySignedLocation = "SOFTWARE\\Syncfusion\\Essential Suite\\InstalledVersions\\Digitally Signed Binaries";
        RegistryKey key;
        /// <summary>
        /// Shared by InstallLocation and CallOtherPlatformsInstallInfo: it stays open after
        /// XMLParseInstalled so per-platform install paths can still be read from it, and is closed
        /// only after that.
        /// </summary>
        RegistryKey versionKey;
        string path;
        string versionInstalled;
        private String CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static bool IsException = false;
        string isstudioLocation = string.Empty;
        string issampleLocation = string.Empty;
        /// <summary>
        /// Set by Essential before InstallLocation reads it to choose the registry branch.
        /// </summary>
        bool isDigitalSignedSetup = false;
        string installedPlatforms = string.Empty;
        /// <summary>
        /// Advanced once per samples subkey in SamplesLocation, even when that subkey fails. Both
        /// XML methods use it as an index into the EssentialStudio elements and only test whether
        /// an element exists there.
        /// </summary>
        int checkSiblingNode = 0;
        /// <summary>
        /// Application base directory; Essential checks it for "digitally signed", and it does not
        /// follow the working-directory changes made when other generators are launched.
        /// </summary>
        string currentPath = AppDomain.CurrentDomain.BaseDirectory.ToString();
        #endregion
        #region Methods
        /// <summary>
        /// Essential Studio install and samples location
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="isRunAnotherPlatformInstallInfoGenerator"></param>
        public void Essential(string platform, bool isRunAnotherPlatformInstallInfoGenerator)
        {
            //Verifying the location is digitally signed build.
            if(currentPath.ToLower().Contains("digitally signed"))
            {
                // The path is lowered first, so a folder named "Digitally Signed" matches as well.
                isDigitalSignedSetup = true;
            }
            //Get Essential Studio install location
            InstallLocation(platform, isRunAnotherPlatformInstallInfoGenerator);
            //Gte Essential Studio samples location
            SamplesLocation(platform);         
        }

        /// <summary>
        /// For each version subkey, chooses the install path, gathers license values and platform
        /// names, writes them through XMLParseInstalled, and for the running version may start
        /// other platforms' generators. Nothing is written when the chosen root key is missing.
        /// </summary>
        public void InstallLocation(string platformName, bool isRunAnotherPlatformInstallInfoGenerator)
        {
            string isLicensenotenforced = string.Empty;
            string isLicenseenforced = string.Empty;
            if (isDigitalSignedSetup)
            {
                key = Registry.LocalMachine.OpenSubKey(digitallySignedLocation);
            }
            else
            {
                key = Registry.LocalMachine.OpenSubKey(studioLocation);
            }
            if (key != null)
            {
                foreach (string version in key.GetSubKeyNames())
                {
                    // Reset per version so that license values from one version are not written
                    // into the next version's entry.
                    isLicensenotenforced = string.Empty;
                    isLicenseenforced = string.Empty;
                    string installedPlatform = string.Empty;
                    if (!Regex.IsMatch(version, "^[a-zA-Z]"))
                    {
                        //check whether input version is lesser than 16.2.
                        bool isLesserthanSixteenVolumeTwo = IsLesserthanSixteenVolumeTwo(version);
                        //If it is digitally signed setup.
                        if (isDigitalSignedSetup)
                        {
                            // In the signed branch the default value is the path whatever the
                            // version, so the 16.2 split below does not apply.
                            versionKey = Registry.LocalMachine.OpenSubKey(digitallySignedLocation + "\\" + version);
                            if (versionKey != null)
                            {
                                path = versionKey.GetValue("") as string;
                            }
                        }
                        else
                        {
                            versionKey = Registry.LocalMachine.OpenSubKey(studioLocation + "\\" + version);
                            //If input version is greater than 16.2.
                            if (versionKey != null)
                            {
                                // Before 16.2 a single install path sits in the default value.
                                // Later versions store one path per platform under the platform's
                                // name, and the source add-on path under its own value name.
                                if (isLesserthanSixteenVolumeTwo)
                                {
                                    path = versionKey.GetValue("") as string;
                                }
                                else
                                {                                    
                                    // The comparison ignores case, so any casing of "source code
                                    // add on" selects the "Source Add on Path" value.
                                    if (platformName.ToLower().Equals("source code add on"))
                                    {
                                        path = versionKey.GetValue("Source Add on Path") as string;
                                    }
                                    else
                                    {
                                        path = versionKey.GetValue(platformName) as string;
                                    }
                                }
                            }
                        }
                        isstudioLocation = path;
                        // The version key's value names drive both the license lookup and the
                        // platform list below.
                        string[] nameofKeys = versionKey.GetValueNames();
                        List<string> keysList = new List<string>(nameofKeys);
                        //Get the license information
                        if (keysList.Contains("LicenseNotEnforced"))
                        {
                            // If reading fails, the error is logged and the license string stays
                            // empty, so the entry is still written.
                            try
                            {
                                isLicensenotenforced = versionKey.GetValue("LicenseNotEnforced") as string;
                            }
                            catch (Exception ex)
                            {
                                // The log is relative to the current directory. Appended entries
                                // start with blank lines, a new file starts directly with the
                                // timestamp, and each entry ends with 65 asterisks.
                                if (File.Exists("InstallInfo.log"))
                                {
                                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                                else
                                {
                                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                            }

                        }
                        if (keysList.Contains("LicenseEnforced"))
                        {
                            try
                            {
                                isLicenseenforced = versionKey.GetValue("LicenseEnforced") as string;
                            }
                            catch (Exception ex)
                            {
                                if (File.Exists("InstallInfo.log"))
                                {
                                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                                else
                                {
                                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                            }

                        }
                        // Each value name that survives the filter counts as an installed
                        // platform; the filter removes the unnamed default value and the
                        // bookkeeping values.
                        string sourceplatform = string.Empty;
                        //Get platform information
                        foreach (string nameofKey in versionKey.GetValueNames())
                        {
                            if (!string.IsNullOrEmpty(nameofKey) && !nameofKey.Equals("ReleaseType") && !nameofKey.Equals("BootstrapperPath") && !nameofKey.Equals("LicenseEnforced") && !nameofKey.Equals("LicenseNotEnforced") && !nameofKey.Equals("Source Add on Path") && !nameofKey.Equals("KeyPlatforms"))
                            {
                                // This value contributes its data instead of its name. Example:
                                // with "A,B," collected, the trailing comma is trimmed and ",X"
                                // appended, giving "A,B,X"; if it comes first, the result is ",X".
                                if (nameofKey == "Digitally Signed Binaries")
                                {
                                    if (!string.IsNullOrEmpty(installedPlatform))
                                    {
                                        installedPlatform = installedPlatform.TrimEnd(',');
                                    }
                                    installedPlatform = installedPlatform + "," +versionKey.GetValue("Digitally Signed Binaries");
                                }                               
                                else if (nameofKey == "Source Code Add On")
                                {
                                    // The add-on value is kept separately for SourcePlatforms,
                                    // while its name still joins the platform list.
                                    sourceplatform = versionKey.GetValue("Source Code Add On") as string;
                                    installedPlatform += nameofKey + ",";
                                }
                                else
                                {
                                    installedPlatform += nameofKey + ",";
                                }
                            }
                        }
                        // Trimming both ends removes the trailing comma left by ordinary names and
                        // a leading comma from a first Digitally Signed entry, so ",X,A," becomes
                        // "X,A".
                        installedPlatform = installedPlatform.Trim(',');
                        sourceplatform = sourceplatform.Trim(',');                       
                        // The install path chosen above goes in here; SamplesLocation writes the
                        // sample path later.
                        XMLParseInstalled(version, "InstalledPath", isstudioLocation, installedPlatform, isLicensenotenforced, isLicenseenforced, sourceplatform);
                        // Only a non-signed entry named exactly like this assembly's version can
                        // launch other platforms, and only when the caller allows it and the
                        // version is 16.2 or later.
                        if (!isDigitalSignedSetup && version.Equals(CurrentVersion))
                        {
                            if (isRunAnotherPlatformInstallInfoGenerator && !isLesserthanSixteenVolumeTwo)
                                CallOtherPlatformsInstallInfo(platformName, installedPlatform);
                        }
                        // Closed only after CallOtherPlatformsInstallInfo, which reads platform
                        // paths from this same key.
                        versionKey.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the version subkeys of the samples key, writes each version's sample folder
        /// through XMLParseSample, and advances checkSiblingNode once per subkey.
        /// </summary>
        public void SamplesLocation(string platformName)
        {
            key = Registry.LocalMachine.OpenSubKey(sampleLocation);
            if (key != null)
            {
                foreach (String version in key.GetSubKeyNames())
                {
                    // Any exception for one version is swallowed so the loop goes on to the next
                    // one. Examples are a subkey that cannot be opened, or a matching entry
                    // without the SamplePath child.
                    try
                    {
                        // Reset so that a version with no usable path writes an empty sample path
                        // rather than the previous version's folder.
                        issampleLocation = null;
                        versionKey = Registry.LocalMachine.OpenSubKey(sampleLocation + "\\" + version);
                        //If input version is lesser than 16.2 then path will be deafult value.
                        if (IsLesserthanSixteenVolumeTwo(version))
                        {
                            path = versionKey.GetValue("") as string;
                        }
                        //If input version is greater than 16.2, 
                        //then we need to get path for corresponding platform.
                        else
                        {
                            // From 16.2 on, the value named after the requested platform is read;
                            // if it is missing the result is null, which leaves the sample path
                            // empty.
                            path = versionKey.GetValue(platformName) as string;
                        }
                        if (!string.IsNullOrEmpty(path))
                            issampleLocation = path;

                        XMLParseSample(version, "SamplePath", issampleLocation);
                        versionKey.Close();
                    }
                    catch
                    {
                        //Checking a value in Rgisrty returns null.
                    }
                    // Counted outside the try, so the index advances even when a version fails.
                    checkSiblingNode = checkSiblingNode + 1;
                }
            }
        }

        /// <summary>
        /// To parse XMLfile for Studio version and location
        /// </summary>
        /// <param name="version"></param>
        /// <param name="pathType"></param>
        /// <param name="path"></param>
        public void XMLParseInstalled(string version, string PathType, string path, string installPlatform, string LicenseNotEnforced, string LicenseEnforced,string sourcePlatform)
        {
            // Relative path, so the file is loaded from and saved to the current working
            // directory.
            string xmlLocation = "InstallInfo.xml";

            XmlDocument xmlDoc = new XmlDocument();
            // The file must already exist; if Load throws, neither this method nor InstallLocation
            // catches it.
            xmlDoc.Load(xmlLocation);
            XmlElement xmlelement;
            XmlElement newElement;

            string studioElement = "EssentialStudio";
            string studioAttribute = "Version";

            XmlNodeList xnList = xmlDoc.SelectNodes("//EssentialStudios");
            foreach (XmlNode xn in xnList)
            {
                // Starts as the EssentialStudio element at index checkSiblingNode; when none
                // exists at that index it is null, and the version search below is skipped.
                XmlNode siblingNode = xmlDoc.GetElementsByTagName(studioElement)[checkSiblingNode];
                // Children are always read from the first EssentialStudios element, whichever one
                // the outer loop is on.
                foreach (XmlNode xn1 in xnList[0].ChildNodes)
                {
                    if (siblingNode != null)
                    {
                        // Read moves the reader onto the child element, so GetAttribute returns
                        // its Version, or null when the child has none.
                        XmlNodeReader nodeReader = new XmlNodeReader(xn1);
                        nodeReader.Read();
                        versionInstalled = nodeReader.GetAttribute("Version");
                        nodeReader.Close();
                        //The entry of this version takes the path
                        if (versionInstalled == version)
                        {
                            siblingNode = xn1;
                            break;
                        }
                    }
                }
                // Decided by the last Version read: a match adds the path to that entry, and
                // anything else builds a complete new entry.
                if (versionInstalled != version)
                {
                    xmlelement = xmlDoc.CreateElement(studioElement);
                    xmlelement.SetAttribute(studioAttribute, version);

                    /* Keys */
                    newElement = xmlDoc.CreateElement("Keys");
                    // Keys must stay the first child, because EssentialStudioKeys.XMLParse appends
                    // Key elements to FirstChild.
                    xmlelement.AppendChild(newElement);

                    /* Studio path */
                    newElement = xmlDoc.CreateElement(PathType);
                    newElement.InnerText = path;
                    xmlelement.AppendChild(newElement);

                    /*InstalledPlatforms*/
                    newElement = xmlDoc.CreateElement("InstalledPlatforms");
                    newElement.InnerText += installPlatform;
                    xmlelement.AppendChild(newElement);

                    /*SourcePlatforms*/
                    newElement = xmlDoc.CreateElement("SourcePlatforms");
                    newElement.InnerText = sourcePlatform;
                    xmlelement.AppendChild(newElement);

                    /* LicenseNotEnforced */
                    newElement = xmlDoc.CreateElement("LicenseNotEnforced");
                    newElement.InnerText = LicenseNotEnforced;
                    xmlelement.AppendChild(newElement);

                    /* LicenseEnforced */
                    newElement = xmlDoc.CreateElement("LicenseEnforced");
                    newElement.InnerText = LicenseEnforced;
                    xmlelement.AppendChild(newElement);

                    //samples path
                    newElement = xmlDoc.CreateElement("SamplePath");
                    // Left empty so that XMLParseSample can fill it later through
                    // SelectSingleNode.
                    newElement.InnerText = "";
                    xmlelement.AppendChild(newElement);

                    xn.AppendChild(xmlelement);
                }
                else
                {
                    // For an existing version only another path element is appended; its platform
                    // and license children are left as they were.
                    newElement = xmlDoc.CreateElement(PathType);
                    newElement.InnerText = path;
                    siblingNode.AppendChild(newElement);
                }
            }
            // Saved once per call, after every EssentialStudios element has been processed.
            xmlDoc.Save(xmlLocation);
        }

        /// <summary>
        /// To parse XMLfile for Samples version and location
        /// </summary>
        /// <param name="version"></param>
        /// <param name="pathType"></param>
        /// <param name="path"></param>
        public void XMLParseSample(string version, string PathType, string path)
        {
            string xmlLocation = "InstallInfo.xml";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlLocation);
            XmlElement xmlelement;
            XmlElement newElement;
            string studioElement = "EssentialStudio";
            string studioAttribute = "Version";

            XmlNodeList xnList = xmlDoc.SelectNodes("//EssentialStudios");
            foreach (XmlNode xn in xnList)
            {
                // Stays true unless an existing entry has the same Version; the loop does not stop
                // at the first match, so every matching entry is updated.
                bool isnewnode = true;
                XmlNode siblingNode = xmlDoc.GetElementsByTagName(studioElement)[checkSiblingNode];
                foreach (XmlNode xn1 in xnList[0].ChildNodes)
                {
                    if (siblingNode != null)
                    {
                        XmlNodeReader nodeReader = new XmlNodeReader(xn1);
                        nodeReader.Read();
                        versionInstalled = nodeReader.GetAttribute("Version");
                        nodeReader.Close();
                        if (versionInstalled == version)
                        {
                            // Overwrites the text of the existing child named PathType; if that
                            // child is missing this throws, and SamplesLocation swallows the
                            // exception.
                            xn1.SelectSingleNode(PathType).InnerText = path;
                            isnewnode = false;
                        }

                    }
                }
                // A version found only in the samples key gets a minimal entry that holds just the
                // sample path.
                if (isnewnode)
                {
                    xmlelement = xmlDoc.CreateElement(studioElement);
                    xmlelement.SetAttribute(studioAttribute, version);

                    /* Samples path */
                    newElement = xmlDoc.CreateElement(PathType);
                    newElement.InnerText = path;
                    xmlelement.AppendChild(newElement);

                    xn.AppendChild(xmlelement);

                }
                // Saved inside the loop, once per EssentialStudios element.
                xmlDoc.Save(xmlLocation);
            }
        }

        /// <summary>
        /// To verify regsitry version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool IsLesserthanSixteenVolumeTwo(string version)
        {
            // Defaults to false, so any parse failure is treated as 16.2 or later.
            bool isLesserthanSixteenVolumeTwo = false;
            try
            {
                string[] versions = version.Split('.');
                //Verifying version is lesser than 16.2.
                if (Convert.ToInt32(versions[0]) < 16 || ((Convert.ToInt32(versions[0]) == 16) && (Convert.ToInt32(versions[1]) < 2)))
                {
                    isLesserthanSixteenVolumeTwo = true;
                }
            }
            catch
            {
            }
            return isLesserthanSixteenVolumeTwo;
        }
        /// <summary>
        /// To run given InstallInfoGenerator.exe
        /// </summary>    
        /// <param name="path"></param>
        /// <param name="platformName"></param>
        public void RunOtherPlatformsInstallInfo(string path, string platformName)
        {
            try
            {
                // path is expected to be the generator's folder; the executable name is added
                // here.
                string fileName = Path.Combine(path, "InstallInfoGenerator.exe");
                if (File.Exists(fileName))
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = fileName;
                    // Both arguments are quoted, so platform X gives "X" "currentinstall" and a
                    // name with spaces stays one argument.
                    process.StartInfo.Arguments = "\"" + platformName + "\"" + " " + "\"" + "currentinstall" + "\"";
                    process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    // With shell execution off, CreateNoWindow takes effect and the child runs
                    // without a console window.
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;

                    // No WorkingDirectory is set, so the child inherits this process's current
                    // directory; switching it to the executable's folder makes the child's
                    // relative paths resolve there. It also changes this process's directory,
                    // which CallOtherPlatformsInstallInfo restores.
                    Environment.CurrentDirectory = Path.GetDirectoryName(process.StartInfo.FileName);
                    process.Start();
                    // Dispose only releases the handle; the child keeps running and is not waited
                    // for.
                    process.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The log path is relative and may already point into the target generator's
                // folder at this point.
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }
        }
        /// <summary>
        /// Starts the generator of every other platform in installedPlatformList, using install
        /// paths stored as values of versionKey, which must still be open.
        /// </summary>
        public void CallOtherPlatformsInstallInfo(string platformName, string installedPlatformList)
        {
            try
            {
                // Saved so the working directory changed by each launch can be restored at the
                // end.
                string currentpath = Environment.CurrentDirectory;
                string[] installedPlatforms = installedPlatformList.Split(',');
                foreach (string installedPlatform in installedPlatforms)
                {
                    string path = string.Empty;
                    if (versionKey != null)
                    {
                        // Each platform name is also a value name holding that platform's install
                        // folder; a platform without such a value is skipped.
                        path = versionKey.GetValue(installedPlatform) as string;
                    }
                    //Process started when path is valid.
                    if (!string.IsNullOrEmpty(path))
                    {
                        //check the path ends with \
                        if (!path.EndsWith("\\"))
                        {
                            // Example: "C:\Root\Plat" becomes "C:\Root\Plat\" and then
                            // "C:\Root\Plat\Utilities\InstallInfoGenerator".
                            path = path + "\\";
                        }

                        //Process should not trigger for current assembly invoked platform.
                        if (!string.IsNullOrEmpty(installedPlatform) && !installedPlatform.Trim().ToLower().Equals(platformName.Trim().ToLower()))
                        {
                            // The platform that is already running, matched ignoring case and
                            // surrounding spaces, never reaches here. A folder contained in the
                            // original working directory is also skipped, so the running generator
                            // does not start itself.
                            path = path + "Utilities\\InstallInfoGenerator";
                            //Process should not trigger for current assembly invoked location.
                            if (!currentpath.Contains(path))
                            {
                                //Should start for each and every platform. 
                                RunOtherPlatformsInstallInfo(path, installedPlatform.Trim());
                            }
                        }
                    }
                }
                //Initilize the environment current directory using backup location.
                Environment.CurrentDirectory = currentpath;
            }
            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Records license key names under the matching EssentialStudio entries. Run it after the
    /// install entries exist in InstallInfo.xml, because nothing is added when no entry matches.
    /// </summary>
    class EssentialStudioKeys
    {
        #region Fields
        /// <summary>
        /// Only the value names of this key are used; their data is never read.
        /// </summary>
        string studioLocation = "SOFTWARE\\Syncfusion\\Essential Suite\\InstalledVersions\\Keys";
        RegistryKey key;
        string versionInstalled;
        private String CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        #endregion
        #region Methods
        /// <summary>
        /// To get license keys.
        /// </summary>
        public void LicenseKeys()
        {
            key = Registry.LocalMachine.OpenSubKey(studioLocation);
            if (key != null)
            {
                //Getting version and license keys.
                string[] nameofKeys = key.GetValueNames();
                if (nameofKeys.Length > 0)
                {
                    foreach (string nameofKey in nameofKeys)
                    {
                        if (!string.IsNullOrEmpty(nameofKey))
                        {
                            //converting into char values
                            char[] version = nameofKey.ToCharArray();
                            string versions = string.Empty;
                            // The version comes from fixed character positions. If index 4 is 'e',
                            // characters 2, 6 and 10 are joined with periods, so '7','1','2' give
                            // "7.1.2". Otherwise characters 2 and 4 form the first part, giving
                            // for example "17.1.2" from characters 2, 4, 8 and 12.
                            if (version[4].Equals('e'))
                                //Replacing no of platform letters with empty place and replacing the period(.) and combining the version
                                versions = version[2] + "." + version[6] + "." + version[10];
                            else
                                //Replacing no of platform letters with empty place and replacing the period(.) and combining the version
                                versions = version[2] + "" + version[4] + "." + version[8] + "." + version[12];
                            //Validating & converting the key only if key starts with names and key ends with '='
                            if (nameofKey.StartsWith("@") || nameofKey.StartsWith("M") || nameofKey.StartsWith("E") || nameofKey.StartsWith("U") || nameofKey.StartsWith("S"))
                            {
                                // Only names with one of the listed first characters that also end
                                // in '=' are written; any other name is skipped, even though a
                                // version was computed for it.
                                if (nameofKey.EndsWith("="))
                                {
                                    if (nameofKey.StartsWith("M") || nameofKey.StartsWith("U") || nameofKey.StartsWith("E") || nameofKey.StartsWith("S"))
                                    {
                                        //removing the first two letters to get the encoded key
                                        string encodedKey = string.Empty;
                                        // The first two characters are dropped and the rest is
                                        // Base64-decoded as ASCII. The version is then taken from
                                        // the same positions in the decoded text, but the stored
                                        // key is still the original name.
                                        encodedKey = nameofKey.Remove(0, 2);
                                        //decoding the license key
                                        byte[] base64key = Convert.FromBase64String(encodedKey);
                                        string decryptedKey = System.Text.Encoding.ASCII.GetString(base64key);
                                        //converting the decoded key into char values
                                        version = decryptedKey.ToCharArray();
                                        if (version[4].Equals('e'))
                                            //Replacing no of platform letters with empty place and replacing the period(.) and combining the version
                                            versions = version[2] + "." + version[6] + "." + version[10];
                                        else
                                            //Replacing no of platform letters with empty place and replacing the period(.) and combining the version
                                            versions = version[2] + "" + version[4] + "." + version[8] + "." + version[12];
                                        XMLParse(versions, nameofKey);
                                    }
                                    else
                                    {
                                        // Names starting with '@' keep the version computed from
                                        // the name itself.
                                        XMLParse(versions, nameofKey);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To create InstalledPlatform element in XML File
        /// </summary>
        /// <param name="version"></param>
        /// <param name="key"></param>
        public void XMLParse(string version, string key)
        {
            string xmlLocation = "InstallInfo.xml";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlLocation);
            XmlElement newElement;

            XmlNodeList xnList = xmlDoc.SelectNodes("//EssentialStudios");
            // Only children of the first EssentialStudios element are searched, and MinimalInstall
            // elements are skipped.
            foreach (XmlNode xn in xnList[0].ChildNodes)
            {
                if (xn != null && !xn.Name.Equals("MinimalInstall"))
                {
                    XmlNodeReader nodeReader = new XmlNodeReader(xn);
                    nodeReader.Read();
                    versionInstalled = nodeReader.GetAttribute("Version");
                    nodeReader.Close();
                    if (versionInstalled.Contains(version))
                    {
                        newElement = xmlDoc.CreateElement("Key");
                        newElement.InnerText = key;
                        // The key goes into the first child, which XMLParseInstalled creates as
                        // the Keys element.
                        xn.FirstChild.AppendChild(newElement);
                        // Saved after each match, so keys already added stay in the file if a
                        // later step fails.
                        xmlDoc.Save(xmlLocation);
                    }
                }
            }
        }
        #endregion
    }
}
