using UnityEngine;

public class SilenceDetector : MonoBehaviour {

	[SerializeField]
	public bool silence;

	public float silenceThreshold = 0.0125f;
	public int consecutiveSamplesLimit = 11025;
	public float avg;
	int consecutiveSamples;

	/// <summary>
	/// Runs on the audio thread, once per buffer of interleaved samples from every channel.
	/// </summary>
	public void OnAudioFilterRead(float[] data, int channels) {
		for( int i = 0; i < data.Length; i++ ) {
			if( Mathf.Abs( data[ i ] ) < silenceThreshold ) {
				++consecutiveSamples;
			} else {
				consecutiveSamples = 0;
			}
		}
		// The count carries over between buffers, so a silent stretch can span several callbacks.
		silence = consecutiveSamples > consecutiveSamplesLimit;
	}
}
