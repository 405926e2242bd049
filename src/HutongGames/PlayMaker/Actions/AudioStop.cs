/*
 * Stops the AudioSource on the owner target if there is one, then finishes in the same frame. A
 * missing object or component is skipped without error.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Stops playing the Audio Clip played by an Audio Source component on a Game Object.")]
	public class AudioStop : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(AudioSource))]
		[Tooltip("The GameObject with an AudioSource component.")]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			// Reset puts the target field back to none.
			gameObject = null;
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			if (go != null)
			{
				var audio = go.audio;
				 
				if (audio != null)
				{
					audio.Stop();
				}
			}
			
			Finish();
		}
	}
}
