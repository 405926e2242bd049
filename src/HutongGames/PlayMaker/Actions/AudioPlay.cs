/*
 * Plays the target's AudioSource, using either the source's own clip or a one-shot clip. It stays
 * active until the source stops, then sends finishedEvent and finishes. While playing it keeps the
 * source volume matched to the volume variable. With no object or no AudioSource it finishes at
 * once.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Plays the Audio Clip set with Set Audio Clip or in the Audio Source inspector on a Game Object. Optionally plays a one shot Audio Clip.")]
	public class AudioPlay : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(AudioSource))]
		[Tooltip("The GameObject with an AudioSource component.")]
		public FsmOwnerDefault gameObject;

		[HasFloatSlider(0, 1)]
		[Tooltip("Set the volume.")]
		public FsmFloat volume;

		[Tooltip("Optionally play a 'one shot' AudioClip. NOTE: Volume cannot be adjusted while playing a 'one shot' AudioClip.")]
		[ObjectType(typeof(AudioClip))]
		public FsmObject oneShotClip;

		[Tooltip("Event to send when the AudioClip finishes playing.")]
		public FsmEvent finishedEvent;
		
		AudioSource audio;

		public override void Reset()
		{
			gameObject = null;
			volume = 1;
			oneShotClip = null;
			finishedEvent = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null)
			{
				audio = go.audio;
				
				if (audio != null)
				{
					// A null clip plays the source's assigned clip; any other clip plays once
					// through PlayOneShot.
					AudioClip clip = oneShotClip.Value as AudioClip;

					if (clip == null)
					{
						audio.Play();

						if (!volume.IsNone)
						{
							audio.volume = volume.Value;
						}
					}
					else
					{
						if (!volume.IsNone)
							audio.PlayOneShot(clip, volume.Value);
						else
							audio.PlayOneShot(clip);
					}

					// Returns without Finish so that OnUpdate keeps polling isPlaying.
					return;
				}
			}

			Finish();
		}
		
		public override void OnUpdate()
		{
			// Ends the action when no source was stored.
			if (audio == null)
			{
				Finish();
				return;
			}

			if (!audio.isPlaying)
			{
				Fsm.Event(finishedEvent);
				Finish();
				return;
			}

			if (!volume.IsNone)
			{
				// Writes only when the value differs, so a volume changed during playback takes
				// effect on the next frame.
				if (volume.Value != audio.volume)
				{
					audio.volume = volume.Value;
				}
			}
		}
	}
}
