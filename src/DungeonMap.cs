/*
 * A singleton kept across scene loads. It loads a map-data asset bundle from persistent storage
 * and parses one binary map file from it into a list of ObjectData records. Load must finish
 * successfully before OpenMap is called. OpenMap reads a version header, then each object's
 * fields, reading the later fields only when the file version is high enough. The query methods
 * scan the parsed list for pet positions and the start point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DungeonMap : BiSingleton<DungeonMap>
{
	public List<ObjectData> m_cObjectList = new List<ObjectData>();

	int m_nVersion;
	
	AssetBundle m_Ab = null;

	public override void Init()
	{
		DontDestroyOnLoad ( gameObject );
		
		base.Init();
	}

	public void Clear()
	{
		m_cObjectList.Clear ();
	}
	
	public IEnumerator Load()
	{
		string abKey = "Table/MapData";	
		
		string path = string.Format("file://{0}/{1}.unity3d", Application.persistentDataPath , abKey); 
		WWW www = new WWW ( path ); 
		
		yield return www;
		
		// On a fetch error m_Ab is left unset, so OpenMap needs a successful Load first.
		if ( www.error != null )
		{
			yield break;
		}
		
		m_Ab = www.assetBundle;
		
		www.Dispose();
	}
	
	public void OpenMap(string filename)
	{
		m_cObjectList.Clear();

		byte[] _Data = null;
		
		// 이미 있는게 없으면 로드 한다.
		if(_Data == null)
		{			
			// Strips the "MapData/" prefix to get the bundle asset name; for example,
			// "MapData/Map01" loads "Map01".
			string tempName = filename.Replace("MapData/", string.Empty);

			TextAsset t = m_Ab.Load (tempName) as TextAsset;
			_Data = t.bytes;
		}
		
		MemoryStream memStream = new MemoryStream( _Data ); 
		BinaryReader binReader = new BinaryReader( memStream );
		
		// Layout, read with BinaryReader: int version, int object count, then each object's fields
		// in exactly the order below. Reading a field out of order shifts every later value.
		int version = binReader.ReadInt32();
		m_nVersion = version;

		int nCount = binReader.ReadInt32();
		
		for( int i = 0; i < nCount; i++ )
		{
			ObjectData tData = new ObjectData();
			
			tData.m_ObjectType = (eObjectType)binReader.ReadInt32();

			Vector3 position = new Vector3( binReader.ReadSingle(),
			                               binReader.ReadSingle(),
			                               binReader.ReadSingle() );
			tData.m_position = position;
			
			tData.m_RotY = binReader.ReadSingle();
			
			Vector3 range = new Vector3( binReader.ReadSingle(),				
			                            binReader.ReadSingle(),				
			                            binReader.ReadSingle() );			
			tData.m_Range = range;
			
			tData.m_nZoneID = binReader.ReadInt32();
			
			tData.m_ObjectID = binReader.ReadInt32();

            // Version gates: 103 adds DelayRegen, 104 the mob group fields, 105 a color, 107 an
            // event file, 108 a way index and 109 m_Temp. A version 104 file therefore stops
            // before the color.
            if (version >= 104)
            {
                tData.m_nMobGroupID = binReader.ReadInt32();

                tData.m_eMobCreateType = (eMonsterCreateType)binReader.ReadInt32();

                tData.m_nMobCreateValue = binReader.ReadInt32();
            }

            tData.m_eMonsterRespanType = (eMonsterRespanType)binReader.ReadInt32();

            tData.m_eTriggerType = (eTriggerType)binReader.ReadInt32();

            if (version >= 103)
            {
                tData.m_DelayRegen = binReader.ReadSingle();
            }

			// Each condition is a bool And flag, an int condition type and three length-prefixed
			// strings.
			int nConditionCount = binReader.ReadInt32();

			for ( int j = 0; j < nConditionCount; j++ )
			{
				ClearContionValue tCon = new ClearContionValue();

				tCon.m_bAnd = binReader.ReadBoolean();

				tCon.m_eZoneClearCondition = (EZoneClearCondition)binReader.ReadInt32();

				tCon.m_SubValue[0] = binReader.ReadString();
				
				tCon.m_SubValue[1] = binReader.ReadString();
				
				tCon.m_SubValue[2] = binReader.ReadString();

				tData.m_ClearConditionList.Add(tCon);
			}


            if (version >= 105)
            {
                tData.m_Color.r = binReader.ReadSingle();
                tData.m_Color.g = binReader.ReadSingle();
                tData.m_Color.b = binReader.ReadSingle();
                tData.m_Color.a = binReader.ReadSingle();
            }


            if (version >= 107)
            {
                tData.m_EventFile = binReader.ReadString();
            }

            if (version >= 108)
            {
                tData.m_nWayIndex = binReader.ReadInt32();
            }

			if (version >= 109)
			{
				tData.m_Temp = binReader.ReadInt32();
			}

            m_cObjectList.Add(tData);
		}

		memStream.Close();
		binReader.Close();
		
		memStream.Dispose();
	}
	
	public List<ObjectData> GetPetPositionList()
	{
		List<ObjectData> ret = new List<ObjectData>();

		for (int i = 0; i < m_cObjectList.Count; ++i)
		{
			if (m_cObjectList[i].m_ObjectType == eObjectType.Pet) 
			{
				ret.Add(m_cObjectList[i]);
			}

		}

		// Pet entries are sorted by m_Temp in ascending order. List.Sort is unstable, so entries
		// with equal m_Temp values may come out in any order.
		ret.Sort( (ObjectData lhs,ObjectData rhs)=>
			         {
						return lhs.m_Temp.CompareTo(rhs.m_Temp);
			         }
		        );
		
		return ret;
	}

	/// <summary>
	/// Copies the first StartPoint's position into vStartPoint and returns true. If there is no
	/// start point, it returns false and leaves vStartPoint unchanged.
	/// </summary>
	public bool GetStartPoint(ref Vector3 vStartPoint)
	{
		for (int i = 0; i < m_cObjectList.Count; ++i)
		{
			if (m_cObjectList[i].m_ObjectType == eObjectType.StartPoint) 
			{
				vStartPoint = m_cObjectList[i].m_position;
				return true;
			}
		}
		return false;
	}

	public Vector3 GetStartPointRotation()
	{
		for (int i = 0; i < m_cObjectList.Count; ++i)
		{
			if (m_cObjectList[i].m_ObjectType == eObjectType.StartPoint) 
			{
				// Uses the first StartPoint's Y rotation plus 0.5; returns zero when there is no
				// start point.
				return new Vector3(0.0f, m_cObjectList[i].m_RotY + 0.5f, 0.0f);
			}
		}

		return Vector3.zero;
	}
}
