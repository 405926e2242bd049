using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TextureLoader : UIBehaviour
{
	/// <summary>
	/// 텍스쳐를 관리한다.(파일명이 키가 된다)
	/// </summary>
	private Dictionary<string, Texture2D> mTexture = new Dictionary<string, Texture2D>();
	
	protected Texture2D LoadTexture(string path)
	{
		Texture2D tex = null;

		// 텍스쳐가 이미 있는지 찾아본다
		if(mTexture.TryGetValue(path, out tex) == false)
		{
			// 텍스쳐 읽기
			tex = LoadTextureResource(path);

			// 텍스쳐를 캐시한다
			if(tex != null)
				mTexture.Add(path, tex);
		}
		return tex;
	}

	/// <summary>
	/// 텍스쳐를 다 쓰고 나서 반드시 호출해 줄 것!
	/// </summary>
	protected void ClearTexture()
	{
		mTexture.Clear();
	}	

	/// <summary>
	/// fileName is relative to Resources/Data/Texture. Returns null if the file is missing or is
	/// not a texture. Nothing is decrypted.
	/// </summary>
	public static Texture2D LoadTextureResource(string fileName)
	{
		Texture2D texture = null;

		texture = Resources.Load(new StringBuilder().AppendFormat("Data/Texture/{0}",fileName).ToString()) as Texture2D;
			
		return texture;
	}
	
	protected Sprite LoadSpriteResource(string fileName)
	{
		Texture2D texture = LoadTextureResource(fileName);
		
		if(texture != null)
			return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);
		else
			return null;
	}
}
