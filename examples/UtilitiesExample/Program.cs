/*
 * Walks through several parts of Common.Utilities in turn, printing what each one does. First, a
 * TraceableCollection of Person reports each change, and a PersonBindingList wraps each Person in
 * a PersonWrapper; the list is printed, then sorted by Name. Next, an ActionProvider ties one
 * Action to a button and a tool-strip button on a shown form, and prints their Enabled state as
 * the action is switched off and on, then a click. Last, a configuration with nested sections and
 * values of several types is saved to the given file as version 1 XML, then read back into an
 * ExtensibleConfiguration, and both are printed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Common.Utilities.Binding;
using Common.Utilities.Collections;
using Common.Utilities.Gui;
using Common.Utilities.Settings;

namespace UtilitiesExample
{
    class Person
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Exposes the wrapped person's Name read-only. The PropertyChanged accessors are empty, so
    /// handlers are not stored and this wrapper never raises the event.
    /// </summary>
    class PersonWrapper : IEntityBindingWrapper<Person>
    {
        public PersonWrapper(Person person) { WrappedEntity = person; }
        public Person WrappedEntity { get; private set; }
        public string Name { get { return WrappedEntity.Name; } }
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
    }

    class PersonBindingList : WrappedEntityBindingList<Person, PersonWrapper>
    {
        /// <summary>
        /// The binding list gets its PersonWrapper for a Person through this override.
        /// </summary>
        protected override PersonWrapper CreateEntityWrapper(Person entity) { return new PersonWrapper(entity); }
    }

    /// <summary>
    /// Shows the parts of Common.Utilities: a traceable collection, a wrapped-entity binding list,
    /// an action provider and a configuration saved and loaded as version 1 XML.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: UtilitiesExample CONFIGURATION-FILE");
                return 1;
            }

            Console.WriteLine("== TraceableCollection and WrappedEntityBindingList");
            TraceableCollection<Person> people = new TraceableCollection<Person>();
            people.CollectionChanged += (sender, e) => Console.WriteLine("  {0} at {1}: inserted {2}, removed {3}",
                e.ChangeType, e.Index, e.ItemInserted == null ? "-" : e.ItemInserted.Name, e.ItemRemoved == null ? "-" : e.ItemRemoved.Name);
            // Two people are added before the binding list exists, so they reach it through
            // WrappedList being set, not through a change event.
            people.Add(new Person { Name = "Olle" });
            people.Add(new Person { Name = "Anna" });
            PersonBindingList list = new PersonBindingList { WrappedList = people };
            people.Add(new Person { Name = "Bertil" });
            // Tracing the collection: Olle, Anna, then Bertil gives [Olle, Anna, Bertil].
            // RemoveAt(0) leaves [Anna, Bertil], the indexer replaces Anna to give [Cecilia,
            // Bertil], and Add gives [Cecilia, Bertil, Adam].
            people.RemoveAt(0);
            people[0] = new Person { Name = "Cecilia" };
            people.Add(new Person { Name = "Adam" });
            Console.WriteLine("  mirrored: " + string.Join(", ", list.Select(wrapper => wrapper.Name)));
            ((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(PersonWrapper))["Name"], ListSortDirection.Ascending);
            Console.WriteLine("  sorted:   " + string.Join(", ", list.Select(wrapper => wrapper.Name)));

            Console.WriteLine("== ActionProvider");
            ActionProvider provider = new ActionProvider();
            // The name is written in full because System.Action, brought in by using System, would
            // make plain Action ambiguous.
            Common.Utilities.Gui.Action save = new Common.Utilities.Gui.Action();
            provider.Actions.Add(save);
            provider.ActionPerformed += (sender, e) => Console.WriteLine("  action performed: " + (e.Action == save ? "save" : "?"));
            using (Form form = new Form())
            {
                Button button = new Button { Text = "Save" };
                ToolStripButton toolButton = new ToolStripButton("Save");
                ToolStrip toolStrip = new ToolStrip();
                toolStrip.Items.Add(toolButton);
                form.Controls.Add(button);
                form.Controls.Add(toolStrip);
                provider.SetAttachedAction(button, save);
                provider.SetAttachedAction(toolButton, save);
                // The form is shown so that its controls are created and visible.
                // Button.PerformClick only clicks a control that can be selected.
                form.Show();

                // Both controls are attached to the same action, so each printout shows whether
                // the action's Enabled state reached the button and the tool button.
                save.Enabled = false;
                Console.WriteLine("  action disabled: button enabled {0}, tool button enabled {1}", button.Enabled, toolButton.Enabled);
                save.Enabled = true;
                Console.WriteLine("  action enabled:  button enabled {0}, tool button enabled {1}", button.Enabled, toolButton.Enabled);
                // The action has just been re-enabled, so the button can click. The
                // ActionPerformed handler should then print save.
                button.PerformClick();
            }

            Console.WriteLine("== Configuration");
            SimpleConfiguration configuration = new SimpleConfiguration();
            // The values set are a string, a DateTime, an int, a TimeSpan and a bool, in a root,
            // one subsection and one nested subsection. The type names printed after reading back
            // show whether each type survived the XML round trip.
            configuration.Root.SetSettingValue("Title", "Nurse call");
            configuration.Root.SetSettingValue("Started", new DateTime(2024, 5, 6, 7, 8, 9));
            ISection serial = configuration.Root.AccessSubsection("Serial");
            serial.SetSettingValue("Port", "/dev/ttyS0");
            serial.SetSettingValue("BaudRate", 9600);
            serial.SetSettingValue("Timeout", TimeSpan.FromSeconds(5));
            serial.AccessSubsection("Protocol").SetSettingValue("Enabled", true);
            XmlConfigurationV1Saver.SaveConfiguration(configuration, args[0]);
            Console.WriteLine("  saved to " + args[0]);
            Print(configuration.Root, "  ");

            ExtensibleConfiguration loaded = new ExtensibleConfiguration();
            XmlConfigurationLoader.ReadConfiguration(args[0], loaded);
            Console.WriteLine("  read back:");
            Print(loaded.Root, "  ");
            return 0;
        }

        /// <summary>
        /// Prints a section's own settings before its subsections, two spaces deeper per level. A
        /// null value prints its type as null, because calling GetType on it would throw.
        /// </summary>
        static void Print(ISection section, string indent)
        {
            Console.WriteLine("{0}[{1}]", indent, section.Name);
            foreach (string name in section.GetSettingNames())
            {
                object value = section.GetSettingValue(name);
                Console.WriteLine("{0}  {1} = {2} ({3})", indent, name, value, value == null ? "null" : value.GetType().Name);
            }
            foreach (ISection subsection in section.Subsections)
                Print(subsection, indent + "  ");
        }
    }
}
