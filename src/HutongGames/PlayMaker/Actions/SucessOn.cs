/*
 * Completes right after entry without doing any other work.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("weldato")]
    public class SucessOn : FsmStateAction
    {
        public override void OnEnter()
        {
            Finish();
        }
    }
}
