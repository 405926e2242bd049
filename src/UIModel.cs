using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A 3-D model shown on a menu (hero, partner or monster beside its stats). The model is the game's
/// own prefab, loaded through Resources the way LoadingMgr loads it ("Data/" + path: heroes
/// "Data/Pc/&lt;Job&gt;Dummy", partners "Data/Pet/P_&lt;EngName&gt;", monsters "Data/Enemy/..."),
/// and placed under the UITexture it was given, on that texture's layer. Nothing is drawn here:
/// the texture is where the model sits. Rotate turns it with a drag; onComplete is told when a
/// hero's costume parts have loaded.
/// </summary>
public class UIModel : MonoBehaviour
{
	public delegate void OnComplete(object param);

	/// <summary>Told (with param) once the model and its parts are loaded.</summary>
	public OnComplete onComplete;

	/// <summary>What the screen wants back in onComplete (QuestSuccessPopupUI keeps the job).</summary>
	public object param;

	/// <summary>Heroes and partners at the scale BattleController shows a hero on a menu.</summary>
	public const float MODEL_SCALE = 140f;

	static readonly List<UIModel> s_Models = new List<UIModel>();

	UITexture mTexture;
	GameObject mModel;
	bool mOwnsModel;

	public GameObject model { get { return mModel; } }
	public UITexture texture { get { return mTexture; } }

	public static UIModel Create()
	{
		GameObject go = new GameObject("UIModel");
		UIModel model = go.AddComponent<UIModel>();
		s_Models.Add(model);
		return model;
	}

	public static void Delete(UIModel model)
	{
		if (model == null)
			return;
		s_Models.Remove(model);
		model.ClearModel();
		Destroy(model.gameObject);
	}

	/// <summary>Deletes every model (a scene is about to load).</summary>
	public static void Clear()
	{
		UIModel[] models = s_Models.ToArray();
		for (int i = 0; i < models.Length; i++)
			Delete(models[i]);
		s_Models.Clear();
	}

	/// <summary>
	/// Binds the model to the texture: it moves under the texture's object.
	/// </summary>
	public void Init(UITexture tex)
	{
		mTexture = tex;
		if (tex != null)
		{
			transform.parent = tex.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			gameObject.layer = tex.gameObject.layer;
		}
	}

	/// <summary>Turns the model about its up axis by delta degrees (screens pass -drag.x).</summary>
	public void Rotate(float delta)
	{
		if (mModel != null)
			mModel.transform.Rotate(0f, delta, 0f);
	}

	/// <summary>
	/// A hero: prefab is "&lt;Job&gt;Dummy" under Data/Pc. parts gives the costume: a
	/// Net.CharacterListCharacterInfo, a PlayerBinaryData, a Net.QuestPeerUserList (its player
	/// binary), a "c0,c1,...,c7" string of item codes in Item.Parts order, or null for the job's
	/// default costume.
	/// </summary>
	public void MakeUserChar(string prefab, string anim, object parts = null)
	{
		GameObject go = LoadModel(new string[] { "Pc/" + prefab, prefab });
		if (go == null)
			return;
		PlaceModel(go, Vector3.one * MODEL_SCALE, anim);

		Player player = go.GetComponent<Player>();
		if (player != null)
		{
			int[] codes = PartCodes(parts);
			if (codes != null && player.changepartsarray != null)
			{
				for (int i = 0; i < codes.Length && i < player.changepartsarray.Length; i++)
					player.changepartsarray[i] = codes[i];
			}
			player.Load(false);
			StartCoroutine(WaitParts(player));
		}
		else
		{
			StartCoroutine(WaitParts(null));
		}
	}

	/// <summary>
	/// A partner of the table (PetData) at level lv (0: the table's), or an owned partner.
	/// name is PetData.EngName.
	/// </summary>
	public void MakePetMode(string name, string anim, PetData petData, int lv = 0, long idx = 0)
	{
		GameObject go = LoadModel(PetPaths(name));
		if (go == null)
			return;
		PlaceModel(go, Vector3.one * MODEL_SCALE, anim);
		Complete();
	}

	public void MakePetMode(string name, string anim, Net.PartnerInfo partnerInfo)
	{
		GameObject go = LoadModel(PetPaths(name));
		if (go == null)
			return;
		PlaceModel(go, Vector3.one * MODEL_SCALE, anim);
		Complete();
	}

	/// <summary>Any other model (WorldBossUI's monster) at the given scale.</summary>
	public void MakeDefault(string prefab, string anim, Vector3 scale)
	{
		GameObject go = LoadModel(new string[] { prefab });
		if (go == null)
			return;
		PlaceModel(go, scale, anim);
		Complete();
	}

	/// <summary>
	/// A model the screen built itself (WorldBossUI's hero); it stays the screen's: Delete does not
	/// destroy it.
	/// </summary>
	public void SetModel(GameObject obj, string anim)
	{
		ClearModel();
		if (obj == null)
			return;
		mModel = obj;
		mOwnsModel = false;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		SetLayer(obj.transform, gameObject.layer);
		PlayAnim(obj, anim);
		Complete();
	}

	static string[] PetPaths(string name)
	{
		return new string[] { "Pet/P_" + name, "Pet/" + name, "Pet/Enemy/" + name };
	}

	/// <summary>
	/// Loads the first prefab found ("Data/" + path, then path) and makes a copy; the previous
	/// model goes. (The engine answers a prefab whose art is not there with a blank object of its
	/// name.) Logs and returns null when nothing loads.
	/// </summary>
	GameObject LoadModel(string[] paths)
	{
		ClearModel();
		for (int i = 0; i < paths.Length; i++)
		{
			GameObject prefab = Resources.Load("Data/" + paths[i]) as GameObject;
			if (prefab == null)
				prefab = Resources.Load(paths[i]) as GameObject;
			if (prefab != null)
			{
				GameObject go = Instantiate(prefab) as GameObject;
				go.name = prefab.name;
				return go;
			}
		}
		Debug.Log("UIModel: no model " + string.Join(" / ", paths));
		return null;
	}

	void PlaceModel(GameObject go, Vector3 scale, string anim)
	{
		mModel = go;
		mOwnsModel = true;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		go.transform.localScale = scale;
		SetLayer(go.transform, gameObject.layer);
		PlayAnim(go, anim);
	}

	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i), layer);
	}

	static void PlayAnim(GameObject go, string anim)
	{
		if (string.IsNullOrEmpty(anim))
			return;
		Animation animation = go.GetComponent<Animation>();
		if (animation == null)
			return;
		animation.cullingType = AnimationCullingType.AlwaysAnimate;
		if (animation[anim] != null)
		{
			animation[anim].wrapMode = WrapMode.Loop;
			animation.Play(anim);
		}
	}

	/// <summary>The eight costume codes in Item.Parts order, or null for the default costume.</summary>
	static int[] PartCodes(object parts)
	{
		Net.CharacterListCharacterInfo info = parts as Net.CharacterListCharacterInfo;
		if (info != null)
		{
			int[] codes = new int[8];
			codes[(int)Item.Parts.ARM] = info.GloveItemCode;
			codes[(int)Item.Parts.HEAD] = info.HeadItemCode;
			codes[(int)Item.Parts.LEG] = info.ShoesItemCode;
			codes[(int)Item.Parts.SHOULDER] = info.ShoulderItemCode;
			codes[(int)Item.Parts.LOWER] = info.LowerItemCode;
			codes[(int)Item.Parts.UPPER] = info.UpperItemCode;
			codes[(int)Item.Parts.LEFTHANDWEAPON] = info.LeftWeaponItemCode;
			codes[(int)Item.Parts.RIGHTHANDWEAPON] = info.RightWeaponCode;
			return codes;
		}

		PlayerBinaryData binary = parts as PlayerBinaryData;
		if (binary != null)
			return (int[])binary.custume.Clone();

		Net.QuestPeerUserList peer = parts as Net.QuestPeerUserList;
		if (peer != null && peer.buff != null)
		{
			PlayerBinaryData peerBinary = new PlayerBinaryData();
			peerBinary.deserialize(peer.buff);
			return (int[])peerBinary.custume.Clone();
		}

		string text = parts as string;
		if (text != null)
		{
			string[] split = text.Split(',');
			int[] codes = new int[8];
			for (int i = 0; i < codes.Length && i < split.Length; i++)
			{
				int code;
				codes[i] = int.TryParse(split[i], out code) ? code : 0;
			}
			return codes;
		}
		return null;
	}

	IEnumerator WaitParts(Player player)
	{
		// One frame first: the screens set onComplete right after Make* (HeroUI, SkillInfoUI), as for a load that ends later.
		yield return null;
		while (player != null && !player.bPartLoadEnd)
			yield return null;
		Complete();
	}

	void Complete()
	{
		if (onComplete != null)
			onComplete(param);
	}

	void ClearModel()
	{
		StopAllCoroutines();
		if (mModel != null && mOwnsModel)
			Destroy(mModel);
		mModel = null;
		mOwnsModel = false;
	}
}
