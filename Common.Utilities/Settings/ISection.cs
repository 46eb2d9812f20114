using System;
using System.Collections.Generic;
using Common.Utilities.Collections;


namespace Common.Utilities.Settings
{
    /// <summary>
    /// Interface of a configuration section.
    /// </summary>
    public interface ISection : ICloneable
    {
        /// <summary>
        /// Parent section.
        /// </summary>
        ISection Owner { get; }

        /// <summary>
        /// Name of section.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Subsections, indexed by name.
        /// </summary>
        ITraceableList<ISection> Subsections { get; }

        /// <summary>
        /// Access subsection, if subsection with specified name doesn't exist, creates it.
        /// </summary>
        /// <param name="subsectionName">Subsection to access.</param>
        /// <returns>Subsection of current section with specified name.</returns>
        ISection AccessSubsection(string subsectionName);

        /// <summary>
        /// Add a new subsection, if subsection with specified name exist, rename it.
        /// </summary>
        ISection AddSubsection(string subsectionName);

        /// <summary>
        /// Create subsection, if subsection with specified name exist, overrider it.
        /// </summary>
        ISection CreateSubsection(string subsectionName);

        /// <summary>
        /// Find all subsections by name.
        /// </summary>
        IEnumerable<ISection> FindSubsectionsByName(string subsectionName);

        /// <summary>
        /// Get complete list of setting names.
        /// </summary>
        IEnumerable<string> GetSettingNames();

        /// <summary>
        /// Get untyped setting value.
        /// </summary>
        object GetSettingValue(string settingName);

        /// <summary>
        /// Get untyped setting value, if setting not defined, defaultValue is returned.
        /// </summary>
        object GetSettingValue(string settingName, object defaultValue);

        /// <summary>
        /// Get typed setting value.
        /// </summary>
        T GetSettingValue<T>(string settingName);

        /// <summary>
        /// Get typed setting value, if setting not defined, defaultValue is returned.
        /// </summary>
        T GetSettingValue<T>(string settingName, T defaultValue);

        /// <summary>
        /// Check if section has a setting with given name.
        /// </summary>
        bool HasSetting(string settingName);

        /// <summary>
        /// Check if section has a typed setting with given name.
        /// </summary>
        bool HasSetting<T>(string settingName);

        /// <summary>
        /// Set untyped setting value.
        /// </summary>
        void SetSettingValue(string settingName, object value);

        /// <summary>
        /// Set typed setting value.
        /// </summary>
        void SetSettingValue<T>(string settingName, T value);

        /// <summary>
        /// Remove setting with given name from section.
        /// </summary>
        void RemoveSetting(string settingName);

        /// <summary>
        /// Clear sections settings collection.
        /// </summary>
        void ClearSettings();

        /// <summary>
        /// Deep copy section as subsection of current section.
        /// </summary>
        ISection CopyAsSubsection(ISection section);
    }
}
