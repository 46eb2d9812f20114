using Common.Utilities.Collections;


namespace Common.Utilities.Settings
{
    /// <summary>
    /// Interface of configuration file.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Root configuration file section.
        /// </summary>
        ISection Root { get; }
    }
}
