using System;
using System.IO;
using System.Xml;

namespace InstallInfoGenerator
{
    /// <summary>
    /// XMLParser
    /// </summary>
    class XMLParser
    {
        /// <summary>
        /// Writes the value as the text of the element name inside the category element of InstallInfo.xml.
        /// An empty name means the category element itself; a null value leaves the element as the template has it.
        /// </summary>
        public void XMLParses(string category, string name, string value)
        {
            //Nothing found, the element stays as it is
            if (value == null)
                return;
            // The file is loaded and saved on every call, so each value is written at once and a
            // later failure keeps the earlier ones.
            try
            {
                //get the XML Path
                string InstallInfopath = @"InstallInfo.xml";
                //Create instance to XML doc
                XmlDocument doc = new XmlDocument();
                //Load the XML
                doc.Load(InstallInfopath);
                //Get the category element, and the named element inside it
                XmlElement element = doc.DocumentElement[category];
                // With an empty name the value replaces the whole text of the category element,
                // child elements included.
                if (!String.IsNullOrEmpty(name))
                    element = element[name];
                //Update the value
                element.InnerText = value;
                //Save the XML
                doc.Save(InstallInfopath);
            }
            //Cach and log the error
            catch (Exception ex)
            {
                // Created on the first error and appended to afterwards; each entry ends with a
                // line of 65 asterisks.
                if (File.Exists(@"InstallInfo.log"))
                    File.AppendAllText(@"InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                else
                    File.WriteAllText(@"InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                //Exception status
                Program.IsException = true;
            }
        }
    }
}
