using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

public static class AssetBundleManager
{
    // 실제. 로딩된 AssetBundle들을 관리.
    private static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

    // 실제. 비동기식 로드에 사용하는 변수들.
    static List<string> m_LoadingList = new List<string>();

    ////////////////////////////////////////////////////////////////////////// 
    // AssetBundleRef 
    private class AssetBundleRef
    {
        /// <summary>
        /// A failed creation is still cached with a null bundle, so later lookups for that key
        /// return null without retrying.
        /// </summary>
        public AssetBundle assetBundle = null;
        /// <summary>
        /// Compared by Unload(url, version, ...); the synchronous and encrypted loaders store
        /// 10000, while the coroutine stores the caller's value.
        /// </summary>
        public int version;
        public string url;
        public bool isLock;

        public AssetBundleRef(string strUrlIn, int intVersionIn)
        {
            url = strUrlIn;
            version = intVersionIn;
            isLock = false;
        }
    };

    // 초기화
    static AssetBundleManager()
    {
        dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
    }

    // 지정한 에셋번들을 로드한다.
    // www.dispose X, Immediate
    public static AssetBundle loadassetbundle(string url)
    {
        string keyName = url;
        AssetBundle result = null;
        if (dictAssetBundleRefs.ContainsKey(keyName) == true)
        {
            result = dictAssetBundleRefs[keyName].assetBundle;
            return result;
        }

        // Example: url "Pc/Hero" reads persistentDataPath/Pc/Hero.unity3d; a missing file returns
        // null and leaves the cache untouched.
        StringBuilder path = new StringBuilder().AppendFormat("{0}/{1}.unity3d", Application.persistentDataPath, url);
        if (File.Exists(path.ToString()) == false)
            return null;
        FileStream fs = File.Open(path.ToString(), FileMode.Open);
        if (fs.CanRead == true)
        {
            // Seeking to the end puts the file length in Position, which sizes the buffer before
            // rewinding to read the whole file.
            fs.Seek(0, SeekOrigin.End);
            Byte[] byData = new Byte[fs.Position];
            fs.Seek(0, SeekOrigin.Begin);
            fs.Read(byData, 0, byData.Length);
            fs.Close();
            fs.Dispose();
            result = AssetBundle.CreateFromMemoryImmediate(byData);
            if (result == null)
            {
                // 메모리에서 못로딩했을 때.
            }

            // The constructor's version 1 is overwritten with 10000 just below.
            AssetBundleRef abRef = new AssetBundleRef(url, 1);
            abRef.assetBundle = result;
            abRef.version = 10000;
            if (dictAssetBundleRefs.ContainsKey(keyName) == false)
            {
                dictAssetBundleRefs.Add(keyName, abRef);
            }
            byData = null;
            return result;
        }
        else
            return null;
    }

    ////////////////////////////////////////////////////////////////////////// 
    // ENCRYPT
    // Web이나 다른 경로에서 파일을 읽지 않기때문에 여기서 바로 사용.
    public static AssetBundle loadassetbundleEncrypt(string url)
    {
        string keyName = url;
        if (dictAssetBundleRefs.ContainsKey(keyName) == true)
        {
            return dictAssetBundleRefs[keyName].assetBundle;
        }

        // Null bytes mean nothing is created or cached, and null is returned.
        byte[] bytes = BiUtil.LoadEncryptFile(url);
        if (bytes != null)
        {
            AssetBundle ab = AssetBundle.CreateFromMemoryImmediate(bytes);

            AssetBundleRef abRef = new AssetBundleRef(url, 1);
            abRef.assetBundle = ab;
            abRef.version = 10000;
            if (dictAssetBundleRefs.ContainsKey(keyName) == false)
            {
                dictAssetBundleRefs.Add(keyName, abRef);
            }
            bytes = null;
            return ab;
        }

        return null;
    }

    // 지정한 에셋번들을 로드한다.
    // www.dispose()
    public static IEnumerator loadassetbundle(string url, int version)
    {
        string keyName = url;
        if (dictAssetBundleRefs.ContainsKey(keyName) == true)
        {
            // A cached key ends the coroutine at once; callers read the bundle through
            // getAssetBundle.
            yield break;
        }

        // 이미 다른데서 로딩중이면 대기
        bool isPrevLoading = false;
        // A second caller for the same key polls once per frame until the first one finishes, then
        // stops without loading and without checking whether that load succeeded.
        while (m_LoadingList.Contains(keyName) == true)
        {
            isPrevLoading = true;
            yield return null;
        }
        // 이전부터 로딩중이었다면 이미 로딩되었는지 확인 후 종료
        if (isPrevLoading == true)
        {
            yield break;
        }
        m_LoadingList.Add(keyName);

        string path = new StringBuilder().AppendFormat("file://{0}/{1}.unity3d", Application.persistentDataPath, url).ToString();
        WWW www = new WWW(path);

        while (www.isDone == false && www.error == null)
        {
            yield return null;
        }
        // Removed before the error check so that waiting callers are released even when the
        // request fails; a failed load leaves nothing cached.
        m_LoadingList.Remove(keyName);
        if (www.error != null)
        {
            yield break;
        }

        AssetBundleRef abRef = new AssetBundleRef(keyName, version);
        abRef.assetBundle = www.assetBundle;
        // The synchronous loader may have cached this key while the request ran, so Add is guarded
        // against a duplicate key.
        if (dictAssetBundleRefs.ContainsKey(keyName) == false)
        {
            dictAssetBundleRefs.Add(keyName, abRef);
        }

        www.Dispose();
        yield return null;
    }


    // Loading이 완료된 에셋번들을 반납한다. 
    public static AssetBundle getAssetBundle(string url, int version)
    {
        AssetBundleRef abRef;
        // The lookup is by url alone; the version argument is not compared.
        if (dictAssetBundleRefs.TryGetValue(url, out abRef) == true)
        {
            return abRef.assetBundle;
        }
        return null;
    }

    //////////////////////////////////////////////////////////////////////////
    // 실제. 에셋번들을 제거. 
    public static void Unload(bool allObjects)
    {
        // 쌓아두었던 참조전부 언로드
        foreach (var iter in dictAssetBundleRefs)
        {
            // Each bundle is unloaded with the caller's flag before the cache is cleared; with
            // false, objects already loaded from it stay alive, and with true they are destroyed
            // as well.
            if (iter.Value.assetBundle != null)
            {
                iter.Value.assetBundle.Unload(allObjects);
            }
        }
        dictAssetBundleRefs.Clear();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    // 실제. 에셋번들을 제거.
    public static void Unload(string url, int version, bool allObjects)
    {
        string keyName = url;

        AssetBundleRef refData;
        if (dictAssetBundleRefs.TryGetValue(keyName, out refData) == true)
        {
            // An entry stored with a different version stays cached, and nothing is unloaded.
            if (refData.version == version)
            {
                if (refData.assetBundle != null)
                {
                    refData.assetBundle.Unload(allObjects);
                }
                refData.assetBundle = null;
                dictAssetBundleRefs.Remove(keyName);
            }
        }
    }
}
