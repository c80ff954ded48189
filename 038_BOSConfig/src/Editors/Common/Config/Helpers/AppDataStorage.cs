/*
 * Keeps a key-to-value table for the configurator that survives restarts. The table is read from a
 * binary file once, when the class is first used, and the whole table is written back after every
 * change. All access goes through one lock, and a stored value must be serializable by
 * BinaryFormatter. Form positions are stored under the form's Name followed by "Bounds" and
 * "WindowState", so two forms with the same Name share them.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BOSCommon.Helpers.Instance;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>
    /// What the configurator remembers between runs (window bounds, last choices), by key, in
    /// BOSConfigData.bin in the data folder.
    /// </summary>
    public static class AppDataStorage
    {
        private static readonly object mLock = new object();

        /// <summary>The stored values; null when nothing was stored yet.</summary>
        public static Hashtable DataTable { get; private set; } = Load();

        private static string FilePath => Path.Combine(GlobalVariables.ApplicationDataPath, "BOSConfigData.bin");

        public static object GetData(string key, object defaultValue)
        {
            lock (mLock)
            {
                // A missing file and a missing key both give defaultValue.
                return DataTable != null && DataTable.ContainsKey(key) ? DataTable[key] : defaultValue;
            }
        }

        public static void SetData(string key, object value)
        {
            lock (mLock)
            {
                DataTable ??= new Hashtable();
                DataTable[key] = value;
                // Each SetData rewrites the whole file while holding the lock.
                Save();
            }
        }

        /// <summary>Puts the form where it was last closed (bounds and window state by its Name).</summary>
        public static void ApplyFormBounds(Form form)
        {
            // Stored bounds are skipped when no current screen's working area touches them, for
            // example after a monitor is removed, so the form does not open off screen.
            if (GetData(form.Name + "Bounds", null) is Rectangle bounds && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }

            // A minimized state is never restored, so the form always opens visible.
            if (GetData(form.Name + "WindowState", null) is FormWindowState state && state != FormWindowState.Minimized)
            {
                form.WindowState = state;
            }
        }

        public static void SaveFormBounds(Form form)
        {
            lock (mLock)
            {
                DataTable ??= new Hashtable();
                DataTable[form.Name + "WindowState"] = form.WindowState;
                // When the form is maximized or minimized, RestoreBounds keeps its normal size, so
                // a later restore returns to it.
                DataTable[form.Name + "Bounds"] = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                Save();
            }
        }

        private static Hashtable Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using Stream stream = File.OpenRead(FilePath);
                    // A file holding anything other than a Hashtable fails this cast and is
                    // treated like an unreadable file.
                    return (Hashtable)new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception)
            {
                // An unreadable file starts empty.
            }

            return null;
        }

        private static void Save()
        {
            try
            {
                // The data folder may not exist yet at the first save.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using Stream stream = File.Create(FilePath);
                // Only IOException is swallowed; a value that cannot be serialized, or a folder
                // that denies access, throws to the caller.
                new BinaryFormatter().Serialize(stream, DataTable);
            }
            catch (IOException)
            {
                // Not kept this time.
            }
        }
    }
}
