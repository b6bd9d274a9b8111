using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine
{
    public partial class Configuration
    {
        [NonSerialized]
        private CentralEventDispatcher centralEventDispatcher;

        /// <summary>
        /// The event-handler plug-in named by <see cref="EventHandlerAssemblyPath"/>, loaded when first asked for
        /// (and again once the path changes).
        /// </summary>
        public CentralEventDispatcher CentralEventDispatcher
        {
            get
            {
                string path = EventHandlerAssemblyPath ?? "";
                if (centralEventDispatcher == null || centralEventDispatcher.AssemblyPath != path)
                    centralEventDispatcher = new CentralEventDispatcher(path);
                return centralEventDispatcher;
            }
        }
    }

    /// <summary>
    /// What an event-handler plug-in implements: a public class with a constructor without parameters, in the
    /// assembly that <see cref="Configuration.EventHandlerAssemblyPath"/> names.
    /// </summary>
    public interface IDocumentEventHandler
    {
        /// <summary>The names of the content categories the document belongs to (none if the plug-in cannot tell).</summary>
        string[] GetContentCategories(Document document);
    }

    /// <summary>
    /// Loads the event-handler plug-in assembly and passes the index's questions to the
    /// <see cref="IDocumentEventHandler"/>s it holds. <see cref="Initialized"/> tells whether that worked,
    /// <see cref="InitializationProblems"/> why not.
    /// </summary>
    public class CentralEventDispatcher
    {
        private readonly List<IDocumentEventHandler> handlers = new List<IDocumentEventHandler>();

        public CentralEventDispatcher(string assemblyPath)
        {
            AssemblyPath = assemblyPath;
            InitializationProblems = "";
            if (assemblyPath.Length == 0)
            {
                InitializationProblems = "No event-handler plug-in is set.";
                return;
            }
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(assemblyPath).GetExportedTypes();
            }
            catch (Exception e)
            {
                InitializationProblems = "The plug-in " + assemblyPath + " could not be loaded: " + e.Message;
                return;
            }
            foreach (Type type in types)
            {
                if (type.IsAbstract || !typeof(IDocumentEventHandler).IsAssignableFrom(type))
                    continue;
                try
                {
                    handlers.Add((IDocumentEventHandler)Activator.CreateInstance(type));
                }
                catch (Exception e)
                {
                    InitializationProblems += "The event handler " + type.FullName + " could not be created: " + (e.InnerException ?? e).Message + "\n";
                }
            }
            if (handlers.Count == 0 && InitializationProblems.Length == 0)
                InitializationProblems = "The plug-in " + assemblyPath + " holds no public class that implements " + typeof(IDocumentEventHandler).FullName + ".";
        }

        public string AssemblyPath { get; private set; }

        /// <summary>Whether the plug-in was loaded and holds at least one event handler.</summary>
        public bool Initialized
        {
            get { return handlers.Count > 0; }
        }

        /// <summary>Why the plug-in was not (fully) loaded; empty when it was.</summary>
        public string InitializationProblems { get; private set; }

        /// <summary>The content categories that the plug-in's handlers name for the document, each once.</summary>
        public string[] GetContentCategories(Document document)
        {
            List<string> names = new List<string>();
            foreach (IDocumentEventHandler handler in handlers)
            {
                string[] found = handler.GetContentCategories(document);
                if (found == null)
                    continue;
                foreach (string name in found)
                    if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                        names.Add(name);
            }
            return names.ToArray();
        }
    }
}
