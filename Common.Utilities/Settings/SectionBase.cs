using System.Collections.Generic;
using System.Linq;
using Common.Utilities.Collections;

namespace Common.Utilities.Settings
{
    /// <summary>
    /// Base implementation of <see cref="ISection"/>: named subsections and named settings of any value.
    /// </summary>
    public abstract class SectionBase : ISection
    {
        private readonly string name;
        private ISection owner;
        private readonly TraceableCollection<ISection> subsections = new TraceableCollection<ISection>();
        /// <summary>
        /// Setting values by name; GetSettingNames gives them in the order they were first set while none is removed.
        /// </summary>
        private readonly Dictionary<string, object> settings = new Dictionary<string, object>();

        /// <summary>
        /// Create an unattached subsection of the derived type.
        /// </summary>
        protected abstract SectionBase CreateSubsectionInstance(string subsectionName);

        protected SectionBase(string name)
        {
            this.name = name;
        }

        private SectionBase NewSubsection(string subsectionName)
        {
            SectionBase subsection = CreateSubsectionInstance(subsectionName);
            subsection.owner = this;
            return subsection;
        }

        private static void CopySettingsAndSubsections(ISection source, ISection target)
        {
            foreach (string settingName in source.GetSettingNames())
                target.SetSettingValue(settingName, source.GetSettingValue(settingName));
            foreach (ISection subsection in source.Subsections)
                target.CopyAsSubsection(subsection);
        }

        public ISection Owner
        {
            get { return owner; }
        }

        public string Name
        {
            get { return name; }
        }

        public ITraceableList<ISection> Subsections
        {
            get { return subsections; }
        }

        public ISection AccessSubsection(string subsectionName)
        {
            return FindSubsectionsByName(subsectionName).FirstOrDefault() ?? AddSubsection(subsectionName);
        }

        public ISection AddSubsection(string subsectionName)
        {
            // A taken name is numbered: "Name", then "Name (2)", "Name (3)" and so on.
            string uniqueName = subsectionName;
            for (int number = 2; FindSubsectionsByName(uniqueName).Any(); number++)
                uniqueName = subsectionName + " (" + number + ")";

            ISection subsection = NewSubsection(uniqueName);
            subsections.Add(subsection);
            return subsection;
        }

        /// <summary>
        /// Subsections with that name are removed, and the new one is returned unattached, so the
        /// caller adds it to Subsections once it is filled.
        /// </summary>
        public ISection CreateSubsection(string subsectionName)
        {
            foreach (ISection existing in FindSubsectionsByName(subsectionName).ToList())
                subsections.Remove(existing);

            return NewSubsection(subsectionName);
        }

        public IEnumerable<ISection> FindSubsectionsByName(string subsectionName)
        {
            return subsections.Where(subsection => subsection.Name == subsectionName);
        }

        public IEnumerable<string> GetSettingNames()
        {
            return settings.Keys.ToList();
        }

        public object GetSettingValue(string settingName)
        {
            object value;
            if (!settings.TryGetValue(settingName, out value))
                throw new SettingsException(string.Format("Setting \"{0}\" is not defined.", settingName));
            return value;
        }

        public object GetSettingValue(string settingName, object defaultValue)
        {
            object value;
            return settings.TryGetValue(settingName, out value) ? value : defaultValue;
        }

        public T GetSettingValue<T>(string settingName)
        {
            return (T)GetSettingValue(settingName);
        }

        /// <summary>
        /// A setting that holds a value of another type also gives the default.
        /// </summary>
        public T GetSettingValue<T>(string settingName, T defaultValue)
        {
            return HasSetting<T>(settingName) ? (T)settings[settingName] : defaultValue;
        }

        public bool HasSetting(string settingName)
        {
            return settings.ContainsKey(settingName);
        }

        public bool HasSetting<T>(string settingName)
        {
            object value;
            return settings.TryGetValue(settingName, out value) && value is T;
        }

        public void SetSettingValue(string settingName, object value)
        {
            settings[settingName] = value;
        }

        public void SetSettingValue<T>(string settingName, T value)
        {
            settings[settingName] = value;
        }

        public void RemoveSetting(string settingName)
        {
            settings.Remove(settingName);
        }

        public void ClearSettings()
        {
            settings.Clear();
        }

        public ISection CopyAsSubsection(ISection section)
        {
            ISection copy = AddSubsection(section.Name);
            CopySettingsAndSubsections(section, copy);
            return copy;
        }

        /// <summary>
        /// Deep copy with the same name and no owner.
        /// </summary>
        public object Clone()
        {
            SectionBase copy = CreateSubsectionInstance(name);
            CopySettingsAndSubsections(this, copy);
            return copy;
        }
    }
}
