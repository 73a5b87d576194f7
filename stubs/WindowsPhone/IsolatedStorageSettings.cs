// Stand-in of the Windows Phone platform: the app's settings, a dictionary that Save() writes to a
// file in the app's isolated store and that is read back from it on first use.
using System.Collections.Generic;
using System.Globalization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    applicationSettings.Read();
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        /// <summary>
        /// One line a setting: its key, its value's type and its value.
        /// </summary>
        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
            {
                foreach (KeyValuePair<string, object> setting in values)
                {
                    writer.WriteLine(setting.Key + "\t" + setting.Value.GetType().FullName + "\t" + Convert.ToString(setting.Value, CultureInfo.InvariantCulture));
                }
            }
        }

        // A new start of the app reads the settings again from the store.
        internal static void Forget()
        {
            applicationSettings = null;
        }

        private void Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] setting = line.Split('\t');
                        values[setting[0]] = Convert.ChangeType(setting[2], Type.GetType(setting[1]), CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}
