using System;
using System.Xml;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Entry point. Rebuilds InstallInfo.xml from InstallInfoTemplate.xml in the working directory
    /// and runs every collector. Returns 1 on a wrong argument count or any recorded failure,
    /// otherwise 0.
    /// </summary>
    class Program
    {

        //Stores the current installed Framework
        static string framework = String.Empty;
        //Stores and returns the exception status
        public static bool IsException = false;
        //Stores and returns the Current Platform
        public static string currentPlatform = String.Empty;
        /// <summary>
        /// Expects one or two arguments: the platform name, then optionally "currentinstall", which
        /// is compared trimmed and case-insensitively. Any other second argument, or none, passes
        /// true to Essential.
        /// </summary>
        static int Main(string[] args)
        {
            //Catch the errors
            try
            {
                //there is no commandline args passed to the application
                if ((args.Length < 1) || (args.Length > 2))
                {
                    Console.WriteLine("Please Pass the Correct number of arguments");
                    return 1;
                }
                // The framework read that follows must stay before ReplaceInstallInfoXMLFile,
                // which deletes InstallInfo.xml. CurrentFrameworkWrite at the end puts the saved
                // value back into the fresh copy. An empty platform argument is accepted and only
                // skips the platform update.
                currentPlatform = args[0];
                //Read the current installed .NET Framework from the InstallInfo.xml                
                CurrentFrameworkRead();
                // Replace the Template XML with InstallInfo.xml
                bool res = ReplaceInstallInfoXMLFile();
                //Templare XML exists
                if (res)
                {
                    //If the platform is entered, update the platform to the XML.
                    if (!String.IsNullOrEmpty(currentPlatform))
                        // Update Current platform to InstallInfo XML
                        UpdateCurrentPlatform(currentPlatform);

                    // Collectors run in this fixed order. If one throws out of its own method,
                    // Main's catch skips all the rest, including the framework write-back.
                    Framework obj = new Framework();
                    //Get and Update the .NET Framework
                    obj.Frameworkinstalled();

                    //Read the Installed Browsers
                    Browser objbrowser = new Browser();
                    //Get Install Browser Information
                    objbrowser.Browsers();

                    //Instance of MVC Class
                    ASPMVC mvc = new ASPMVC();
                    //Get MVC version
                    mvc.MVC();

                    //Instance of UWP tools
                    UWP obj_uwptool = new UWP();
                    //Get UWP tools informations.
                    obj_uwptool.UWPDeveloperTools();

                    //Instance of Devenv
                    Devenv obj_IDE = new Devenv();
                    //Get Installed Visual Studio information
                    obj_IDE.IDE();

                    //Instance of SilverLight
                    Silverlight objsilver = new Silverlight();
                    //Update installed Silver light SDK in XML
                    objsilver.silverlights();

                    //Instance of Mango
                    Mango objmango = new Mango();
                    //Update installed Mango to the XML
                    objmango.InstalledMango();

                    //Instance of IIS
                    IIS obj_iis = new IIS();
                    //Update the Installed IIS Information to XML
                    obj_iis.GetIIS();

                    //Instance of IIS Express
                    IISExpress obj_IISexpress = new IISExpress();
                    //Update the Installed IIS Express Information to XML
                    obj_IISexpress.GetIISExpress();

                    //Instance of IIS server
                    ASPServer aSPServer = new ASPServer();
                    //Update the installed ASP.Net Server Information to XML
                    aSPServer.GetASPServer();

                    //Instance of HTTP activation
                    HttpActivation httpActivation = new HttpActivation();
                    //Update the HTTP activation status to XML.
                    httpActivation.HttpActive();

                    //Instance of SDK
                    SDK obj_Sdk = new SDK();
                    //Checks and Update the installed SDK's in the XML.
                    obj_Sdk.SDKInstalled();

                    //Instance of Node
                    Node objnode = new Node();
                    //Updates the installed Node's Information in the current XML
                    objnode.NodeJsInstalled();

                    //Instance of OS
                    OS os = new OS();
                    //Get the Installed OS information and Update it to XML
                    os.OSInformation();

                    //Instance of antivirus
                    CheckAntiVirus checkAntiVirus = new CheckAntiVirus();
                    //Read all installed the Anit-Virus Information and Update the Information to XML
                    checkAntiVirus.AntiVirusInformation();

                    //Instance of SQL Sever
                    SQLServer objsqlserver = new SQLServer();
                    //Update the installed SQL Server Information to the XML
                    objsqlserver.MSSQLServer();

                    //To check whether the Commandlind arguments are Current install or Required Install
                    //EssentialStudio Installed location is updated in CurrentInstall etc, based on specific conditions
                    if ((args.Length == 2) && args[1].Trim().ToLower().Equals("currentinstall"))
                    {
                        //Instance of EsssentialStudio
                        EssentialStudio obj_Essential = new EssentialStudio();
                        //EssentialStudio manually
                        obj_Essential.Essential(currentPlatform, false);
                    }
                    else
                    {
                        //Instance of EsssentialStudio
                        EssentialStudio obj_Essential = new EssentialStudio();
                        //EssentialStudio manually
                        obj_Essential.Essential(currentPlatform, true);
                    }

                    //Instance of EssentialStudio keys
                    EssentialStudioKeys objkeys = new EssentialStudioKeys();
                    //Update the Essential Studio license keys
                    objkeys.LicenseKeys();

                    //Instance of MSI excutable
                    MSIExec obj_MSIEXEC = new MSIExec();
                    //Get the Installed MSI exe information.
                    obj_MSIEXEC.MSI();

                    //Instance of Android class
                    Android obj_android = new Android();
                    //Identify the Installed Android softwares Information
                    obj_android.CheckAndroidSoftware();

                    //Copy Install Info XML to TempPath.
                    CopyInstallInfoXML copyInstall = new CopyInstallInfoXML();

                    //Write/Update the Framework Information to XML
                    CurrentFrameworkWrite();


                }
            }
            //Catch Error
            catch (Exception ex)
            {
                // The first entry is written without leading blank lines, and each entry ends with
                // a line of 65 asterisks. The log path is relative to the working directory.
                if (File.Exists(@"InstallInfo.log"))
                    File.AppendAllText(@"InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText(@"InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                // Read below together with the flags set by Framework, SQLServer and Android to
                // choose the exit code.
                IsException = true;
            }
            //Return Value according to the Exception status
            if (IsException || Framework.IsException || SQLServer.IsException || Android.IsException)
                return 1;
            else
                return 0;
        }

        //Read the current installed Framework
        static void CurrentFrameworkRead()
        {
            // A missing CurrentTargetFrameworkVersion element makes SelectSingleNode return null
            // and throws into the catch. Failures here are logged and flag the run as failed, but
            // Main still goes on to replace the file.
            try
            {
                //get the XML Path
                string InstallInfopath = @"InstallInfo.xml";
                //Check for the file existency
                if (System.IO.File.Exists(InstallInfopath))
                {
                    //Create instance to XML doc
                    XmlDocument doc = new XmlDocument();
                    //Load the XML
                    doc.Load(InstallInfopath);
                    //Read the Current installed framework
                    framework = doc.SelectSingleNode("InstallInfo/CurrentTargetFrameworkVersion").InnerText.ToString();

                }
            }
            //Cach and log the error
            catch (Exception ex)
            {
                if (System.IO.File.Exists(@"InstallInfo.log"))
                    File.AppendAllText(@"InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText(@"InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                //Assign internal exeception on failure
                IsException = true;
            }
        }

        //Write/Update current framework verion in the XML
        static void CurrentFrameworkWrite()
        {

            // Skipped when the file is gone or nothing was read earlier, which leaves the
            // template's own value in place.
            try
            {
                //get the XML Path
                string InstallInfopath = @"InstallInfo.xml";

                //Check for the file existency
                if (System.IO.File.Exists(InstallInfopath) && !String.IsNullOrEmpty(framework))
                {
                    //Create instance to XML doc
                    XmlDocument doc = new XmlDocument();
                    //Load the XML
                    doc.Load(InstallInfopath);
                    // Only the first matching element is updated. If there is none, list[0] is
                    // null and the assignment throws into the catch below.
                    XmlNodeList list = doc.GetElementsByTagName("CurrentTargetFrameworkVersion");

                    list[0].InnerText = framework;
                    //Save the XML
                    doc.Save(InstallInfopath);
                }

            }
            //Cach and log the error
            catch (Exception ex)
            {
                if (File.Exists(@"InstallInfo.log"))
                    File.AppendAllText(@"InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText(@"InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                //Exception status
                IsException = true;
            }
        }

        //Update the current platform to XML
        static void UpdateCurrentPlatform(string platformName)
        {
            try
            {
                //get the XML Path
                string InstallInfopath = @"InstallInfo.xml";

                // Whitespace-only platform text passes Main's empty check and is stored as empty
                // after Trim. A missing CurrentPlatform element makes list[0] null and lands in
                // the catch.
                if (System.IO.File.Exists(InstallInfopath))
                {
                    //Create instance to XML doc
                    XmlDocument doc = new XmlDocument();
                    //Load the XML
                    doc.Load(InstallInfopath);
                    //Get the CurrentPlatform
                    XmlNodeList list = doc.GetElementsByTagName("CurrentPlatform");
                    //Update the platform
                    list[0].InnerText = platformName.Trim();
                    //Update the XML
                    doc.Save(InstallInfopath);


                }


            }
            //Cach and log the error
            catch (Exception ex)
            {
                if (File.Exists(@"InstallInfo.log"))
                    File.AppendAllText(@"InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText(@"InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                //Exception status
                IsException = true;
            }
        }

        //Replace the InstallInfoTemplate for new process
        static bool ReplaceInstallInfoXMLFile()
        {
            //Check the xml 
            bool Flag = false;
            //XML Exist
            if (System.IO.File.Exists(@"InstallInfo.xml"))
            {//Delete the Exist xl
                // When the template is absent, an existing InstallInfo.xml is still deleted and
                // false is returned. Main then skips all collection and, unless the earlier read
                // failed, exits with 0. Exceptions here are not caught in this method and go to
                // Main's catch.
                System.IO.File.Delete(@"InstallInfo.xml");
                //Check templae XML exists
                if (System.IO.File.Exists(@"InstallInfoTemplate.xml"))
                {//Copy the xml and make to InstallInfo.xml
                    // File.Copy does not overwrite, so the delete above is what lets this succeed
                    // when an old file existed.
                    System.IO.File.Copy(@"InstallInfoTemplate.xml", @"InstallInfo.xml");
                    //Templage exist
                    Flag = true;
                }

            }
            else if (System.IO.File.Exists(@"InstallInfoTemplate.xml"))
            {//Copy the xml and make to InstallInfo.xml 
                System.IO.File.Copy(@"InstallInfoTemplate.xml", @"InstallInfo.xml");
                //Templage exist
                Flag = true;
            }
            //Return the status
            return Flag;
        }
    }
}
