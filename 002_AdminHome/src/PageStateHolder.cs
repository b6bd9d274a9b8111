using System;

namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Keeps, in the session, where a page that runs a process in the background and reloads
	/// itself until it is done has got to.
	/// </summary>
	public class PageStateHolder
	{
		/// <summary>
		/// The state is set only by the constructor and never changes afterwards.
		/// </summary>
		public enum PageStates {InitialLoad, ReloadRunning, ReloadFinishing, ReloadFinished}

		private PageStates state;

		public PageStateHolder(PageStates state)
		{
			this.state = state;
		}

		public PageStates State
		{
			get { return state; }
		}
	}
}
