namespace Common.Utilities.Settings
{
    /// <summary>
    /// A simple implementation of <see cref="SectionBase"/> instantiating <see cref="SimpleSection"/> subsections.
    /// </summary>
    public class SimpleSection : SectionBase
    {
        /// <summary>
        /// Every subsection created through the base class is a SimpleSection, so the whole tree
        /// stays of this type.
        /// </summary>
        protected override SectionBase CreateSubsectionInstance(string subsectionName)
        {
            // The new subsection gets only a name here; linking it to its owner is left to the
            // base class.
            return new SimpleSection(subsectionName);
        }

        #region Constructors

        /// <summary>
        /// Create simple section.
        /// </summary>
        /// <param name="name">Section name.</param>
        public SimpleSection(string name) : base(name) { }
        #endregion Constructors
    }
}
