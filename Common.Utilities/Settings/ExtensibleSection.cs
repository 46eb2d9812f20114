namespace Common.Utilities.Settings
{
    /// <summary>
    /// The root section of <see cref="ExtensibleConfiguration"/>; its subsections are extensible sections too.
    /// </summary>
    public class ExtensibleSection : SectionBase
    {
        protected override SectionBase CreateSubsectionInstance(string subsectionName)
        {
            return new ExtensibleSection(subsectionName);
        }

        /// <summary>
        /// Create extensible section.
        /// </summary>
        /// <param name="name">Section name.</param>
        public ExtensibleSection(string name) : base(name) { }
    }
}
