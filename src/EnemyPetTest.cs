/*
 * Lists the clips of m_Target's Animation component in a drop-down, plays the chosen clip with a
 * Play button, and falls back to "idle01" whenever the selected clip is not playing. Start fills
 * the clip list and the combo entries and disables PetAI when a Player has one. OnGUI updates the
 * selected index, which Update reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPetTest : MonoBehaviour	
{
	public List<string>		m_lstAnimaitoin = new List<string>();	
	public GameObject	m_Target;

	private GUIContent[]	comboBoxList;
	private ComboBox		comboBoxControl	= new ComboBox();
	private GUIStyle		listStyle	= new GUIStyle();
	private int				m_selectedItemIndex	= 0;
	// Use this for initialization
	void Start()
	{
		LoadTable();

		m_lstAnimaitoin.Clear();
		
		// The list order follows the Animation component's enumeration and fixes the combo-box
		// indices.
		foreach (AnimationState state in m_Target.animation)
		{
			m_lstAnimaitoin.Add( state.name );		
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
			// PetAI is disabled only when the target carries both Player and PetAI.
			m_Target.GetComponent<Player>().GetComponent<PetAI>().enabled = false;
		}		
	}
	
	// Update is called once per frame
	void Update()
	{
		if( m_Target.animation.IsPlaying( m_lstAnimaitoin[ m_selectedItemIndex ] ) == false )
		{
			m_Target.animation.Play( "idle01" );
		}		
	}

	void OnGUI()
	{		
		if( GUI.Button( new Rect( Screen.width - 200, 0, 100, 100 ), "Play" ) )
		{
			m_Target.animation.Play( m_lstAnimaitoin[ m_selectedItemIndex ] );
		}
		// The current index labels the closed box; List then returns the possibly changed
		// selection.
		m_selectedItemIndex	= comboBoxControl.GetSelectedItemIndex();
		m_selectedItemIndex	= comboBoxControl.List( new Rect( Screen.width - 200, 100 , 100, 20 ), comboBoxList[m_selectedItemIndex].text, comboBoxList, listStyle );		
	}

	private void LoadTable()
	{
	}	
}
