/*
 * MonoBehaviour that reports a streaming-asset patch step to LoginStageWorker under the key given
 * to SetKeyString and then destroys its own object. Start records success right away. WWWWorker
 * copies one file from a streaming path to a local path and updates the counters behind the local
 * progress bar.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MonoPatchStreamingAssets : MonoBehaviour
{
	const int MAX_WORK = 3;

	/// <summary>
	/// Must be set before Start runs, since Start records the result under this key.
	/// </summary>
	string keystring;
	int _cur_work;
	int _cntPatch;
	int _cntCopy;
	int _cntTotal;
	int _tot_errorcnt;

	public void SetKeyString(string kstr)
	{
		keystring = kstr;
	}

	IEnumerator Start ()
	{
		SuccessWork();
		NDebug.Log ("SAPATCH: DONE!!!");
		yield return null;
		System.GC.Collect();
		yield return null;
		Resources.UnloadUnusedAssets ();
	}

	void FailWork()
	{
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(keystring, LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
		Destroy (gameObject);
	}

	void SuccessWork()
	{
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(keystring, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
		Destroy (gameObject);
	}

	IEnumerator WWWWorker(string sapath, string lapath)
	{
		_cur_work++;
		using (WWW w = new WWW(sapath))
		{
			yield return w;
			if (string.IsNullOrEmpty (w.error)) 
			{
				string directory = Path.GetDirectoryName (lapath);
				if (!Directory.Exists (directory)) 
				{
					Directory.CreateDirectory (directory);
				}

				File.WriteAllBytes (lapath, w.bytes);
				_cntCopy++;
			} 
			else 
			{
				_tot_errorcnt++;
			}
		}

		_cntPatch++;

		MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_LOCAL, 0, _cntPatch, _cntTotal, string.Format("{0} / {1}", _cntPatch, _cntTotal));

		// _cntCopy counts only successful copies, so a GC runs after every tenth success, and also
		// when a failed file finishes while the count sits on a multiple of ten, including zero.
		if (_cntCopy % 10 == 0) 
		{
			System.GC.Collect();
		}
		_cur_work--;
	}
}
