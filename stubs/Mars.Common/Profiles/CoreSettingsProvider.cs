// Stand-in for the maker's Mars.Common library: keeps one module's settings in one XML file in the program's data folder.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Mars.Common.Profiles
{
    public class CoreSettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        private static readonly object syncRoot = new object();
        private static readonly bool isMono = System.Type.GetType("Mono.Runtime") != null;
        private readonly string moduleId;
        private bool dropNextWrite;

        public CoreSettingsProvider(string moduleId)
        {
            this.moduleId = moduleId;
        }

        public override string ApplicationName
        {
            get { return AppInfo.ProductName; }
            set { }
        }

        public override string Name
        {
            get { return moduleId; }
        }

        public string FilePath
        {
            get { return Path.Combine(AppInfo.DataDir, moduleId + ".settings.xml"); }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(moduleId, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            var stored = Read();
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in properties)
            {
                var value = new SettingsPropertyValue(property);
                string serialized;
                if (stored.TryGetValue(property.Name, out serialized))
                {
                    value.SerializedValue = serialized;
                    value.Deserialized = false;
                }
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            lock (syncRoot)
            {
                if (dropNextWrite)
                {
                    // Mono's ApplicationSettingsBase.Reset saves the old values again right after resetting
                    dropNextWrite = false;
                    return;
                }
                var stored = Read();
                foreach (SettingsPropertyValue value in values)
                {
                    if (!value.IsDirty)
                    {
                        // Mono hands on the values never read as empty strings: they keep what is stored
                        continue;
                    }
                    var serialized = value.SerializedValue as string;
                    if (serialized == null)
                    {
                        stored.Remove(value.Name);
                    }
                    else
                    {
                        stored[value.Name] = serialized;
                    }
                }
                Write(stored);
            }
        }

        public void Reset(SettingsContext context)
        {
            lock (syncRoot)
            {
                File.Delete(FilePath);
                dropNextWrite = isMono;
            }
        }

        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
        {
            return new SettingsPropertyValue(property);
        }

        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
        }

        private Dictionary<string, string> Read()
        {
            lock (syncRoot)
            {
                if (!File.Exists(FilePath))
                {
                    return new Dictionary<string, string>();
                }
                return XDocument.Load(FilePath).Root.Elements("setting").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            }
        }

        private void Write(Dictionary<string, string> stored)
        {
            Directory.CreateDirectory(AppInfo.DataDir);
            new XElement("settings", stored.Select(x => new XElement("setting", new XAttribute("name", x.Key), x.Value))).Save(FilePath);
        }
    }
}
