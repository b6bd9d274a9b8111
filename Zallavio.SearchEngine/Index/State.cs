using System;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The state of an index, as the Search Admin home page shows it (<see cref="DocumentIndex.GetState"/>).
    /// </summary>
    public class State
    {
        public State(DateTime lastIndexBuildDate, int numberOfDocuments, int numberOfSearchableDocuments)
        {
            LastIndexBuildDate = lastIndexBuildDate;
            NumberOfDocuments = numberOfDocuments;
            NumberOfSearchableDocuments = numberOfSearchableDocuments;
        }

        /// <summary>When the index was last changed.</summary>
        public DateTime LastIndexBuildDate { get; private set; }

        public int NumberOfDocuments { get; private set; }

        /// <summary>The documents that searches can find (those not marked "don't index").</summary>
        public int NumberOfSearchableDocuments { get; private set; }

        /// <summary>Whether a search can find anything.</summary>
        public bool ValidForSearching
        {
            get { return NumberOfSearchableDocuments > 0; }
        }

        public string GetInformationMessage()
        {
            if (NumberOfDocuments == 0)
                return "The index holds no documents yet: import a source to build it.";
            if (!ValidForSearching)
                return "Every document of the index is marked \"don't index\": searches find nothing.";
            return NumberOfSearchableDocuments + " of the documents can be found by searches.";
        }
    }
}
