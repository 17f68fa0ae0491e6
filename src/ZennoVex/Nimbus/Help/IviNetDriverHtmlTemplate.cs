namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The page of the help topics of IVI.NET drivers.
    /// </summary>
    public class IviNetDriverHtmlTemplate : DriverHtmlTemplate
    {
        public IviNetDriverHtmlTemplate(string templatePath)
            : base(templatePath)
        {
        }
    }
}
