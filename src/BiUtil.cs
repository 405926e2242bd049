/*
 * Static helpers for a Unity game client, grouped in regions. The largest group keeps player
 * settings in PlayerPrefs under keys that GetPrefabsKey scopes by publish type, store type and
 * either the current season or the static serverIdx; the typed getters and setters, DeleteKey,
 * ConvertPrefabs and both clear methods all route keys through it, so that scope must be settled
 * before they run. Other helpers walk a Transform hierarchy depth-first, move a character with
 * NavMesh and raycast checks, unpack zip data as a coroutine, rewrite web URLs, and format timers
 * and screen rectangles.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Stateless apart from serverIdx and MarketURL; every member is static, so callers use the class
/// name and never need an instance.
/// </summary>
public class BiUtil
{
    #region 키체인
    /// <summary>
    /// Tests the scoped key from GetPrefabsKey, not the raw key, so values written directly with
    /// PlayerPrefs under the bare name are not seen here.
    /// </summary>
    public static bool HasKey(string key)
    {
        // The same key string must be produced at write and read time, so a change of season or
        // serverIdx between a Set and a Get makes the earlier value invisible.
        return PlayerPrefs.HasKey(GetPrefabsKey(key));
    }
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(GetPrefabsKey(key), value);
    }
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(GetPrefabsKey(key), value);
    }
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(GetPrefabsKey(key), value);
    }
    /// <summary>
    /// Returns 0 when the scoped key is missing, so a stored 0 and an absent key look the same; use
    /// the overload with a default to tell them apart.
    /// </summary>
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(GetPrefabsKey(key), 0);
    }
    public static float GetFloat(string key)
    {
        // Missing keys read as 0.0f, with the same ambiguity as GetInt.
        return PlayerPrefs.GetFloat(GetPrefabsKey(key), 0);
    }
    public static string GetString(string key)
    {
        // Missing keys read as string.Empty.
        return PlayerPrefs.GetString(GetPrefabsKey(key), string.Empty);
    }

    /// <summary>
    /// Checks presence first, so the caller's default is returned only for a missing key; a stored
    /// 0 is returned as 0.
    /// </summary>
    public static int GetInt(string key, int defaultValue)
    {
        if (HasKey(key) == false)
        {
            return defaultValue;
        }

        // Reached only when the scoped key exists, so the PlayerPrefs built-in default is never
        // used here.
        int nReturn = PlayerPrefs.GetInt(GetPrefabsKey(key));
        return nReturn;
    }

    /// <summary>
    /// Same presence-then-read pattern as GetInt(string, int), for floats.
    /// </summary>
    public static float GetFloat(string key, float defaultValue)
    {
        if (HasKey(key) == false)
        {
            return defaultValue;
        }

        float nReturn = PlayerPrefs.GetFloat(GetPrefabsKey(key));
        return nReturn;
    }

    /// <summary>
    /// Same presence-then-read pattern, for strings; a stored empty string is returned as empty,
    /// not as the default.
    /// </summary>
    public static string GetString(string key, string defaultValue)
    {
        if (HasKey(key) == false)
        {
            return defaultValue;
        }

        string nReturn = PlayerPrefs.GetString(GetPrefabsKey(key));
        return nReturn;
    }

    /// <summary>
    /// Removes both the raw key and its scoped form, so it also clears values written before keys
    /// were scoped.
    /// </summary>
    public static void DeleteKey(string key)
    {
        // The raw name is passed straight to PlayerPrefs here, without GetPrefabsKey.
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }

        // 서버 키값이 다를 수 있으니 정확한 PlayerPrefs 키값은 삭제
        if (PlayerPrefs.HasKey(GetPrefabsKey(key)))
        {
            PlayerPrefs.DeleteKey(GetPrefabsKey(key));
        }
    }
    #endregion

    #region 레이어 구하기
    /// <summary>
    /// Builds a bit mask with one bit set per layer index that has a name and is not listed in
    /// ignoreLayer. Example: if only layers 0 and 8 are named and ignoreLayer is null, the result
    /// is 1 | 256 = 257.
    /// </summary>
    public static int GetAllLayer(string[] ignoreLayer = null)
    {
        int nReturn = 0;
        // Unity has 32 layers, indexed 0 to 31, so this covers every one.
        for (int i = 0; i < 32; i++)
        {
            string str = LayerMask.LayerToName(i);
            // Unnamed layers return an empty string from LayerToName and are skipped; the ignore
            // test uses exact, case-sensitive string matches through Linq Contains.
            if(string.IsNullOrEmpty( str ) == false && (ignoreLayer == null || ignoreLayer.Contains( str ) == false))
            {
                // i & 31 keeps the shift count in 0..31; layer 31 sets the sign bit, making the
                // int negative.
                nReturn = nReturn | (1 << (i & 31));
            }
        }
        return nReturn;
    }
    #endregion

    #region 폴더생성
    /// <summary>
    /// Creates the directory, including any missing parents, only when it does not already exist.
    /// </summary>
    public static void CreateFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
    #endregion

    #region 경로, 파일파싱
    /// <summary>
    /// Returns everything up to and including the last '/', using only forward slashes. Example:
    /// "a/b/c.png" gives "a/b/"; a name with no '/' gives an empty string.
    /// </summary>
    public static string ParsingPath(string fullname)
    {
        string[] tempName = fullname.Split('/');

        string path = string.Empty;

        // Stops one short of the last segment, which is the file name.
        for (int i = 0; i < tempName.Length - 1; ++i)
        {
            path += tempName[i] + "/";
        }

        return path;
    }
    /// <summary>
    /// Returns the last '/' segment, with or without its extension. Example: "a/b/c.tar.gz" gives
    /// "c.tar.gz" when isExtension is true and "c" when false, because the split keeps only the
    /// part before the first dot.
    /// </summary>
    public static string ParsingFileName(string fullname, bool isExtension)
    {
        string[] tempName = fullname.Split('/');

        if (isExtension == true)
        {
            return tempName[(tempName.Length) - 1];
        }
        else
        {
            // A name starting with a dot, such as ".hidden", yields an empty string here.
            return tempName[(tempName.Length) - 1].Split('.')[0];
        }
    }
    #endregion

    #region 자식 오브젝트 찾기
    /// <summary>
    /// Depth-first, pre-order search: the node itself is tested before its children, and children
    /// are searched in index order, so the first match found in that order is returned. Returns
    /// null when nothing in the subtree has that exact name.
    /// </summary>
    public static Transform FindChild(Transform trans, string name)
    {
        if (trans.name == name)
        {
            return trans;
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform _child = trans.GetChild(i);

            if (_child == null)
            {
                continue;
            }

            // Recursion depth equals hierarchy depth; each child's whole subtree is searched
            // before the next sibling.
            Transform _finding = FindChild(_child, name);
            if (_finding != null)
            {
                return _finding;
            }
        }

        return null;
    }
    #endregion

    #region Zip 압축 해제
    /// <summary>
    /// Coroutine that writes each file in a zip byte array into localPath, yielding one frame per
    /// entry so large archives do not stall a single frame; it must be run with StartCoroutine to
    /// do any work.
    /// </summary>
    public static IEnumerator UnZipToFile(string localPath, byte[] data)
    {
        using (ZipInputStream s = new ZipInputStream(new MemoryStream(data)))
        {
            ZipEntry theEntry;
            // GetNextEntry advances the stream to the next entry's data, and Read below then
            // returns only that entry's bytes until it returns 0.
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string directoryName = Path.GetDirectoryName(theEntry.Name);
                // Only the file name is kept, so folder structure in the archive is flattened into
                // localPath; two entries with the same file name in different folders end up in
                // one file, the later one overwriting the earlier.
                string filesName = Path.GetFileName(theEntry.Name);

                // Directory entries have no file name and are skipped, though the frame yield
                // below still happens for them.
                if (filesName != String.Empty)
                {
                    // localPath must already exist; File.Create replaces any existing file of that
                    // name.
                    using (FileStream streamWriter = File.Create(localPath + "/" + filesName))
                    {
                        int size = 4096;
                        byte[] fileData = new byte[4096];

                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends the copy
                            // loop; smaller positive counts are written exactly as returned.
                            size = s.Read(fileData, 0, fileData.Length);

                            if (size > 0)
                            {
                                streamWriter.Write(fileData, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }

                yield return null;
            }
        }
    }
    #endregion

    #region 컴포넌트 찾기
    /// <summary>
    /// 특정 컴포넌트를 구합니다.
    /// </summary>
    /// <typeparam name="T">찾을 컴포넌트</typeparam>
    /// <param name="trans">자식이 있는 트랜스폼</param>
    /// <returns>찾은 컴포넌트들</returns>
    public static T FindComponent<T>(Transform trans) where T : Component
    {
        // Returns the first T found in pre-order: the node itself, then each child subtree in
        // index order; null when no node in the subtree has a T.
        T _component = trans.GetComponent<T>();
        if (_component != null)
        {
            return _component;
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform _child = trans.GetChild(i);

            if (_child == null)
            {
                continue;
            }

            T _finding = FindComponent<T>(_child);
            if (_finding != null)
            {
                return _finding;
            }
        }

        return null;
    }
    /// <summary>
    /// 특정 컴포넌트를 리스트 형태로 구합니다.
    /// </summary>
    /// <typeparam name="T">찾을 컴포넌트</typeparam>
    /// <param name="trans">자식이 있는 트랜스폼</param>
    /// <param name="list">찾은 컴포넌트 리스트</param>
    public static void FindComponents<T>(Transform trans, List<T> list) where T : Component
    {
        // Appends every T in the subtree in pre-order; the list is not cleared first, so results
        // accumulate across calls on the same list.
        T _component = trans.GetComponent<T>();
        if (_component != null)
        {
            // At most one component per node is added, since GetComponent returns only the first T
            // on that GameObject.
            list.Add(_component);
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform _child = trans.GetChild(i);

            if (_child == null)
            {
                continue;
            }

            FindComponents(_child, list);
        }
    }
    #endregion

    #region 레이어 및 태그 변경
    /// <summary>
    /// Sets the named layer on the node and, recursively, every descendant. NameToLayer returns -1
    /// for a name that is not defined.
    /// </summary>
    public static void LayerChange(Transform trans, string name)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(name);

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            LayerChange(child, name);
        }
    }
    /// <summary>
    /// Sets the same tag on the node and every descendant; Unity throws if the tag is not defined
    /// in the project.
    /// </summary>
    public static void TagChange(Transform trans, string name)
    {
        trans.gameObject.tag = name;

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            TagChange(child, name);
        }
    }
    #endregion

    #region 쉐이더 바꿔치기
    /// <summary>
    /// Walks the subtree and, for each particle system, mesh renderer and skinned mesh renderer,
    /// re-resolves every material's shader by name through Shader.Find, so the material uses the
    /// shader of that name that the running player has.
    /// </summary>
    public static void ChangeShader(Transform trans)
    {
        ParticleSystem particleSystem = trans.GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            // Only the renderer's single material is handled for particle systems, not its full
            // materials array.
            particleSystem.renderer.material.shader = Shader.Find(particleSystem.renderer.material.shader.name);
        }

        MeshRenderer renderer = trans.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // Reading renderer.materials gives per-renderer material instances, so this changes
            // only this renderer and not a shared material asset.
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                renderer.materials[i].shader = Shader.Find(renderer.materials[i].shader.name);
            }
        }

        SkinnedMeshRenderer skinnedRenderer = trans.GetComponent<SkinnedMeshRenderer>();
        if (skinnedRenderer != null)
        {
            for (int i = 0; i < skinnedRenderer.materials.Length; i++)
            {
                skinnedRenderer.materials[i].shader = Shader.Find(skinnedRenderer.materials[i].shader.name);
            }
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            ChangeShader(child);
        }
    }
    /// <summary>
    /// Scene-wide version of the overload above: it processes every active MeshRenderer,
    /// SkinnedMeshRenderer and ParticleSystem found by FindObjectsOfType instead of one hierarchy.
    /// </summary>
    public static void ChangeShader()
    {
        // FindObjectsOfType skips inactive objects, so renderers enabled later keep their old
        // shader reference.
        MeshRenderer[] meshRenderes = GameObject.FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < meshRenderes.Length; i++)
        {
            for (int j = 0; j < meshRenderes[i].materials.Length; j++)
            {
                meshRenderes[i].materials[j].shader = Shader.Find(meshRenderes[i].materials[j].shader.name);
            }
        }

        SkinnedMeshRenderer[] skinnedMeshRenderes = GameObject.FindObjectsOfType<SkinnedMeshRenderer>();
        for (int i = 0; i < skinnedMeshRenderes.Length; i++)
        {
            for (int j = 0; j < skinnedMeshRenderes[i].materials.Length; j++)
            {
                skinnedMeshRenderes[i].materials[j].shader = Shader.Find(skinnedMeshRenderes[i].materials[j].shader.name);
            }
        }

        ParticleSystem[] particleSystems = GameObject.FindObjectsOfType<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].gameObject.renderer.material.shader = Shader.Find(particleSystems[i].gameObject.renderer.material.shader.name);
        }
    }
    #endregion

    #region 앞으로 이동시 벽충돌있는지 확인해주는 거
    /// <summary>
    /// Moves a character by an offset while keeping its height. It shrinks the offset until a
    /// NavMesh path exists, then raycasts for walls; returns true when a wall was hit or the offset
    /// shrank to zero, false when the move went ahead unblocked.
    /// </summary>
    public static bool MoveTo(GameObject character, Vector3 magnitudeDirection)
    {
        bool bMove = false;
        Vector3 pos = character.transform.position;
        Vector3 targetPos = pos + magnitudeDirection;

        float magnitude = magnitudeDirection.magnitude;
        // Each retry cuts one tenth of the original length. Example: an offset of length 5 is
        // tried at 5, 4.5, 4, ... until a path is found or it reaches 0.
        float retryValue = magnitude / 10.0f;

        NavMeshPath _path = new NavMeshPath();
        // The area mask 255 lets the path use NavMesh areas 0 to 7. The magnitude check ends the
        // loop once the offset is zero.
        while (NavMesh.CalculatePath(pos, targetPos, 255, _path) == false && magnitude != 0)
        {
            magnitude -= retryValue;
            if (magnitude <= 0)
            {
                magnitude = 0;
            }
            // Keeps the original direction and only shortens the length.
            targetPos = pos + magnitudeDirection.normalized * magnitude;
        }

        CharacterController cc = character.GetComponent<CharacterController>();
        CapsuleCollider _collider = character.GetComponent<CapsuleCollider>();
        // Uses the CharacterController radius when there is one, otherwise the CapsuleCollider
        // radius.
        float radius = cc == null ? _collider.radius : cc.radius;

        RaycastHit hit;

        // A name missing from the layer list gives -1, and 1 << -1 sets bit 31 because C# masks
        // the shift count.
        int layerMask = (1 << LayerMask.NameToLayer("GROUND")) | (1 << LayerMask.NameToLayer("ZoneBlock")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));

        // The ray starts one unit above the character and spans the full original offset plus the
        // radius, whatever the NavMesh loop shortened it to; trigger colliders do not count as
        // walls.
        if (Physics.Raycast(pos + new Vector3(0, 1, 0), magnitudeDirection.normalized, out hit, magnitudeDirection.magnitude + radius, layerMask) && hit.collider.isTrigger == false)
        {
            if (cc != null || _collider != null)
            {
                // Stops the character one radius short of the hit point so its body does not sink
                // into the wall; this replaces the NavMesh-shortened target.
                targetPos = hit.point - magnitudeDirection.normalized * radius;
            }
            else
            {
                targetPos = hit.point;
            }
            cc = null;
            bMove = true;
        }

        if (magnitude == 0)
        {
            bMove = true;
        }

        // Only x and z move; y stays at the starting height, so the character is not lifted onto
        // or dropped to the NavMesh or hit point.
        character.transform.position = new Vector3(targetPos.x, pos.y, targetPos.z);

        return bMove;
    }
    #endregion

    #region 특정 방향으로 부드럽게 튕겨서 이동
    /// <summary>
    /// Same algorithm as MoveTo(GameObject, Vector3), but takes a world target point instead of an
    /// offset; the target is first flattened to the character's height, so only horizontal distance
    /// counts.
    /// </summary>
    public static bool MoveToDirect(GameObject character, Vector3 moveTarget)
    {
        bool bMove = false;
        Vector3 pos = character.transform.position;
        // moveTarget is a copy of the caller's value, so changing y here does not affect the
        // caller.
        moveTarget.y = pos.y;
        Vector3 vDirection = moveTarget - pos;

        float magnitude = vDirection.magnitude;
        // Example: a target 8 units away gives retry steps of 0.8, tried at 8, 7.2, 6.4, ...
        // toward 0.
        float retryValue = magnitude / 10.0f;

        NavMeshPath _path = new NavMeshPath();
        while (NavMesh.CalculatePath(pos, moveTarget, 255, _path) == false && magnitude != 0)
        {
            magnitude -= retryValue;
            if (magnitude <= 0)
            {
                magnitude = 0;
            }
            moveTarget = pos + vDirection.normalized * magnitude;
        }

        CharacterController cc = character.GetComponent<CharacterController>();
        CapsuleCollider _collider = character.GetComponent<CapsuleCollider>();
        float radius = cc == null ? _collider.radius : cc.radius;

        RaycastHit hit;

        int layerMask = (1 << LayerMask.NameToLayer("GROUND")) | (1 << LayerMask.NameToLayer("ZoneBlock")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));

        // As in MoveTo, the wall ray covers the original distance plus radius, starting one unit
        // above the character.
        if (Physics.Raycast(pos + new Vector3(0, 1, 0), vDirection.normalized, out hit, vDirection.magnitude + radius, layerMask) && hit.collider.isTrigger == false)
        {
            if (cc != null || _collider != null)
            {
                moveTarget = hit.point - vDirection.normalized * radius;
            }
            else
            {
                moveTarget = hit.point;
            }
            cc = null;
            bMove = true;
        }

        if (magnitude == 0)
        {
            bMove = true;
        }

        // Height is again kept from the starting position.
        character.transform.position = new Vector3(moveTarget.x, pos.y, moveTarget.z);

        return bMove;
    }
    #endregion

    #region 암호화된 파일 로드

    /// <summary>
    /// Reads "&lt;persistentDataPath&gt;/&lt;fileName&gt;.weldato" into memory and returns
    /// Rijndael.Decrypt of its bytes; returns null when the file does not exist or the stream
    /// cannot be read.
    /// </summary>
    public static byte[] LoadEncryptFile(string fileName)
    {
        StringBuilder fullName = new StringBuilder().AppendFormat("{0}/{1}.weldato", Application.persistentDataPath, fileName);

        if (!File.Exists(fullName.ToString()))
            return null;

        // Opens with default sharing, so the call throws if another handle has the file locked for
        // writing.
        FileStream fs = File.Open(fullName.ToString(), FileMode.Open);

        if (fs.CanRead == true)
        {
            // Seeking to the end makes Position equal the file length, which sizes the buffer; the
            // second seek rewinds before reading.
            fs.Seek(0, SeekOrigin.End);
            byte[] data = new byte[fs.Position];

            fs.Seek(0, SeekOrigin.Begin);
            // A single Read call fills the buffer; its return count is not checked.
            fs.Read(data, 0, data.Length);

            // The stream is closed before decrypting on the readable path; the null return below
            // leaves it open.
            fs.Close();

            return Rijndael.Decrypt(data, "");
        }

        return null;
    }

    #endregion

    #region 연속적으로 이동시 벽충돌있는지 확인해주는 거
    /// <summary>
    /// Per-frame movement variant: the step is speed * Time.deltaTime along direction, so it is
    /// meant to be called each frame. Speed shrinks by tenths until a NavMesh path exists; returns
    /// true when a wall was hit or the final step is zero.
    /// </summary>
    public static bool MoveTo(GameObject character, Vector3 direction, float speed)
    {
        bool bMove = false;
        Vector3 pos = character.transform.position;
        // Example: speed 6 at deltaTime 0.02 gives a 0.12-unit step; if no path exists, speed
        // drops by 0.6 per retry, to 5.4, 4.8, and so on.
        Vector3 targetPos = pos + direction.normalized * speed * Time.deltaTime;

        float retryValue = speed / 10.0f;

        NavMeshPath _path = new NavMeshPath();
        while (NavMesh.CalculatePath(pos, targetPos, 255, _path) == false && speed != 0)
        {
            speed -= retryValue;
            if (speed <= 0)
            {
                speed = 0;
            }
            targetPos = pos + direction.normalized * speed * Time.deltaTime;
        }

        CharacterController cc = character.GetComponent<CharacterController>();
        CapsuleCollider _collider = character.GetComponent<CapsuleCollider>();
        float radius = cc == null ? _collider.radius : cc.radius;

        // The step is recomputed from the final speed, so the wall ray below uses the shortened
        // length, unlike the two offset-based overloads.
        float moveValue = speed * Time.deltaTime;

        targetPos = pos + direction.normalized * moveValue;

        RaycastHit hit;

        int layerMask = (1 << LayerMask.NameToLayer("GROUND")) | (1 << LayerMask.NameToLayer("ZoneBlock")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));

        // The ray length is the step plus the radius, so walls within one radius ahead still stop
        // the character even when the step itself is tiny.
        if (Physics.Raycast(pos + new Vector3(0, 1, 0), direction.normalized , out hit, moveValue + radius, layerMask) && hit.collider.isTrigger == false)
        {
            if (cc != null || _collider != null)
            {
                targetPos = hit.point - direction.normalized * radius;
            }
            else
            {
                targetPos = hit.point;
            }
            cc = null;
            bMove = true;
        }

        // A zero step, including the case where Time.deltaTime is 0 such as a paused game, reports
        // as blocked.
        if (moveValue == 0)
        {
            bMove = true;
        }

        character.transform.position = new Vector3(targetPos.x, pos.y, targetPos.z);

        return bMove;
    }
    #endregion

    #region 타이머
    /// <summary>
    /// Joins the numbers with ':' and pads each value under 10 with a leading zero. Example: {1, 5,
    /// 30} gives "01:05:30"; values of 100 or more keep all their digits, and an empty array gives
    /// an empty string.
    /// </summary>
    public static string ToTimer(int[] time)
    {
        //시, 분, 초를 string[] lst로 변환
        string[] lst = new string[time.Length];

        //시분초를 변환작업을 하다
        for (int i = 0; i < time.Length; ++i)
        {
            //초 ,분, 시 를lst[i] 에 입력
            lst[i] = time[i].ToString();
            //만약 (초 / 10(값)) == 0 이면
            if (time[i] / 10 == 0)
            {
                // Integer division yields 0 for any value from -9 to 9, so negatives in that range
                // also get the "0" prefix in front of the minus sign.
                lst[i] = "0" + lst[i];
            }
        }

        // Built by repeated concatenation; the separator is added after every element except the
        // last.
        string _strReturn = string.Empty;

        for (int i = 0; i < lst.Length; ++i)
        {
            _strReturn += lst[i];

            if (i != (lst.Length - 1))
            {
                _strReturn += ":";
            }
        }

        return _strReturn;
    }
    #endregion

    #region 웹주소 교체
    /// <summary>
    /// Rewrites a server URL for the current environment. One publish type is handed to
    /// GetWebURLForKaKao; otherwise one host name is replaced, then the path folder is swapped
    /// between "bs/" and "bs_test/" depending on the test-server flag.
    /// </summary>
    public static string GetWebURL(string url, bool compulsionLiveURL = false)
    {
        if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
        {
            return GetWebURLForKaKao(url);
        }

        // Plain substring replacement, so every occurrence of the host text anywhere in the URL is
        // changed.
        url = url.Replace("other.studio.example", "game.publisher.example");

        //TestServer가 true일때 서버는 bs로만 주고 클라이언트에서 주소를 치환
        string bs = "bs_test/";
        string bs_test = "bs/";

        // Default (live) swap replaces "bs_test/" with "bs/", so a test URL becomes live. With the
        // test server on and no forced live URL, the pair flips and "bs/" becomes "bs_test/".
        // Example: ".../bs/a.json" becomes ".../bs_test/a.json" in test mode; compulsionLiveURL
        // true keeps it ".../bs/a.json".
        if (TestManager.Instance.m_TestServer && compulsionLiveURL == false)
        {
            bs = "bs/";
            bs_test = "bs_test/";
        }

        return url.Replace(bs, bs_test);
    }

    /// <summary>
    /// Same scheme with separate folder names: both base folders are first mapped to their
    /// alternate names, then swapped live or test by the test-server flag. There is no forced-live
    /// option here.
    /// </summary>
    private static string GetWebURLForKaKao(string url)
    {
        // "bs_test/" does not contain "bs/", so this first replacement leaves test URLs for the
        // second line to map.
        url = url.Replace("bs/", "bs_kakao/");
        url = url.Replace("bs_test/", "bs_kakao_test/");

        //TestServer가 true일때 서버는 bs로만 주고 클라이언트에서 주소를 치환
        string bs = "bs_kakao_test/";
        string bs_test = "bs_kakao/";

        // Example: ".../bs/x" first becomes ".../bs_kakao/x", and in test mode then
        // ".../bs_kakao_test/x"; out of test mode a test URL is mapped back to ".../bs_kakao/x".
        if (TestManager.Instance.m_TestServer)
        {
            bs = "bs_kakao/";
            bs_test = "bs_kakao_test/";
        }

        return url.Replace(bs, bs_test);
    }
    #endregion

    #region 스토어 별 매칭
    /// <summary>
    /// Store page URL opened by LinkMarket; it must be assigned before LinkMarket is called.
    /// </summary>
    static public string MarketURL = string.Empty;
    static public void LinkMarket()
    {
        Application.OpenURL(MarketURL);
    }
    #endregion

    #region 두개의 박스의 충돌검사
    // OnGUI함수를 이용한 피킹방식으로 고쳐 쓰기를 권장합니다.
    public static bool IntersectRect(Rect src, Rect dest)
    {
        // Strict comparisons, so rectangles that only share an edge do not count as intersecting.
        // Example: (0,0,10,10) and (10,0,5,5) return false, while (9,0,5,5) returns true.
        if (src.xMin < dest.xMax && src.xMax > dest.xMin && src.yMin < dest.yMax && src.yMax > dest.yMin)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region WorldPoint To ScreenPoint
    /// <summary>
    /// Screen-space rectangle, in GUI coordinates with y measured from the top, that covers the
    /// bounding boxes of the object's skinned mesh renderers, and also its mesh renderers when
    /// isMesh is true.
    /// </summary>
    static public Rect RectWithObject(Camera camera, GameObject go, bool isMesh = false)
    {
        // GetComponentsInChildren includes the object itself and, by default, only active
        // children.
        List<Renderer> r = new List<Renderer>();
        r.AddRange(go.GetComponentsInChildren<SkinnedMeshRenderer>());
        if (isMesh == true)
        {
            r.AddRange(go.GetComponentsInChildren<MeshRenderer>());
        }

        // Start values sit outside any normal screen; if no renderer is found, the result keeps
        // them and becomes a rectangle at (100000, 100000) with width and height of -200000.
        float minX = 100000.0f, maxX = -100000.0f, minY = 100000.0f, maxY = -100000.0f;

        for (int i = 0; i < r.Count; ++i)
        {
            Vector3 center = r[i].bounds.center;
            Vector3 ext = r[i].bounds.extents;
            // All eight corners of the world-space bounds box are projected, since any corner can
            // be the extreme on screen after perspective.
            Vector2[] extentPoints = new Vector2[]{
            camera.WorldToScreenPoint(new Vector3(center.x - ext.x, center.y - ext.y, center.z - ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x + ext.x, center.y - ext.y, center.z - ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x - ext.x, center.y - ext.y, center.z + ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x + ext.x, center.y - ext.y, center.z + ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x - ext.x, center.y + ext.y, center.z - ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x + ext.x, center.y + ext.y, center.z - ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x - ext.x, center.y + ext.y, center.z + ext.z)),
            camera.WorldToScreenPoint(new Vector3(center.x + ext.x, center.y + ext.y, center.z + ext.z))
            };
            for (int e = 0; e < extentPoints.Length; e++)
            {
                minX = Mathf.Min(minX, extentPoints[e].x);
                maxX = Mathf.Max(maxX, extentPoints[e].x);
                // Screen.height minus y flips Unity's bottom-left screen origin to the top-left
                // origin used by GUI and Rect drawing.
                minY = Mathf.Min(minY, Screen.height - extentPoints[e].y);
                maxY = Mathf.Max(maxY, Screen.height - extentPoints[e].y);
            }
        }
        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }
    #endregion

    #region PrefabsKey
    /// <summary>
    /// Scope used by GetPrefabsKey only when NetDataManager.Instance is null. The two clear methods
    /// set it to -1 through 2 in turn and leave it at 2 when they finish.
    /// </summary>
    static short serverIdx = -1;

    /// <summary>
    /// Builds "&lt;publish type&gt;_&lt;store type&gt;_&lt;scope&gt;_&lt;key&gt;", where scope is
    /// the current season when NetDataManager.Instance exists and serverIdx otherwise. Example:
    /// with serverIdx -1 and key "Mage", the result ends in "_-1_Mage".
    /// </summary>
    public static string GetPrefabsKey(string key)
    {
        string _strPrefabsKey = string.Empty;

        if (NetDataManager.Instance != null)
        {
            // Enum ToString gives the member name, so renaming an enum member changes every stored
            // key and orphans saved values.
            _strPrefabsKey = DqGlobal.ePublishType.ToString() + "_" + GlobalInApp.m_eStoreType.ToString() + "_" + NetDataManager.Instance.currentSeason;
        }
        else
        {
            _strPrefabsKey = DqGlobal.ePublishType.ToString() + "_" + GlobalInApp.m_eStoreType.ToString() + "_" + serverIdx;
        }

        _strPrefabsKey = _strPrefabsKey + "_" + key;

        return _strPrefabsKey;
    }
    #endregion

    #region 키 변환
    /// <summary>
    /// Moves legacy values from unscoped keys to their GetPrefabsKey form and deletes the old keys;
    /// a few old keys are only deleted. It reads NetDataManager.Instance.GateWayIDX directly, so it
    /// needs that instance to exist, and keys then use the current season.
    /// </summary>
    public static void ConvertPrefabs()
    {
        // Each block copies first and deletes after, so a value is only removed once it has been
        // written under the new key.
        if (PlayerPrefs.HasKey("NewCollectPet"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("NewCollectPet"), PlayerPrefs.GetString("NewCollectPet"));
            PlayerPrefs.DeleteKey("NewCollectPet");
        }

        if (PlayerPrefs.HasKey("Collecthallow"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("Collecthallow"), PlayerPrefs.GetString("Collecthallow"));
            PlayerPrefs.DeleteKey("Collecthallow");
        }

        // Start position and the four rotation components below are migrated one float key at a
        // time.
        if (PlayerPrefs.HasKey("Start X"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start X"), PlayerPrefs.GetFloat("Start X"));
            PlayerPrefs.DeleteKey("Start X");
        }
        if (PlayerPrefs.HasKey("Start Y"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start Y"), PlayerPrefs.GetFloat("Start Y"));
            PlayerPrefs.DeleteKey("Start Y");
        }
        if (PlayerPrefs.HasKey("Start Z"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start Z"), PlayerPrefs.GetFloat("Start Z"));
            PlayerPrefs.DeleteKey("Start Z");
        }

        if (PlayerPrefs.HasKey("Start_Rot X"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start_Rot X"), PlayerPrefs.GetFloat("Start_Rot X"));
            PlayerPrefs.DeleteKey("Start_Rot X");
        }
        if (PlayerPrefs.HasKey("Start_Rot Y"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start_Rot Y"), PlayerPrefs.GetFloat("Start_Rot Y"));
            PlayerPrefs.DeleteKey("Start_Rot Y");
        }
        if (PlayerPrefs.HasKey("Start_Rot Z"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start_Rot Z"), PlayerPrefs.GetFloat("Start_Rot Z"));
            PlayerPrefs.DeleteKey("Start_Rot Z");
        }
        if (PlayerPrefs.HasKey("Start_Rot W"))
        {
            PlayerPrefs.SetFloat(GetPrefabsKey("Start_Rot W"), PlayerPrefs.GetFloat("Start_Rot W"));
            PlayerPrefs.DeleteKey("Start_Rot W");
        }

        // These keys are dropped rather than migrated; the log reports whether the delete took
        // effect.
        if (PlayerPrefs.HasKey("JbkAchieve"))
        {
            PlayerPrefs.DeleteKey("JbkAchieve");

            if (PlayerPrefs.HasKey("JbkAchieve"))
            {
                Debug.Log("잘 안 지워졌습니다.");
            }
            else
            {
                Debug.Log("잘 지워졌습니다.");
            }
        }

        if (PlayerPrefs.HasKey("JbkWeek"))
        {
            PlayerPrefs.DeleteKey("JbkWeek");
        }

        if (PlayerPrefs.HasKey("JbkDay"))
        {
            PlayerPrefs.DeleteKey("JbkDay");
        }

        if (PlayerPrefs.HasKey("Mage"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("Mage"), PlayerPrefs.GetString("Mage"));
            PlayerPrefs.DeleteKey("Mage");
        }

        if (PlayerPrefs.HasKey("Guardian"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("Guardian"), PlayerPrefs.GetString("Guardian"));
            PlayerPrefs.DeleteKey("Guardian");
        }

        if (PlayerPrefs.HasKey("Berserker"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("Berserker"), PlayerPrefs.GetString("Berserker"));
            PlayerPrefs.DeleteKey("Berserker");
        }

        if (PlayerPrefs.HasKey("Hunter"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("Hunter"), PlayerPrefs.GetString("Hunter"));
            PlayerPrefs.DeleteKey("Hunter");
        }

        if (PlayerPrefs.HasKey("QuestDifficulty"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("QuestDifficulty"), PlayerPrefs.GetInt("QuestDifficulty"));
            PlayerPrefs.DeleteKey("QuestDifficulty");
        }

        // Key is a character name followed by "BattleActiveSkill"; the same migration repeats for
        // four names and then for the matching "BattlePassiveSkill" keys.
        string _strBattleActiveSkill = new StringBuilder().AppendFormat("{0}BattleActiveSkill", "론").ToString();
        if (PlayerPrefs.HasKey(_strBattleActiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strBattleActiveSkill))
            {
                // The string value is copied unchanged to the scoped key; the StringBuilder built
                // above is not used in the copy.
                PlayerPrefs.SetString(GetPrefabsKey(_strBattleActiveSkill), PlayerPrefs.GetString(_strBattleActiveSkill));
                PlayerPrefs.DeleteKey(_strBattleActiveSkill);
            }
        }

        _strBattleActiveSkill = new StringBuilder().AppendFormat("{0}BattleActiveSkill", "루아나").ToString();
        if (PlayerPrefs.HasKey(_strBattleActiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strBattleActiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strBattleActiveSkill), PlayerPrefs.GetString(_strBattleActiveSkill));
                PlayerPrefs.DeleteKey(_strBattleActiveSkill);
            }
        }

        _strBattleActiveSkill = new StringBuilder().AppendFormat("{0}BattleActiveSkill", "발드가르").ToString();
        if (PlayerPrefs.HasKey(_strBattleActiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strBattleActiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strBattleActiveSkill), PlayerPrefs.GetString(_strBattleActiveSkill));
                PlayerPrefs.DeleteKey(_strBattleActiveSkill);
            }
        }

        _strBattleActiveSkill = new StringBuilder().AppendFormat("{0}BattleActiveSkill", "라미아").ToString();
        if (PlayerPrefs.HasKey(_strBattleActiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strBattleActiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strBattleActiveSkill), PlayerPrefs.GetString(_strBattleActiveSkill));
                PlayerPrefs.DeleteKey(_strBattleActiveSkill);
            }
        }

        string _strPassiveSkill = new StringBuilder().AppendFormat("{0}BattlePassiveSkill", "론").ToString();
        if (PlayerPrefs.HasKey(_strPassiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strPassiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strPassiveSkill), PlayerPrefs.GetString(_strPassiveSkill));
                PlayerPrefs.DeleteKey(_strPassiveSkill);
            }
        }

        _strPassiveSkill = new StringBuilder().AppendFormat("{0}BattlePassiveSkill", "루아나").ToString();
        if (PlayerPrefs.HasKey(_strPassiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strPassiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strPassiveSkill), PlayerPrefs.GetString(_strPassiveSkill));
                PlayerPrefs.DeleteKey(_strPassiveSkill);
            }
        }

        _strPassiveSkill = new StringBuilder().AppendFormat("{0}BattlePassiveSkill", "발드가르").ToString();
        if (PlayerPrefs.HasKey(_strPassiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strPassiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strPassiveSkill), PlayerPrefs.GetString(_strPassiveSkill));
                PlayerPrefs.DeleteKey(_strPassiveSkill);
            }
        }

        _strPassiveSkill = new StringBuilder().AppendFormat("{0}BattlePassiveSkill", "라미아").ToString();
        if (PlayerPrefs.HasKey(_strPassiveSkill))
        {
            StringBuilder _sb = new StringBuilder("0");
            for (int i = 1; i < 5; i++)
            {
                _sb.Append("_0");
            }

            if (PlayerPrefs.HasKey(_strPassiveSkill))
            {
                PlayerPrefs.SetString(GetPrefabsKey(_strPassiveSkill), PlayerPrefs.GetString(_strPassiveSkill));
                PlayerPrefs.DeleteKey(_strPassiveSkill);
            }
        }

        if (PlayerPrefs.HasKey("SaleEventTime"))
        {
            PlayerPrefs.SetString(GetPrefabsKey("SaleEventTime"), PlayerPrefs.GetString("SaleEventTime"));
            PlayerPrefs.DeleteKey("SaleEventTime");
        }

        // Migrates "SendStaminaUser0", "SendStaminaUser1", ... in order and stops at the first
        // missing index, so keys after a gap stay unmigrated. Example: with 0, 1 and 3 present,
        // only 0 and 1 move.
        int nIndex = 0;
        while (PlayerPrefs.HasKey("SendStaminaUser" + nIndex))
        {
            PlayerPrefs.SetString(GetPrefabsKey("SendStaminaUser" + nIndex), PlayerPrefs.GetString("SendStaminaUser" + nIndex));
            PlayerPrefs.DeleteKey("SendStaminaUser" + nIndex);
            nIndex++;
        }

        if (PlayerPrefs.HasKey("BattleAuto"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("BattleAuto"), PlayerPrefs.GetInt("BattleAuto"));
            PlayerPrefs.DeleteKey("BattleAuto");
        }

        // Old keys of this form were scoped by publish type and gateway index instead of
        // GetPrefabsKey; each is moved under the bare suffix name.
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Request"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Request"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Request"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Request");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Status"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Status"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Status"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Status");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Equip"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Equip"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Equip"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Equip");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Partner"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Partner"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Partner"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Partner");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Shop"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Shop"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Shop"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Shop");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Hallow"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Hallow"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Hallow"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Hallow");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Skill"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Skill"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Skill"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Skill");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Forge"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Forge"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Forge"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Forge");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Battle"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("MainMenu_bClicked_Battle"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Battle"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_MainMenu_bClicked_Battle");
        }
        if (PlayerPrefs.HasKey("PartnerCorps"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("PartnerCorps"), PlayerPrefs.GetInt("PartnerCorps"));
            PlayerPrefs.DeleteKey("PartnerCorps");

            Debug.Log(">>>>>>deletekey:PartnerCorps");
        }
        if (PlayerPrefs.HasKey("mailCount"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("mailCount"), PlayerPrefs.GetInt("mailCount"));
            PlayerPrefs.DeleteKey("mailCount");
        }

        // Slots 0 to 4 are checked, one key per slot.
        for (int i = 0; i < 5; ++i)
        {
            if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ForgeUI_bClicked_Slot" + i))
            {
                PlayerPrefs.SetInt(GetPrefabsKey("ForgeUI_bClicked_Slot" + i), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ForgeUI_bClicked_Slot" + i));
                PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ForgeUI_bClicked_Slot" + i);
            }
        }

        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EquipPartner"))
        {
            // The new key keeps its leading underscore, so the stored name has a double underscore
            // before "PartnerUI"; readers must pass the same "_PartnerUI..." key to GetInt to find
            // it.
            PlayerPrefs.SetInt(GetPrefabsKey("_PartnerUI_bClicked_EquipPartner"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EquipPartner"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EquipPartner");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EnchentPartner"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_PartnerUI_bClicked_EnchentPartner"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EnchentPartner"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_EnchentPartner");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_UpgradPartner"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_PartnerUI_bClicked_UpgradPartner"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_UpgradPartner"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_UpgradPartner");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_ShopPartner"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_PartnerUI_bClicked_ShopPartner"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_ShopPartner"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_PartnerUI_bClicked_ShopPartner");
        }

        // The same leading-underscore naming applies to this key and the ShopUI and SkillUI keys
        // below.
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_LastSuccess_QuestID"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_LastSuccess_QuestID"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_LastSuccess_QuestID"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_LastSuccess_QuestID");
        }

        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CubicShop"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_CubicShop"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CubicShop"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CubicShop");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ExChange"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_ExChange"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ExChange"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ExChange");
        }

        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableMix"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_ConsumableMix"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableMix"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableMix");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CashShop"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_CashShop"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CashShop"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_CashShop");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Coupon"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_Coupon"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Coupon"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Coupon");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Summons"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_Summons"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Summons"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_Summons");
        }
        if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableShop"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("_ShopUI_bClicked_ConsumableShop"), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableShop"));
            PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_ShopUI_bClicked_ConsumableShop");
        }

        // Skill UI flags for indices 0 to 3.
        for (int i = 0; i < 4; ++i)
        {
            if (PlayerPrefs.HasKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + i))
            {
                PlayerPrefs.SetInt(GetPrefabsKey("_SkillUI_bClicked_" + i), PlayerPrefs.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + i));
                PlayerPrefs.DeleteKey(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + i);
            }
        }

        // Passing 0 as the default does not matter here, since the key is known to exist.
        if (PlayerPrefs.HasKey("SelectCharacter"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("SelectCharacter"), PlayerPrefs.GetInt("SelectCharacter", 0));
            PlayerPrefs.DeleteKey("SelectCharacter");
        }

        if (PlayerPrefs.HasKey("WorldBossSelectCharacter"))
        {
            PlayerPrefs.SetInt(GetPrefabsKey("WorldBossSelectCharacter"), PlayerPrefs.GetInt("WorldBossSelectCharacter"));
            PlayerPrefs.DeleteKey("WorldBossSelectCharacter");
        }

        // Writes all changes to disk so the migration survives a crash or forced quit.
        PlayerPrefs.Save();
    }
    #endregion


    /// <summary>
    /// Full reset: DeleteAll empties PlayerPrefs, then the named keys are removed again under each
    /// server scope, along with EncryptedPlayerPrefs entries, and the result is saved.
    /// </summary>
    public static void ClearPrefabs()
    {
        // 권한 동의 창을 지우기 위해 PlayerPrefs 전부 삭제
        PlayerPrefs.DeleteAll();

        // "Language" and "RateUsStep" are removed once, outside the scope loop, so only the scope
        // current at that moment is covered.
        DeleteKey("Language");

        // Scopes -1 to 2 are visited in turn; since GetPrefabsKey uses serverIdx only when
        // NetDataManager.Instance is null, every pass builds the same keys from the season when
        // that instance exists.
        for (short i = -1; i < 3; i++ )
        {
            // Leaves serverIdx at 2 after the loop, which later GetPrefabsKey calls then use while
            // NetDataManager.Instance is null.
            serverIdx = i;

            DeleteKey("HavetoDo_TurorialStep");

            DeleteKey("SelectCharacter");

            //자동로그인
            DeleteKey("AutoLogin");
            DeleteKey("AccountType");

            DeleteKey("NewCollectPet");
            DeleteKey("CollectPet");

            DeleteKey("Start X");
            DeleteKey("Start Y");
            DeleteKey("Start Z");

            DeleteKey("terms");

            DeleteKey("AutoLogin");

            // These entries are removed through EncryptedPlayerPrefs by their bare names; they do
            // not pass through GetPrefabsKey.
            EncryptedPlayerPrefs.DeleteKey("UserID");
            EncryptedPlayerPrefs.DeleteKey("UserPW");
            EncryptedPlayerPrefs.DeleteKey("MapDataVer");
            EncryptedPlayerPrefs.DeleteKey("TableVer");
            EncryptedPlayerPrefs.DeleteKey("PartnerData");

            EncryptedPlayerPrefs.DeleteKey("QuestData");
            EncryptedPlayerPrefs.DeleteKey("SwitchObjectData");
            EncryptedPlayerPrefs.DeleteKey("ZoneBlockObjectData");

            EncryptedPlayerPrefs.DeleteKey("HeroStatus");
            EncryptedPlayerPrefs.DeleteKey("SoundData");

            EncryptedPlayerPrefs.DeleteKey("UserLevel");
            EncryptedPlayerPrefs.DeleteKey("ClanLevel");
            EncryptedPlayerPrefs.DeleteKey("ItemLevel");

            EncryptedPlayerPrefs.DeleteKey("MixItemData");

            EncryptedPlayerPrefs.DeleteKey("MonsterSkillData");
            EncryptedPlayerPrefs.DeleteKey("MonsterPassiveSkillData");

            EncryptedPlayerPrefs.DeleteKey("PatnerSkill");

            EncryptedPlayerPrefs.DeleteKey("LoginEvent");

            EncryptedPlayerPrefs.DeleteKey("ItemOption");

            EncryptedPlayerPrefs.DeleteKey("VipLevel");


            DeleteKey("item");            // 메인 메뉴 버튼용
            DeleteKey("Mage");
            DeleteKey("Guardian");
            DeleteKey("Berserker");
            DeleteKey("Hunter");

            DeleteKey("PassiveSkill");

            DeleteKey("ChatFilter");

            DeleteKey("JbkAchieve");
            // The log reports whether the scoped key is still present after DeleteKey, together
            // with the scope index.
            if (HasKey("JbkAchieve"))
            {
                string _strServerID = serverIdx.ToString();
                Debug.Log("잘 안 지워졌습니다. serverIdx(" + _strServerID + ")");
            }
            else
            {
                string _strServerID = serverIdx.ToString();
                Debug.Log("잘 지워졌습니다. serverIdx(" + _strServerID + ")");
            }
            DeleteKey("JbkWeek");
            DeleteKey("JbkDay");

            DeleteKey("item1");            //게시판 로컬 아이템 저장용
            DeleteKey("item2");

            // Removes "guide_0" through "guide_99"; the guide data fetched on each pass is not
            // used by the delete.
            for (int j = 0; j < 100; j++)
            {
                Guide _guideData = DataLoader.m_GuideData.GetData(i);
                DeleteKey("guide_" + j.ToString());
            }

            DeleteKey("QuestDifficulty");
        }

        DeleteKey("RateUsStep");

        // Saves once at the end, so all the deletes are written to disk together.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 서버 변경 시 제거.
    /// </summary>
    public static void ClearPrefabs_ChangeServer()
    {
        // Runs the same scope loop as ClearPrefabs but removes only position, tutorial, character
        // selection, daily and weekly, guide and difficulty keys; it does not call DeleteAll, so
        // login, language and encrypted data remain.
        for (short i = -1; i < 3; i++ )
        {
            serverIdx = i;

            DeleteKey("HavetoDo_TurorialStep");

            DeleteKey("SelectCharacter");

            DeleteKey("Start X");
            DeleteKey("Start Y");
            DeleteKey("Start Z");

            DeleteKey("JbkAchieve");
            if (HasKey("JbkAchieve"))
            {
                string _strServerID = serverIdx.ToString();
                Debug.Log("잘 안 지워졌습니다. serverIdx(" + _strServerID + ")");
            }
            else
            {
                string _strServerID = serverIdx.ToString();
                Debug.Log("잘 지워졌습니다. serverIdx(" + _strServerID + ")");
            }
            DeleteKey("JbkWeek");
            DeleteKey("JbkDay");

            for (int j = 0; j < 100; j++)
            {
                // As in ClearPrefabs, keys "guide_0" to "guide_99" are deleted whatever the
                // fetched guide data holds.
                Guide _guideData = DataLoader.m_GuideData.GetData(i);
                DeleteKey("guide_" + j.ToString());
            }

            DeleteKey("QuestDifficulty");
        }

        // Saves so the per-server reset takes effect even if the app closes before PlayerPrefs
        // would otherwise be written.
        PlayerPrefs.Save();
    }
}
