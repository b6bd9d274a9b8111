using System;

namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Needed for control that want to perform asychrounous task.
	/// </summary>
	public interface AsyncableUserControl
	{
		void Disable();
		void Enable();
		void OnProcessStart();
		void OnProcessEnd();
		void OnError(string message);
		void RestoreControlViewState();
		void StoreControlViewState();
		string Progress{set;}
		void DoProcess(RunnableProcesses proc);
	}

	/// <summary>
	/// The operations a control can be asked to run through DoProcess.
	/// </summary>
	public enum RunnableProcesses {Import, Update, Delete}
}
