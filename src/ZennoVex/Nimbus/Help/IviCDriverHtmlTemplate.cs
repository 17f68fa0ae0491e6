namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The page of the help topics of IVI-C drivers.
    /// </summary>
    public class IviCDriverHtmlTemplate : DriverHtmlTemplate
    {
        public IviCDriverHtmlTemplate(string templatePath)
            : base(templatePath)
        {
        }
    }
}
