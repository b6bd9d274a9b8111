using System;
using System.ComponentModel;
using System.Data;

namespace SourceTesting
{
    internal partial class SourceTestPresenter
    {
        /// <summary>
        /// How many sample rows a test reads from the source.
        /// </summary>
        internal const int SampleRows = 25;

        /// <summary>
        /// Reads a sample of the source (on its own thread) into the test form's grid; the form's Stop button cancels it.
        /// </summary>
        private void RunTest()
        {
            // The form's status and messages go through its window: wait for it, as model_ColumnsFinalized does.
            for (int i = 0; i < 40 && !testForm.Visible; i++)
            {
                // The wait is at most 40 × 500 ms = 20 s; after that the test goes on even if the
                // form is not shown.
                System.Threading.Thread.Sleep(500);
            }
            sampleDataSet = new DataSet();
            // The model adds its result table to the set, and the last table added becomes
            // sampleTable in place of the empty one from Start.
            sampleDataSet.Tables.CollectionChanged += delegate(object sender, CollectionChangeEventArgs e)
            {
                if (e.Action == CollectionChangeAction.Add)
                {
                    sampleTable = (DataTable)e.Element;
                }
            };
            try
            {
                testForm.Status = "Reading a sample of the source...";
                model.GetImportSample(record, sampleDataSet, SampleRows, delegate(string status) { testForm.Status = status; });
                // If no table was added, this counts the empty table from Start and reports 0.
                testForm.Status = sampleTable.Rows.Count + " sample rows read.";
            }
            catch (Exception e)
            {
                testForm.Status = "";
                ShowMessage(e.Message, "The source could not be read");
            }
            finally
            {
                // The flag is cleared and Stop is disabled whether the read succeeded, failed or
                // was stopped.
                testing = false;
                testForm.TestFinished();
            }
        }
    }
}
