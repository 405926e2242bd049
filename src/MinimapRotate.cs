/*
 * Rotates the map icon root and the minimap texture about Z by fAngle. The component is exposed
 * through the static go field from Awake to OnDestroy.
 */
using UnityEngine;

public class MinimapRotate : MonoBehaviour
{
	public static GameObject go;
		
	public GameObject _MapIcons;
	public GameObject _MiniMapTexture;

	public float fAngle;

	void Awake()
	{
		go = gameObject;
	}

	// Use this for initialization
	void Start ()
	{	
	}
	
	void OnDestroy()
	{
		go = null;
	}

	// Update is called once per frame
	void Update ()
	{
		if(_MapIcons == null)
		{
			_MapIcons  = GameObject.Find("_MapIcons");
			if(_MapIcons != null)
				_MapIcons.transform.localEulerAngles = new Vector3(0f, 0f, fAngle);	
		}
		
		if(_MiniMapTexture == null)
		{
			_MiniMapTexture = transform.FindChild("MiniMap/_MiniMapTexture").gameObject;
			_MiniMapTexture.transform.localEulerAngles = new Vector3(0f, 0f, fAngle);
			_MiniMapTexture.gameObject.SetActive(true);			
		}
	}

	/// <summary>
	/// Only stores the angle; Update applies it just when a missing reference is first found.
	/// </summary>
	public void SetRotation(float _fAngle)
	{
		fAngle = _fAngle;
	}
}
