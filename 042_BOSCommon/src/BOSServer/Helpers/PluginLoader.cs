using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BOSServer.Helpers
{
    /// <summary>
    /// Loads the plug-in assemblies (the parts whose node types the configuration names, such as
    /// "DorroFen.Building, DorroFen") from the program's own folder, so their types resolve by name
    /// and the node types they add are offered (NamespaceBrowser) before any node of them exists.
    /// Used by the server and the configurator; namespace unchanged from the server it came from.
    /// </summary>
    public static class PluginLoader
    {
        private static string sFolder;

        /// <summary>
        /// Loads every managed assembly of the folder that is not loaded yet; a file that is not a
        /// .NET assembly is skipped, one that fails to load is reported and skipped.
        /// </summary>
        public static void LoadFolder(string folder, Action<Exception> report)
        {
            if (sFolder == null)
            {
                sFolder = folder;
                AppDomain.CurrentDomain.AssemblyResolve += ResolveFromFolder;
            }

            var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).ToList();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                AssemblyName name;
                try
                {
                    name = AssemblyName.GetAssemblyName(file);
                }
                catch (BadImageFormatException)
                {
                    // A native library.
                    continue;
                }

                if (loaded.Contains(name.Name, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                try
                {
                    Assembly.LoadFrom(file);
                    loaded.Add(name.Name);
                }
                catch (Exception ex)
                {
                    report(new Exception("Assembly " + file + " not loaded.", ex));
                }
            }
        }

        /// <summary>
        /// Finds an assembly asked for by name in the program's folder when the normal probing does not.
        /// </summary>
        private static Assembly ResolveFromFolder(object sender, ResolveEventArgs args)
        {
            string file = Path.Combine(sFolder, new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }
    }
}
