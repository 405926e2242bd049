/*
 * On entry, loads the texture resource named by texturename and assigns it as the UITexture's
 * mainTexture, then finishes. The texture field must be assigned before the state is entered.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Texture)]
	[Tooltip("Sets the value of any public property or field on the targeted Unity Object. E.g., Drag and drop any component attached to a Game Object to access its properties.")]
	public class SetPropertyTexture : FsmStateAction
	{
		public UITexture texture;
		public FsmString texturename;

		// Code that runs on entering the state.
		public override void OnEnter()
		{
			texture.mainTexture = TextureLoader.LoadTextureResource(this.texturename.ToString());
			
			Finish();
		}
	}
}
