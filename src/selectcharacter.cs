/*
 * Spawns hidden dummy models for four classes at the "Guardian" marker, and resets gamemanager's
 * selection to 1 with no previous choice. Every frame it also destroys any ScenePlane found under
 * the main camera. hidendefaultobject hides all four dummies again, and removeallobject destroys
 * m_playerobject if one was assigned.
 */
using UnityEngine;

public class selectcharacter : MonoBehaviour {

    /// <summary>
    /// Four dummies, indexed 0–3 in the order Guardian, Mage, Berserker, Hunter.
    /// </summary>
    GameObject[] m_players;
    public GameObject m_playerobject = null;

	// Use this for initialization
	void Start () {
        m_players = new GameObject[4];

        GameObject go1 = Resources.Load("GuardianDummy") as GameObject;
        // All four dummies are placed at the same "Guardian" object's position with no rotation.
        m_players[0] = Instantiate(go1, GameObject.Find("Guardian").transform.position, Quaternion.identity) as GameObject;
        int i = 0;

        GameObject go2 = Resources.Load("MageDummy") as GameObject;
        m_players[1] = Instantiate(go2, GameObject.Find("Guardian").transform.position, Quaternion.identity) as GameObject;

        GameObject go3 = Resources.Load("BerserkerDummy") as GameObject;
        m_players[2] = Instantiate(go3, GameObject.Find("Guardian").transform.position, Quaternion.identity) as GameObject;

        GameObject go4 = Resources.Load("HunterDummy") as GameObject;
        m_players[3] = Instantiate(go4, GameObject.Find("Guardian").transform.position, Quaternion.identity) as GameObject;

        gamemanager.Instance.m_selectedcharacter = 1;
        gamemanager.Instance.m_PrevSelectedcharacter = -1;

        // Only SkinnedMeshRenderers are disabled; the dummies stay active, so their scripts and
        // any other renderers keep running.
        for(i = 0; i < 4; ++i)
        {
            SkinnedMeshRenderer[] renderers = m_players[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                renderer.enabled = false;
            }
      
        }
	}

    public void hidendefaultobject()
    {
        for (int i = 0; i < 4; ++i)
        {
            SkinnedMeshRenderer[] renderers = m_players[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                renderer.enabled = false;
            }          
        }
    }

    public void removeallobject()
    {
        if (m_playerobject != null)
        {
            Destroy(m_playerobject);
            m_playerobject = null;
        }
    }

    public void createplayerobject(int index)
    {
    }

	// Update is called once per frame
	void Update () {

        // Looked up by name every frame; an object named "Main Camera" must exist, because
        // GameObject.Find returns null otherwise.
        ScenePlane splane = GameObject.Find("Main Camera").GetComponentInChildren<ScenePlane>();
        if (splane != null)
        {
            Destroy(splane.gameObject);
        }
	}
}
