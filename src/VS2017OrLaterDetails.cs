namespace InstallInfoGenerator
{
    /// <summary>
    /// Details of an installed Visual Studio 2017 or later instance
    /// </summary>
    class VS2017OrLaterDetails
    {
        /// <summary>
        /// Plain fields with no checks; each string stays null until something assigns it.
        /// </summary>
        public string InstanceId;
        public string InstalledPath;
        public string DisplayName;
        public string UpdateVersion;
        //True when the product of the instance is devenv.exe
        public bool devEnvProd;
    }
}
