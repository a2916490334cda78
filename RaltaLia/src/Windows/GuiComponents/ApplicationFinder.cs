using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.GuiComponents
{
    /// <summary>
    /// a Class that finds modules for this application
    /// </summary>
    internal class ApplicationFinder : MarshalByRefObject
    {
        /// <summary>
        /// The constructor
        /// </summary>
        public ApplicationFinder(): base()
        {
        }

        /// <summary>
        /// Search all sub classes types of sepcified type from all assemblies in specified path
        /// </summary>
        /// <param name="path">The path to search</param>
        /// <param name="moduleType">The specified type</param>
        /// <returns>The array of available classes</returns>
        [ComVisible(true)]
        public Type[] SearchForModules(string path, Type moduleType)
        {
            ArrayList aModuleList = new ArrayList();

            // Subdirectories are searched first, so their modules come before those found in this
            // folder. A path that is missing or cannot be read throws out of this method; no catch
            // covers this call.
            String[] lDirs = Directory.GetDirectories(path);
            String[] lDlls = Directory.GetFiles(path);

            // Search the directory
            for (int i = 0; i < lDirs.Length; i++)
            {
                Type[] lDirModules = SearchForModules(lDirs[i], moduleType);

                // Add the modules in the sub directory
                for (int j = 0; j < lDirModules.Length; j++)
                {
                    aModuleList.Add(lDirModules[j]);
                }
            }

            // Load every assemblies
            for (int i = 0; i < lDlls.Length; i++)
            {
                // The extension check ignores case, so ".DLL" also matches.
                if (lDlls[i].ToLower().EndsWith(".dll"))
                {
                    // An assembly that fails to load or to list its types is skipped silently. Any
                    // types it holds are then left out of the result.
                    try
                    {
                        Assembly lAssembly = Assembly.LoadFrom(lDlls[i]);
                        
                        if (lAssembly != null)
                        {
                            Type[] lModuleArray = lAssembly.GetTypes();

                            for (int j = 0; j < lModuleArray.Length; j++)
                            {
                                // A type must derive from both moduleType and LVModule.
                                // IsSubclassOf is false for the type itself and for interfaces, so
                                // moduleType must be a class.
                                if (lModuleArray[j].IsSubclassOf(moduleType) && lModuleArray[j].IsSubclassOf(typeof(LVModule)))
                                {
                                    // Add them to our list
                                    aModuleList.Add(lModuleArray[j]);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Returns an empty array, never null, when no modules are found.
            return (Type[]) aModuleList.ToArray(typeof(Type));
        }

    }
}
