/*
 * Lets the user pick a monster from the monster data table, loads its model, and plays any of its
 * clips. Start's LoadTable lists the monster names in the table dictionary's enumeration order.
 * When the chosen monster index differs from the last one handled, OnGUI walks the dictionary to
 * the same position and loads that entry. LoadMonster replaces m_goEnemy and rebuilds the clip
 * list and combo entries. The Play button plays the selected clip and shows its name in m_Text.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterTest : MonoBehaviour 
{
	public GameObject m_goEnemy;
	public GUIText m_Text;

	private int m_nSelectMobID;
	private List< string > m_lstAnimaitoin = new List< string>();
	private List< string > m_lstMonster = new List< string>();
	private GUIContent[]	comboBoxListAnimation;
	private GUIContent[]	comboBoxListMonster;

	private ComboBox		comboBoxControlAnimation	= new ComboBox();
	private GUIStyle		listStyle	= new GUIStyle();
	private ComboBox		comboBoxControlMonster	= new ComboBox();

	private int				m_selectedItemIndexMob	= 0;
	private int				m_selectedItemIndexAni	= 0;
	/// <summary>
	/// Starts at -1, which no list index equals, so the first OnGUI loads the monster at index 0.
	/// </summary>
	private int				m_selectedItemIndexMobPrev	= -1;		// 비교용
	private int				m_selectedItemIndexAniPrev	= -1;		// 비교용

	private bool			m_Play = false;
	private SoundDataList	m_SoundDataList = new SoundDataList("Data/SoundData");

	// Use this for initialization
	void Awake()
	{
		
	}

	void Start() 
	{ 
		LoadTable();
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public void		ReLoadAnimationList()
	{
		m_lstAnimaitoin.Clear();
		
		foreach (AnimationState state in m_goEnemy.animation)
		{
			m_lstAnimaitoin.Add( state.name );		
		}
		// The combo entries are rebuilt for each loaded monster, because each model has its own
		// clip set.
		comboBoxListAnimation = new GUIContent[m_lstAnimaitoin.Count];
		for( int i = 0; i < m_lstAnimaitoin.Count; i++ )
		{
			comboBoxListAnimation[i] = new GUIContent( m_lstAnimaitoin[i] );
		}
	}

	void OnGUI()
	{		
		if( GUI.Button( new Rect( Screen.width - 300, 0, 200, 100 ), "Play" ) )
		{
			m_goEnemy.animation.Play( m_lstAnimaitoin[ m_selectedItemIndexAni ] );

			m_Text.text		= m_lstAnimaitoin[ m_selectedItemIndexAni ].ToString();
			m_Play			= true;
		}

		m_selectedItemIndexMob	= comboBoxControlMonster.GetSelectedItemIndex();
		m_selectedItemIndexMob	= comboBoxControlMonster.List( new Rect( Screen.width - 300, 100 , 200, 20 ), comboBoxListMonster[m_selectedItemIndexMob].text, comboBoxListMonster, listStyle );		

		// A model is loaded only when the selection changes, not every GUI pass.
		if( m_selectedItemIndexMob != m_selectedItemIndexMobPrev )
		{
			int index = 0;
			// The position is matched by counting, which works because LoadTable listed names in
			// the same enumeration order of the same dictionary. For example, index 2 loads the
			// third entry enumerated.
			foreach( KeyValuePair< int, MonsterData > data in DataLoader.m_MonsterDataList._monsterDataMap )
			{
				if( m_selectedItemIndexMob == index )
				{
					LoadMonster( DataLoader.m_MonsterDataList.GetData( data.Value.id ).file, DataLoader.m_MonsterDataList.GetData( data.Value.id ).id );
					break;
				}
				
				index++;
			}
			
			m_selectedItemIndexMobPrev = m_selectedItemIndexMob;
		}


		m_selectedItemIndexAni	= comboBoxControlAnimation.GetSelectedItemIndex();
		m_selectedItemIndexAni	= comboBoxControlAnimation.List( new Rect( Screen.width - 300, 130 , 200, 20 ), comboBoxListAnimation[m_selectedItemIndexAni].text, comboBoxListAnimation, listStyle );		
	}
	

	void LoadMonster( string ResName, int MobID )
	{
		if( m_goEnemy != null )
		{
			// The previous model is destroyed before its replacement is loaded.
			Destroy( m_goEnemy );
		}
		// The resource name is "Enemy/" followed by the table's file value and an underscore,
		// under "04.Models/".
		m_goEnemy = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB( "04.Models/", "Enemy/" + ResName + "_", true ) as GameObject;
		ReLoadAnimationList();
	}

	private void LoadTable()
	{
		// Names are added in dictionary enumeration order, and OnGUI relies on that order.
		m_lstMonster.Clear();
		foreach( KeyValuePair< int, MonsterData > data in DataLoader.m_MonsterDataList._monsterDataMap )
		{
			m_lstMonster.Add( data.Value.name );
		}
		comboBoxListMonster = new GUIContent[m_lstMonster.Count];
		for( int i = 0; i < m_lstMonster.Count; i++ )
		{
			comboBoxListMonster[i] = new GUIContent( m_lstMonster[i] );
		}
	}	
}
