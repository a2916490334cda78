using System;
using System.Reflection;
using System.Security.Policy;
using System.Runtime.InteropServices;

namespace RaltaLia.AcqInterfaces
{
    internal class LVAcqFactory
    {
        // Create a live instance of the specified Assembly
        [ComVisible(true)]
        public static IFactory CreateInstance(string assemblyPath)
        {
            // Get the Assembly
            Assembly a = System.Reflection.Assembly.LoadFrom(assemblyPath);

            // Get the Title of the assembly
            string domainName = ((AssemblyTitleAttribute)a.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;
            // What remains after Remove is the folder, with its trailing separator kept.
            string assemblyFileName = System.IO.Path.GetFileName(assemblyPath);
            assemblyPath = assemblyPath.Remove(assemblyPath.Length - assemblyFileName.Length, assemblyFileName.Length);

            // Build the AppDomain
            // Get Instance executing assembly
            AssemblyName assemblyName = a.GetName();
            // From here assemblyFileName holds the simple assembly name, not the file name,
            // because CreateInstanceAndUnwrap expects an assembly name.
            assemblyFileName = assemblyName.Name;
            AppDomainSetup setup = new AppDomainSetup();
            // The new domain resolves assemblies from the plug-in's own folder, not the host's.
            setup.ApplicationBase = assemblyPath;
            Evidence setupEvidenceEvidence = AppDomain.CurrentDomain.Evidence;
            AppDomain instanciationDomain = AppDomain.CreateDomain(domainName, setupEvidenceEvidence, setup);
            instanciationDomain.InitializeLifetimeService();
            instanciationDomain.Load(assemblyName);


            // Get the name of the instrument class
            Type t = typeof(IFactory);
            Type[] ldr = a.GetTypes();
            string className = string.Empty;
            // Takes the first type in the assembly that implements IFactory; if none does,
            // className stays empty and the create call below fails.
            foreach (Type source in ldr)
            {
                if (t.IsAssignableFrom(source))
                {
                    className = source.FullName;
                    break;
                }
            }

            // Instanciate the object and return it
            return (IFactory)instanciationDomain.CreateInstanceAndUnwrap(assemblyFileName, className);
        }
    }
}
