namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the help of an IVI-C driver: the topic of what every driver holds.
    /// </summary>
    public class IviCDriverHelpBuilder : DriverHelpBuilder
    {
        public IviCDriverHelpBuilder(HelpFormats formats)
            : base(formats)
        {
        }

        public void BuildHelp(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
        {
            Build(CreateDriverTopic(driver), driver.IviC.Version, driver.Vendor, template, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
        }
    }
}
