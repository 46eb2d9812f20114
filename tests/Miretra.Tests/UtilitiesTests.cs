/*
 * Exercises the shared utility library through its public surface. It checks that a wrapped
 * binding list sorts and follows its source TraceableCollection. It checks that a
 * TraceableCollection rolls back or blocks changes when handlers throw, and that
 * CollectionComparer ignores duplicates. It checks that ActionProvider drives the Enabled state
 * and clicks of a Button and a ToolStripButton, and that configuration sections round-trip through
 * the version 1 XML saver and loader. Small helpers build the fixtures: PersonList wraps Person
 * entities, Letters makes a preset string collection, LoadError expects a SettingsException, and
 * AssertSameSection compares section trees recursively.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Common.Utilities.Binding;
using Common.Utilities.Collections;
using Common.Utilities.Gui;
using Common.Utilities.Settings;
using Xunit;

namespace Miretra.Tests
{
    /// <summary>
    /// xUnit runs tests that share a collection name one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("CommunicationTrace")]
    public class UtilitiesTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        /// <summary>
        /// Exposes Person through read-only properties; its PropertyChanged accessors do nothing,
        /// so it never raises change notifications.
        /// </summary>
        public class PersonWrapper : IEntityBindingWrapper<Person>
        {
            public PersonWrapper(Person person) { WrappedEntity = person; }
            public Person WrappedEntity { get; private set; }
            public string Name { get { return WrappedEntity.Name; } }
            public int Age { get { return WrappedEntity.Age; } }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        /// <summary>
        /// Only supplies the factory the base list uses to wrap each entity.
        /// </summary>
        public class PersonList : WrappedEntityBindingList<Person, PersonWrapper>
        {
            protected override PersonWrapper CreateEntityWrapper(Person entity) { return new PersonWrapper(entity); }
        }

        static string[] Names(PersonList list)
        {
            return list.Select(w => w.Name).ToArray();
        }

        [Fact]
        public void WrappedEntityBindingListSortsByAPropertyBothWaysAndRemovesTheSort()
        {
            var people = new TraceableCollection<Person>();
            people.Add(new Person { Name = "Bo", Age = 40 });
            people.Add(new Person { Name = "Al", Age = 20 });
            // The list is attached after two items exist and before the third is added, so both
            // the initial fill and later additions are covered.
            var list = new PersonList { WrappedList = people };
            people.Add(new Person { Name = "Cy", Age = 30 });
            IBindingList bindingList = list;
            // The sort property comes from the wrapper type, because the binding list holds
            // PersonWrapper items, not Person.
            PropertyDescriptor age = TypeDescriptor.GetProperties(typeof(PersonWrapper))["Age"];

            bindingList.ApplySort(age, ListSortDirection.Ascending);
            // Ages 20, 30 and 40 belong to Al, Cy and Bo, so an ascending sort gives that order.
            Assert.Equal(new[] { "Al", "Cy", "Bo" }, Names(list));
            Assert.True(bindingList.IsSorted);

            bindingList.ApplySort(age, ListSortDirection.Descending);
            Assert.Equal(new[] { "Bo", "Cy", "Al" }, Names(list));

            bindingList.RemoveSort();
            // Removing the sort must restore the source order: Bo and Al as first added, then Cy.
            Assert.Equal(new[] { "Bo", "Al", "Cy" }, Names(list));
            Assert.False(bindingList.IsSorted);
        }

        [Fact]
        public void ActionBoundToAButtonAndAToolStripItemIsDisabledAndPerformed()
        {
            var provider = new ActionProvider();
            var action = new Common.Utilities.Gui.Action();
            provider.Actions.Add(action);
            var button = new Button();
            var item = new ToolStripButton();
            provider.SetAttachedAction(button, action);
            provider.SetAttachedAction(item, action);
            Common.Utilities.Gui.Action performed = null;
            int count = 0;
            provider.ActionPerformed += (s, e) => { performed = e.Action; count++; };

            action.Enabled = false;
            Assert.False(button.Enabled);
            Assert.False(item.Enabled);

            action.Enabled = true;
            Assert.True(button.Enabled);
            Assert.True(item.Enabled);

            // ToolStripButton.PerformClick works without a form, so this click is counted before
            // the button is shown.
            item.PerformClick();
            Assert.Same(action, performed);
            // Button.PerformClick raises Click only when the button can be selected, which needs
            // it on a shown form.
            using (var form = new Form())
            {
                form.Controls.Add(button);
                form.Show();
                button.PerformClick();
            }
            // One notification per click, from the tool strip item and from the button.
            Assert.Equal(2, count);
        }

        [Fact]
        public void ConfigurationSavedAsVersion1IsReadBackEqual()
        {
            var original = new SimpleConfiguration();
            ISection root = original.Root;
            root.SetSettingValue("Bool", true);
            root.SetSettingValue("Byte", (byte)7);
            // The value uses UTC so the test can later check that its Kind survives the round
            // trip.
            root.SetSettingValue("DateTime", new DateTime(2024, 5, 6, 7, 8, 9, 10, DateTimeKind.Utc));
            root.SetSettingValue("Guid", Guid.NewGuid());
            root.SetSettingValue("Int", -42);
            root.SetSettingValue("Long", 1L << 40);
            root.SetSettingValue("Null", null);
            root.SetSettingValue("Short", (short)12);
            // Leading and trailing spaces test that the saver and loader keep string whitespace.
            root.SetSettingValue("String", " padded text ");
            root.SetSettingValue("TimeSpan", TimeSpan.FromSeconds(90));
            ISection network = root.AccessSubsection("Network");
            network.SetSettingValue("Port", 5000);
            network.AccessSubsection("Proxy").SetSettingValue("Host", "localhost");
            // An empty subsection checks that a section with no settings or children is written
            // and read back.
            root.AddSubsection("Empty");

            string file = Path.GetTempFileName();
            try
            {
                XmlConfigurationV1Saver.SaveConfiguration(original, file);
                // Reading into a different configuration class shows that the file format, not the
                // object, carries the data.
                var loaded = new ExtensibleConfiguration();
                XmlConfigurationLoader.ReadConfiguration(file, loaded);
                AssertSameSection(original.Root, loaded.Root);
                // DateTime equality compares ticks only, so Kind needs this separate check.
                Assert.Equal(DateTimeKind.Utc, loaded.Root.GetSettingValue<DateTime>("DateTime").Kind);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Recurses through both trees, pairing subsections by index, and checks each loaded
        /// child's Owner points back to its loaded parent.
        /// </summary>
        static void AssertSameSection(ISection expected, ISection actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            // Sequence equality is element by element, so setting names must also come back in the
            // same order.
            Assert.Equal(expected.GetSettingNames(), actual.GetSettingNames());
            foreach (string name in expected.GetSettingNames())
                Assert.Equal(expected.GetSettingValue(name), actual.GetSettingValue(name));
            Assert.Equal(expected.Subsections.Count, actual.Subsections.Count);
            for (int i = 0; i < expected.Subsections.Count; i++)
            {
                AssertSameSection(expected.Subsections[i], actual.Subsections[i]);
                Assert.Same(actual, actual.Subsections[i].Owner);
            }
        }
            /// <summary>
            /// The two letters are added before the handler is subscribed, so building the fixture
            /// never runs it.
            /// </summary>
            static TraceableCollection<string> Letters(EventHandler<CollectionChangeEventArgs<string>> changed)
        {
            var letters = new TraceableCollection<string> { "a", "b" };
            letters.CollectionChanged += changed;
            return letters;
        }

        [Fact]
        public void ThrowingChangedHandlerUndoesInsertRemoveAndReplace()
        {
            EventHandler<CollectionChangeEventArgs<string>> fail = (s, e) => { throw new InvalidOperationException(); };
            TraceableCollection<string> letters = Letters(fail);
            // Each change must be undone when the Changed handler throws, leaving "a", "b" after
            // every attempt.
            Assert.Throws<InvalidOperationException>(() => letters.Insert(1, "x"));
            Assert.Equal(new[] { "a", "b" }, letters);
            Assert.Throws<InvalidOperationException>(() => letters.RemoveAt(0));
            Assert.Equal(new[] { "a", "b" }, letters);
            Assert.Throws<InvalidOperationException>(() => letters[1] = "y");
            Assert.Equal(new[] { "a", "b" }, letters);
        }

        [Fact]
        public void ThrowingChangingHandlerStopsTheChange()
        {
            TraceableCollection<string> letters = Letters((s, e) => { });
            var seen = new List<CollectionChangeType>();
            // The Changing handler throws on every change, so the record shows which change type
            // each call reported before it was stopped.
            letters.CollectionChanging += (s, e) => { seen.Add(e.ChangeType); throw new InvalidOperationException(); };
            Assert.Throws<InvalidOperationException>(() => letters.Clear());
            Assert.Throws<InvalidOperationException>(() => letters.Add("c"));
            Assert.Equal(new[] { "a", "b" }, letters);
            // Clear reports Clear and Add reports Insert; neither altered the contents.
            Assert.Equal(new[] { CollectionChangeType.Clear, CollectionChangeType.Insert }, seen.ToArray());
        }

        [Fact]
        public void WrappedListFollowsEveryChangeAndRefillsFromAnotherList()
        {
            Person al = new Person { Name = "Al" }, bo = new Person { Name = "Bo" }, cy = new Person { Name = "Cy" };
            var people = new TraceableCollection<Person> { al };
            var list = new PersonList { WrappedList = people };
            int resets = 0;
            list.ListChanged += (s, e) => { if (e.ListChangedType == ListChangedType.Reset) resets++; };

            people.Add(bo);
            // Replacing Al with Cy is expected to leave the wrapper list in the order Bo, Cy.
            people[0] = cy;
            Assert.Equal(new[] { "Bo", "Cy" }, Names(list));
            people.Remove(bo);
            Assert.Equal(new[] { "Cy" }, Names(list));
            people.Clear();
            Assert.Empty(list);
            // Only a lower bound is asserted: the four changes above must raise at least four
            // Reset notifications in total.
            Assert.True(resets >= 4);

            var others = new TraceableCollection<Person> { al, bo };
            // Assigning a new source refills the list from it, and later changes to the old source
            // must no longer reach the list.
            list.WrappedList = others;
            Assert.Equal(new[] { "Al", "Bo" }, Names(list));
            people.Add(cy);
            Assert.Equal(new[] { "Al", "Bo" }, Names(list));

            // One wrapper goes per removal, so another copy of the entity keeps its own.
            others.Add(al);
            // Removes the second Al, at index 2; one Al must remain.
            others.RemoveAt(2);
            // Names are sorted because only the remaining set, not the order after the removal, is
            // asserted.
            Assert.Equal(new[] { "Al", "Bo" }, Names(list).OrderBy(name => name));
            // Replacing an item with the same entity must still leave exactly one wrapper for each
            // person.
            others[1] = bo;
            Assert.Equal(new[] { "Al", "Bo" }, Names(list).OrderBy(name => name));
        }

        [Fact]
        public void ComparerIgnoresDuplicatesAndTakesAnEmptySubset()
        {
            var comparer = StringComparer.OrdinalIgnoreCase;
            // Under the case-insensitive comparer, "a" and "A" count as one element, so the two
            // sets match despite different lengths.
            Assert.True(CollectionComparer.ContainsSameElements(new[] { "a", "A", "b" }, new[] { "b", "a" }, comparer));
            Assert.False(CollectionComparer.ContainsSameElements(new[] { "a" }, new[] { "a", "c" }, comparer));
            // An empty set counts as a subset of any set, and contains nothing.
            Assert.True(CollectionComparer.IsSubsetOf(new string[0], new[] { "a" }, comparer));
            Assert.False(CollectionComparer.Contains(new string[0], "a", comparer));
        }

        [Fact]
        public void ReplacedOrRemovedActionGivesTheControlBackItsEnabledState()
        {
            var provider = new ActionProvider();
            Common.Utilities.Gui.Action first = new Common.Utilities.Gui.Action { Enabled = false }, second = new Common.Utilities.Gui.Action();
            provider.Actions.Add(first);
            provider.Actions.Add(second);
            var button = new Button { Enabled = true };

            // Attaching a disabled action disables the button.
            provider.SetAttachedAction(button, first);
            Assert.False(button.Enabled);
            // Switching actions takes the new action's state, and the old action's later changes
            // must not reach the button.
            provider.SetAttachedAction(button, second);
            Assert.True(button.Enabled);
            second.Enabled = false;
            first.Enabled = true;
            Assert.False(button.Enabled);

            // Detaching restores the button's own Enabled value of true, and the detached action
            // no longer drives it.
            provider.SetAttachedAction(button, null);
            Assert.True(button.Enabled);
            second.Enabled = true;
            second.Enabled = false;
            Assert.True(button.Enabled);
            Assert.Null(provider.GetAttachedAction(button));
        }

        [Fact]
        public void ActionRemovedFromActionsLosesItsAttachmentsAndReports()
        {
            var provider = new ActionProvider();
            var action = new Common.Utilities.Gui.Action();
            provider.Actions.Add(action);
            var item = new ToolStripButton();
            provider.SetAttachedAction(item, action);
            action.Enabled = false;
            int performed = 0, actionRuns = 0;
            provider.ActionPerformed += (s, e) => performed++;
            action.Performed += (s, e) => actionRuns++;

            // Removing the action from Actions must detach it: the item is re-enabled and ignores
            // later state changes.
            provider.Actions.Remove(action);
            Assert.Null(provider.GetAttachedAction(item));
            Assert.True(item.Enabled);
            action.Enabled = true;
            action.Enabled = false;
            Assert.True(item.Enabled);
            // After detachment the item's click must not perform the action.
            item.PerformClick();
            Assert.Equal(0, actionRuns);
            // Performing a removed action directly must no longer raise the provider's
            // ActionPerformed.
            action.Perform();
            Assert.Equal(0, performed);
        }

        /// <summary>
        /// Returns the exception so callers can inspect its message.
        /// </summary>
        static SettingsException LoadError(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return Assert.Throws<SettingsException>(() => XmlConfigurationLoader.ReadConfiguration(document, new SimpleConfiguration()));
        }

        [Fact]
        public void LoaderAndSaverRefuseWhatVersion1CannotHold()
        {
            // The cases in order are a wrong root element, an unsupported version, no RootSection,
            // Settings without Subsections, Subsections without Settings, and a Setting with no
            // Value.
            LoadError("<Settings FormatVersion=\"1\"/>");
            LoadError("<Configuration FormatVersion=\"2\"><RootSection/></Configuration>");
            LoadError("<Configuration FormatVersion=\"1\"/>");
            LoadError("<Configuration FormatVersion=\"1\"><RootSection><Settings/></RootSection></Configuration>");
            LoadError("<Configuration FormatVersion=\"1\"><RootSection><Subsections/></RootSection></Configuration>");
            LoadError("<Configuration FormatVersion=\"1\"><RootSection><Subsections/><Settings><Setting SettingName=\"a\"/></Settings></RootSection></Configuration>");
            // An unknown value type must be rejected with a message that quotes the type name.
            Assert.Contains("\"Float\"", LoadError("<Configuration FormatVersion=\"1\"><RootSection><Subsections/><Settings><Setting SettingName=\"a\"><Value Type=\"Float\">1</Value></Setting></Settings></RootSection></Configuration>").Message);

            var configuration = new SimpleConfiguration();
            // Saving a double must throw SettingsException, so the saver refuses a value before
            // writing it.
            configuration.Root.SetSettingValue("ratio", 1.5);
            Assert.Throws<SettingsException>(() => XmlConfigurationV1Saver.SaveConfiguration(configuration, new XmlDocument()));
        }

        [Fact]
        public void SectionNamesAndTypedSettings()
        {
            ISection root = new SimpleConfiguration().Root;
            ISection serial = root.AccessSubsection("Serial");
            // AccessSubsection returns the existing section for a known name instead of creating
            // another.
            Assert.Same(serial, root.AccessSubsection("Serial"));
            // AddSubsection with a taken name gives the new section a different name, so a lookup
            // by name still finds only the first section.
            ISection second = root.AddSubsection("Serial");
            Assert.NotEqual("Serial", second.Name);
            Assert.Equal(new[] { serial }, root.FindSubsectionsByName("Serial"));

            serial.SetSettingValue("Port", "old");
            // After the created section is added, a lookup by that name yields only it, and it
            // does not carry the old section's Port setting.
            ISection created = root.CreateSubsection("Serial");
            root.Subsections.Add(created);
            Assert.Equal(new[] { created }, root.FindSubsectionsByName("Serial"));
            Assert.False(created.HasSetting("Port"));
            Assert.Same(root, created.Owner);

            created.SetSettingValue("Baud", 9600);
            Assert.Equal(9600, created.GetSettingValue<int>("Baud"));
            // A missing setting returns the given default.
            Assert.Equal(7, created.GetSettingValue("Missing", 7));
            // A stored int read as string returns the default "x" instead of converting.
            Assert.Equal("x", created.GetSettingValue<string>("Baud", "x"));
            Assert.True(created.HasSetting<int>("Baud"));
            // The typed HasSetting also checks the stored value's type.
            Assert.False(created.HasSetting<string>("Baud"));
            // Without a default, reading a missing setting throws SettingsException.
            Assert.Throws<SettingsException>(() => created.GetSettingValue("Missing"));
        }
    }
}
