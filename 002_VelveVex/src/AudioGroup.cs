using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a group of sounds (TableAudioGroup) on the object it sits on: each sound of the group
/// starts its StartTime seconds after Play, looping when the row says so. With a life time, the
/// group's sounds on the object stop that many seconds after Play.
/// </summary>
public class AudioGroup : MonoBehaviour
{
	public void Play( string groupName, float lifeTime )
	{
		List<NrAudioGroup> kRows;
		if ( string.IsNullOrEmpty( groupName ) || !NrTSingleton<TableAudioGroup>.Instance._infoList.TryGetValue( groupName, out kRows ) )
		{
			NDebug.LogWarning( "AudioGroup not found : {0}", groupName );
			return;
		}

		foreach ( NrAudioGroup kRow in kRows )
		{
			StartCoroutine( PlayDelayed( kRow ) );
		}

		if ( lifeTime > 0f )
			StartCoroutine( StopDelayed( kRows, lifeTime ) );
	}

	IEnumerator PlayDelayed( NrAudioGroup kRow )
	{
		if ( kRow.StartTime > 0f )
			yield return new WaitForSeconds( kRow.StartTime );

		AudioManager.Instance.PlaySFX( gameObject, kRow.SoundName, kRow.Loop != 0, AudioManager.ePlayType.OVERLAP );
	}

	IEnumerator StopDelayed( List<NrAudioGroup> kRows, float lifeTime )
	{
		yield return new WaitForSeconds( lifeTime );

		foreach ( AudioManager.PlayControl kControl in AudioManager.Instance.playControlList )
		{
			if ( kControl.target != gameObject || kControl.audio_source == null )
				continue;

			foreach ( NrAudioGroup kRow in kRows )
			{
				if ( kControl.name == kRow.SoundName )
				{
					kControl.audio_source.Stop();
					kControl.playing = false;
				}
			}
		}
	}
}
