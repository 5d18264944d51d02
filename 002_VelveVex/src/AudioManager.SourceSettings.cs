using UnityEngine;

/// <summary>
/// The per-path sound settings of AudioManager.
/// </summary>
public partial class AudioManager
{
	/// <summary>
	/// The settings of the sound's path (TableAudioSourceSettings): a volume and pitch picked
	/// between their minimum and maximum when random, the hearing distances, the priority.
	/// </summary>
	partial void ApplySourceSettings( PlayControl kControl, string strName )
	{
		NrAudioSourceSettings kSettings = null;
		if ( !NrTSingleton<TableAudioSourceSettings>.Instance._infoList.TryGetValue( strName.ToLower(), out kSettings ) )
			return;

		if ( kSettings.UseRandomVolume != 0 )
			kControl.volume = Random.Range( kSettings.MinVolume, kSettings.MaxVolume );
		if ( kSettings.UseRandomPitch != 0 )
			kControl.pitch = Random.Range( kSettings.MinPitch, kSettings.MaxPitch );
		if ( kSettings.UseCustomDistance != 0 )
		{
			kControl.minDistance = kSettings.MinDistance;
			kControl.maxDistance = kSettings.MaxDistance;
		}
		kControl.priority = kSettings.Priority;
	}
}
