/*
 * Coroutine-style callback that receives a WWW object and an error flag.
 */
using System.Collections;
using UnityEngine;

namespace RPU
{
	public delegate IEnumerator WWWDownloadCallback(WWW www, bool error);
}
