using UnityEngine;

namespace RPU
{
	/// <summary>
	/// A load of Service under way: done once the data came (or failed) and its callback ran.
	/// </summary>
	public class AsyncWait
	{
		public string url = string.Empty;
		public WWW www = null;
		public bool isDone = false;

		public string error
		{
			get { return www != null ? www.error : null; }
		}

		public float progress
		{
			get { return isDone ? 1f : ( www != null ? www.progress : 0f ); }
		}
	}
}
