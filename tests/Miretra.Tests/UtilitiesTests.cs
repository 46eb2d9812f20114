using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common.Utilities.Binding;
using Common.Utilities.Collections;
using Common.Utilities.Gui;
using Common.Utilities.Settings;
using Xunit;

namespace Miretra.Tests
{
    public class UtilitiesTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        public class PersonWrapper : IEntityBindingWrapper<Person>
        {
            public PersonWrapper(Person person) { WrappedEntity = person; }
            public Person WrappedEntity { get; private set; }
            public string Name { get { return WrappedEntity.Name; } }
            public int Age { get { return WrappedEntity.Age; } }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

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
            var list = new PersonList { WrappedList = people };
            people.Add(new Person { Name = "Cy", Age = 30 });
            IBindingList bindingList = list;
            PropertyDescriptor age = TypeDescriptor.GetProperties(typeof(PersonWrapper))["Age"];

            bindingList.ApplySort(age, ListSortDirection.Ascending);
            Assert.Equal(new[] { "Al", "Cy", "Bo" }, Names(list));
            Assert.True(bindingList.IsSorted);

            bindingList.ApplySort(age, ListSortDirection.Descending);
            Assert.Equal(new[] { "Bo", "Cy", "Al" }, Names(list));

            bindingList.RemoveSort();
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

            item.PerformClick();
            Assert.Same(action, performed);
            using (var form = new Form())
            {
                form.Controls.Add(button);
                form.Show();
                button.PerformClick();
            }
            Assert.Equal(2, count);
        }

        [Fact]
        public void ConfigurationSavedAsVersion1IsReadBackEqual()
        {
            var original = new SimpleConfiguration();
            ISection root = original.Root;
            root.SetSettingValue("Bool", true);
            root.SetSettingValue("Byte", (byte)7);
            root.SetSettingValue("DateTime", new DateTime(2024, 5, 6, 7, 8, 9));
            root.SetSettingValue("Guid", Guid.NewGuid());
            root.SetSettingValue("Int", -42);
            root.SetSettingValue("Long", 1L << 40);
            root.SetSettingValue("Null", null);
            root.SetSettingValue("Short", (short)12);
            root.SetSettingValue("String", " padded text ");
            root.SetSettingValue("TimeSpan", TimeSpan.FromSeconds(90));
            ISection network = root.AccessSubsection("Network");
            network.SetSettingValue("Port", 5000);
            network.AccessSubsection("Proxy").SetSettingValue("Host", "localhost");
            root.AddSubsection("Empty");

            string file = Path.GetTempFileName();
            try
            {
                XmlConfigurationV1Saver.SaveConfiguration(original, file);
                var loaded = new ExtensibleConfiguration();
                XmlConfigurationLoader.ReadConfiguration(file, loaded);
                AssertSameSection(original.Root, loaded.Root);
            }
            finally
            {
                File.Delete(file);
            }
        }

        static void AssertSameSection(ISection expected, ISection actual)
        {
            Assert.Equal(expected.Name, actual.Name);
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
    }
}
