/*
 * Records part ids for a player model and rebinds shaders on a part's materials from its job's
 * asset bundle. Awake forces constant animation, switches culling after one second, and fills both
 * eight-slot arrays with -1. changeparts is a coroutine that substitutes a per-job default for id
 * 0 and applies shaders named in text assets.
 */
using UnityEngine;
using System.Collections;

public class NetPlayer : MonoBehaviour
{
    public int[] parts;
    public int[] changepartsarray;
    public gamemanager.Job_Type player;

    IEnumerator animationset()
    {
        // 처음 카메라 각도에 올바로 애니메이션하기 위해서 1초 동안은 컬링을 하지 않는다.
        yield return new WaitForSeconds(1);

        animation.cullingType = (AnimationCullingType.BasedOnClipBounds);

        yield return null;
    }
    void Awake()
    {
        // AlwaysAnimate holds only until animationset switches culling one second later.
        animation.cullingType = (AnimationCullingType.AlwaysAnimate);

        StartCoroutine(animationset());

        changepartsarray = new int[]
        {
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
        };

        parts = new int[]
        {
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
            -1,
        };
    }

    public IEnumerator changeparts(Item.Parts type, int customid)
    {
        AssetBundle assetbundle = null;
        Item curparts = null;


        // The raw id, including 0, is stored before the default substitution below.
        parts[(int)type] = customid;

        if (customid == 0)
        {
            // Defaults hold eight slots per job, starting at job 1: slot 2 for job 3 reads index 2
            // + 2*8 = 18.
            customid = gamemanager.Instance.m_defaultcustomlists[(int)type + ((int)player - 1) * 8];
        }

        if (gamemanager.Instance.itemlist.ContainsKey(customid))
        {
            curparts = gamemanager.Instance.itemlist[customid];
        }
        else
        {
            yield break;
        }

        GameObject partsprefab = null;

        assetbundle = AssetBundleManager.getAssetBundle("model/" + gamemanager.Instance.jobname[(int)player], 1);
        if (assetbundle == null)
        {
            yield break;
        }

        partsprefab = assetbundle.Load(curparts.meshfilename) as GameObject;

        SkinnedMeshRenderer[] skinmeshs = partsprefab.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer skin in skinmeshs)
        {
            for (int j = 0; j < skin.materials.Length; ++j)
            {
                // Unity appends " (Instance)" to material names read through materials, so it is
                // stripped to match the asset name.
                string matname = skin.materials[j].name.Replace(" (Instance)", string.Empty);

                TextAsset shaderinfo = assetbundle.Load(matname, typeof(TextAsset)) as TextAsset;
                if (shaderinfo != null)
                {
                    System.IO.StringReader reader = new System.IO.StringReader(shaderinfo.text);

                    // Only the first line of the text asset is used, as the shader name.
                    string shadername = reader.ReadLine();
                    skin.materials[j].shader = Shader.Find(shadername);

                    reader.Close();
                }
            }
        }

        yield return null;
    }
}
