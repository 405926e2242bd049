/*
 * Builds a character on m_Target out of separate part prefabs, then gives an on-screen Play button
 * and drop-down for the target's animation clips. Start grafts each part with SetParts and then
 * destroys the part objects. It also copies the clip names of m_Target's Animation component into
 * m_lstAnimaitoin and builds the combo-box entries from that list. OnGUI writes the chosen index
 * into m_selectedItemIndex, and Update reads it: whenever that clip is not playing, "idle01" is
 * played. Start must run first, because comboBoxList only exists after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTest : MonoBehaviour
{
	/// <summary>
	/// Clip names in the order the Animation component enumerates them; an index into this list is
	/// also an index into comboBoxList.
	/// </summary>
	public List<string>	m_lstAnimaitoin	= new List<string>();
	public GameObject	m_Target;

	public GameObject	m_Arm;
	public GameObject	m_Head;
	public GameObject	m_Leg;
	public GameObject	m_Upper;
	public GameObject	m_Lefthandweapon;
	public GameObject	m_Righthandweapon;
	public GameObject	m_Shoulder;
	public GameObject	m_Lower;
	public GUIText		m_Text;

	public int			m_nAniIndex	= 0;

	private GUIContent[]	comboBoxList;
	private ComboBox		comboBoxControl	= new ComboBox();
	private GUIStyle		listStyle	= new GUIStyle();
	private int				m_selectedItemIndex	= 0;

	void		Start()
	{

		// Each SetParts call works on an instance of the part, so the grafted renderers are not
		// affected when the part objects are destroyed below.
		SetParts( m_Arm );
		SetParts( m_Head );
		SetParts( m_Leg );
		SetParts( m_Upper );
		SetParts( m_Lefthandweapon );
		SetParts( m_Righthandweapon );
		SetParts( m_Shoulder );
		SetParts( m_Lower );

		Destroy( m_Arm );
		Destroy( m_Head );
		Destroy( m_Leg );
		Destroy( m_Upper );
		Destroy( m_Lefthandweapon );
		Destroy( m_Righthandweapon );
		Destroy( m_Shoulder );
		Destroy( m_Lower );


		m_lstAnimaitoin.Clear();

		// The legacy Animation component enumerates its AnimationStates, one per clip.
		foreach (AnimationState state in m_Target.animation)
		{
			m_lstAnimaitoin.Add( state.name );		
		}

		// Sets m_IsEditor on the target's Player component only when one is present.
		if( m_Target.GetComponent< Player > () != null )
		{
			m_Target.GetComponent< Player > ().m_IsEditor = true;
		}

		comboBoxList = new GUIContent[m_lstAnimaitoin.Count];
		for (int i = 0; i < m_lstAnimaitoin.Count; i++) {
			comboBoxList[i] = new GUIContent(m_lstAnimaitoin[i]);
		}

		listStyle.normal.textColor = Color.white; 
		listStyle.onHover.background =
			listStyle.hover.background = new Texture2D(2,2);
		listStyle.padding.left =
			listStyle.padding.right =
				listStyle.padding.top =
					listStyle.padding.bottom = 4;


		if( m_Target.GetComponent<Player>() != null &&
			m_Target.GetComponent<Player>().GetComponent<PetAI>() != null )
		{
			// Switching PetAI on and then off leaves it disabled either way; if it started
			// disabled on an active object, this also gives it an enable before the disable.
			m_Target.GetComponent<Player>().GetComponent<PetAI>().enabled = true;
			m_Target.GetComponent<Player>().GetComponent<PetAI>().enabled = false;

		}


	}

	void Update()
	{
		// Any clip other than the selected one counts as not playing. For example, once a
		// non-looping clip ends, the target falls back to "idle01".
		if( m_Target.animation.IsPlaying( m_lstAnimaitoin[ m_selectedItemIndex ] ) == false )
		{
			m_Target.animation.Play( "idle01" );
		}		
	}

	/// <summary>
	/// Linear search over m_Target and its active descendants; the first Transform whose name
	/// matches exactly wins, and null is returned when nothing matches.
	/// </summary>
	Transform getchild( string name )
	{
		Transform[] childs = m_Target.GetComponentsInChildren< Transform > ();
		
		foreach( Transform t in childs ) 
		{
			if( t.name == name ) 
			{ 
				return t; 
			}
		}
		return null;
	}	
	
	/// <summary>
	/// Instantiates the part and moves its renderers onto m_Target. Static meshes are placed under
	/// the bone named like their old parent. Skinned meshes are rebound to m_Target's bones by
	/// name. The leftover instance is then destroyed, unless it was itself moved under m_Target.
	/// </summary>
	public void		SetParts( GameObject child )
	{
		if( child != null )
		{	
			GameObject newChild = (GameObject)GameObject.Instantiate(child);

			SkinnedMeshRenderer[] srs    = newChild.GetComponentsInChildren< SkinnedMeshRenderer >();
			MeshRenderer[] mrs    = newChild.GetComponentsInChildren< MeshRenderer >();
		
			foreach( MeshRenderer mr in mrs )
			{
				// A renderer with no parent, or whose parent's name has no match on m_Target, goes
				// under m_Target's root and keeps its world pose.
				Transform trans = mr.transform.parent != null ? getchild( mr.transform.parent.name ) : null;

				// The local pose is saved before reparenting, because assigning parent keeps the
				// world pose and rewrites the local values.
				Vector3 pos		= mr.transform.localPosition;
				Vector3 ang		= mr.transform.localRotation.eulerAngles;

				if( trans == null )
				{
					mr.transform.parent = m_Target.transform;
				}
				else
				{
					mr.transform.parent  = trans;
					mr.transform.localPosition		= pos;

					// Scale is reset to 1 rather than restored.
					mr.transform.localScale = new Vector3(1, 1, 1 );
					Quaternion quat = Quaternion.Euler( ang );
					mr.transform.localRotation	= quat;
				}
			}

			// 스킨 정보 갱신
			foreach( SkinnedMeshRenderer sr in srs )
			{
				sr.transform.parent = m_Target.transform;
				
				List<Transform> BoneList = new List<Transform>();
				foreach( Transform t in sr.bones )
				{
					// A bone name that is not found on m_Target adds a null entry, so the array
					// keeps its length and its order of bone indices.
					BoneList.Add( getchild( t.name ) ); 
				}
				
				sr.bones				= BoneList.ToArray();
				sr.updateWhenOffscreen	= true;
				sr.useLightProbes		= true;
			}

			if( newChild.transform.parent == null )
				Destroy( newChild );

		}
	}
	

	void OnGUI()
	{		
		if( GUI.Button( new Rect( Screen.width - 200, 0, 100, 100 ), "Play" ) )
		{
			m_Target.animation.Play( m_lstAnimaitoin[ m_selectedItemIndex ] );
		}

		// GetSelectedItemIndex gives the current selection, which labels the closed box; List then
		// draws the box and returns the index that may have changed.
		m_selectedItemIndex	= comboBoxControl.GetSelectedItemIndex();
		m_selectedItemIndex	= comboBoxControl.List( new Rect( Screen.width - 200, 100 , 100, 20 ), comboBoxList[m_selectedItemIndex].text, comboBoxList, listStyle );		
	}

}
