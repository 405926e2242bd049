/*
 * Plays a cutscene script loaded from a text resource, one step per line, with each line split on
 * ';' into a command and its arguments. init runs the setup lines at once until one returns false
 * (normally endinit). After that, Update re-evaluates the current line every frame and advances
 * only when processline returns true. A line starting with a number is a timed event that fires
 * once the timer started by "starttimer" passes that number. "End" marks the script finished and
 * gives control back to the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class script : MonoBehaviour
{
    public TextAsset data;
    public string[] tokens;
    public UILabel dialog = null;

    private bool timerflag = false;
    private float timer = 0.0f;
    public int lineindex = 0;
    public bool isfinished = false;

    /// <summary>
    /// Requires a TextAsset at "Script/&lt;filename&gt;"; lines are split on '\n'.
    /// </summary>
    public void init(string filename)
    {
        isfinished = false;
        data = Resources.Load("Script/" + filename) as TextAsset;
        char[] token = new char[] { '\n' };
        tokens = data.text.Split(token);
        lineindex = 0;
        timer = 0.0f;
        timerflag = false;
        // In the setup loop, movetoposition and createobject return true and run immediately. The
        // loop stops at the first line returning false, and the extra increment then steps past
        // that line.
        while (processline(tokens[lineindex]) == true)
        {
            lineindex++;
        }
        lineindex++;
    }

    /// <summary>
    /// Spawns an enemy prefab from a cached asset bundle in persistentDataPath. Underscores are
    /// removed from the name, the version is read from DicAssetVer under "Enemy/&lt;name&gt;_"
    /// (default 1), and the prefab inside is "&lt;name&gt;_". For example, "orc_a" with no entry
    /// loads "Enemyorca_1.unity3d" and prefab "orca_".
    /// </summary>
    IEnumerator _CreateObject(string name, string objectname, Vector3 pos, Quaternion rot)
    {
        name = name.Replace("_", string.Empty);

		int ver = 1;

		if( gamemanager.Instance.DicAssetVer.ContainsKey("Enemy/" + name + "_") == true )
		{
			ver = gamemanager.Instance.DicAssetVer["Enemy/" + name + "_"];
		}

        string path = "file://" + Application.persistentDataPath + "/Enemy" + name + "_" + ver.ToString() + ".unity3d";
        WWW www = new WWW(path);
        // 웹 플레이어로 에셋 번들을 접근하려면 www.assetBundle 을 사용합니다.
        while (!www.isDone && www.error == null)
        {
            yield return null;
        }

        AssetBundle asset = www.assetBundle;

        if (asset != null)
        {
            GameObject obj = (GameObject)asset.Load(name + "_");
            GameObject enemy = Instantiate(obj, pos, rot) as GameObject;
            enemy.name = objectname;
  
            // The spawned object carries the scripted name, which later SetAction lines look up
            // through GameObject.Find.
            BiSingleton<ZoneMng>.Instance.AddPlayer(enemy);
        }
    }

    /// <summary>
    /// Returns true when the line is done and the cursor may advance. Returns false to retry the
    /// line next frame, or, for endinit, to end setup.
    /// </summary>
    bool processline(string currentline)
    {
        char[] colon = new char[] { ';' };
        char[] token = new char[] { ',', '(', ')' };
        string[] words;
        string[] word;
        string parsing;
        Vector3 vec;
        Vector3 rot;
        float fresult = 0.0f;

        if (currentline == null)
        {
            return false;
        }

        words = currentline.Split(colon);

        switch (words[0])
        {
            case "movetoposition":
                gamemanager.Instance.localplayer.GetComponent<Player>().m_enablecontrol = false;
                // The argument has the form "Position(x,y,z)". Stripping "Position" and splitting
                // on ',', '(' and ')' leaves an empty first entry, so the coordinates are
                // word[1..3]. For example, "movetoposition;Position(1,0,2)" disables control and
                // moves the player to (1,0,2).
                parsing = words[1].Replace("Position", string.Empty);
                word = parsing.Split(token);
                gamemanager.Instance.localplayer.GetComponent<Player>().setmoveto(new Vector3(float.Parse(word[1]), float.Parse(word[2]), float.Parse(word[3])));
                break;

            case "createobject":
                // Format: createobject;<enemy>;<object name>;Position(x,y,z);Rotate(x,y,z), with
                // rotation in Euler degrees. The spawn runs as a coroutine, so the script moves on
                // before the enemy exists.
                parsing = words[3].Replace("Position", string.Empty);
                word = parsing.Split(token);
                string parsing2 = words[4].Replace("Rotate", string.Empty);
                string[] word2 = parsing2.Split(token);
                vec = new Vector3(float.Parse(word[1]), float.Parse(word[2]), float.Parse(word[3]));
                rot = new Vector3(float.Parse(word2[1]), float.Parse(word2[2]), float.Parse(word2[3]));
                StartCoroutine(_CreateObject(words[1], words[2], vec, Quaternion.Euler(rot)));
                break;

            case "endinit":
                return false;

            // Holds the script on this line until the player's movetoflag turns false.
            case "waitmoveto":
                if (gamemanager.Instance.localplayer.GetComponent<Player>().movetoflag == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // From here on Update adds frame time to the timer, which timed lines compare against.
            case "starttimer":
                timerflag = true;
                return true;
            default:
                // A timed line has the form "<seconds>;<command>;...": it fires on the first frame
                // where the timer strictly exceeds the value. Until then, and for any unrecognised
                // text in the first field, the line is retried every frame.
                if ( float.TryParse(words[0], out fresult ) == true && fresult < timer)
                {
                    switch (words[1])
                    {
                        case "SetAction":
                            // SetAction;<object>;<clip>: "come01" is sent as the COME event to a
                            // child PlayMakerFSM; any other clip is played on the object's
                            // Animation.
                            if (words[3] == "come01")
                            {
                                GameObject.Find(words[2]).GetComponentInChildren<PlayMakerFSM>().SendEvent("COME");
                            }
                            else
                            {
                                 GameObject.Find(words[2]).animation.Play(words[3]);
                            }
                            break;
                        case "End":
                            gamemanager.Instance.localplayer.GetComponent<Player>().m_enablecontrol = true;
                            isfinished = true;
                            break;
                        default:
                            // Any other command text is shown as dialogue in the label.
                            dialog.text = words[1];
                            break;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
        }
        return true;
    }

    void Start()
    {
    }

    void Update()
    {
        // Past the last line Update returns early, so the timer stops as well.
        if (lineindex >= tokens.Length)
        {
            return;
        }
        if (timerflag== true)
        {
            timer += Time.deltaTime;
        }
        if (processline(tokens[lineindex]) == true)
        {
            lineindex++;
        }
    }

}
