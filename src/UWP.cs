/*
 * Asks VSConfigurationInteropInstance whether a complete Visual Studio 2017 or later instance has
 * a package id containing "UWP", keeps the answer and writes it to UWP/VS2017OrLaterUWP as "True"
 * or "False", so that element is always written.
 */
namespace InstallInfoGenerator
{
    /// <summary>
    /// UWP developer tools of Visual Studio 2017 or later
    /// </summary>
    class UWP
    {
        private VSConfigurationInteropInstance vs2017OrLaterInstances = new VSConfigurationInteropInstance();
        public bool is2017OrLaterUWPinstalled;

        /// <summary>
        /// UWPDeveloperTools
        /// </summary>
        public void UWPDeveloperTools()
        {
            is2017OrLaterUWPinstalled = vs2017OrLaterInstances.GetVS2017OrLaterInstance("UWP");
            XMLParse();
        }

        public void XMLParse()
        {
            string category = "UWP";
            new XMLParser().XMLParses(category, "VS2017OrLaterUWP", is2017OrLaterUWPinstalled.ToString());
        }
    }
}
