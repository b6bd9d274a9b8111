/*
 * Stores a Republisher.State value as its name in a file next to the running assembly, and reads
 * it back.
 */
using System;
using System.IO;

namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    public class StateManager
    {
        /// <summary>
        /// A per-instance lock, so it only serializes reads and writes made through the same
        /// StateManager.
        /// </summary>
        object syncObject;

        public string FileName
        {
            get
            {
                return GetType().Assembly.Location + ".state";
            }
        }

        public void SetState(Republisher.State state)
        {
            lock (syncObject)
            {
                using (StreamWriter file = new StreamWriter(FileName, false))
                {
                    file.Write(state.ToString());
                }
            }
        }

        public Republisher.State GetState()
        {
            // A missing file gives Unknown; otherwise the whole text must be an exact,
            // case-sensitive State name, or Enum.Parse throws.
            if (!File.Exists(FileName))
                return Republisher.State.Unknown;

            lock (syncObject)
            {
                using (StreamReader file = new StreamReader(FileName))
                {
                    return (Republisher.State)Enum.Parse(typeof(Republisher.State), file.ReadToEnd(), false);
                }
            }
        }

        public StateManager()
        {
            syncObject = new object();
        }
    }
}
