// The game's helper for its encrypted asset bundles (*.weldato, BiUtil.LoadEncryptFile). Those bundles
// hide the game's own resources, and no decoder for them is written here: Decrypt refuses. Nothing in the
// game calls the encrypted loader (LoadingMgr's path to it has no caller).
public static class Rijndael
{
	public static byte[] Decrypt(byte[] data, string key)
	{
		throw new System.NotSupportedException("Encrypted asset bundles are not read by this build.");
	}
}
