namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The page of the help topics of IVI-COM drivers.
    /// </summary>
    public class IviComDriverHtmlTemplate : DriverHtmlTemplate
    {
        public IviComDriverHtmlTemplate(string templatePath)
            : base(templatePath)
        {
        }
    }
}
