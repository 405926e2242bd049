/*
 * Drives a playable character as an Actor subclass. It builds equipment meshes onto the
 * character's own skeleton, and it moves the character in one of three ways: gamepad input when
 * control is enabled, a NavMesh path set by setmoveto, or a queue of spline-smoothed waypoints.
 * Incoming hits are resolved by OnDamage (base attacks) and OnSkillDameage (skills), which call
 * the Actor damage pipeline that GetDamageCalc overrides. CalcAbility rebuilds every derived stat
 * from the status packet, passive skills and live buffs, and it runs again after part loading and
 * after each buff change. SetAction records the current action and plays its animation, and Update
 * and UpdateCommon read that action and tick the regeneration and cooldown timers each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Net;
using UnityEngine;

public class Player : Actor
{
    private const int MAX_PASSIVE_SKILL = 8;
    /// <summary>
    /// Cooldown reduction written at the end of CalcAbility. It is the packet CoolDown value
    /// divided by 100, plus the CoolDown passive truncated to an integer.
    /// </summary>
    public float m_fDecCoolDown;
    public GameObject m_attackcollider;
    public LoadComplete onLoadComplete;
    public LoadComplete2 onLoadComplete2;
    /// <summary>
    /// Job of this character. It indexes gamemanager.jobname and the character status table,
    /// offsets into the default costume list in LoadParts, and picks the per-job stat and MP
    /// formulas.
    /// </summary>
    public gamemanager.Job_Type player;
    /// <summary>
    /// When true, Update drives the character from the gamepad through processmoving, and
    /// moveprocess_iocp returns at once. When false, the NavMesh walk or the waypoint queue moves
    /// the character.
    /// </summary>
    public bool m_enablecontrol;
    /// <summary>
    /// While set, processmoving ignores the gamepad. PrevInit clears it.
    /// </summary>
    public bool m_egoflag;
    public Action m_action;
    public Action m_PrevAction;
    public skillinfo m_SkillInfo;
    /// <summary>
    /// Seconds accumulated by UpdateMp; MP regenerates once each time this passes 1 second, and
    /// then it resets to zero.
    /// </summary>
    public float m_CurMpUpTime;
    /// <summary>
    /// Seconds accumulated by UpdateHpUp while idle or moving; HP regenerates when this passes 5
    /// seconds.
    /// </summary>
    public float m_CurHpUpTime;
    /// <summary>
    /// Positions that moveprocess_iocp steps through, front first. Entries are removed as the
    /// character reaches each one.
    /// </summary>
    public List<PositionInfo> movelist;
    /// <summary>
    /// Raw positions, each with an action and a yaw angle. moveprocess_iocp turns them into the
    /// denser movelist through a spline, and SetLastWayPoint can jump to the last one.
    /// </summary>
    public List<PositionInfo> waypoint;
    public GameObject lastnode;
    public int characterIDX;
    public string name;
    public float _prevtime;
    public List<GameObject> childs;
    public CharStatusData m_CharStatusData;
    public MeleeWeaponTrail[] m_Trails;
    public string username;
    /// <summary>
    /// Seconds since UpdateState started the current fear or levitation state; UpdateLevitation
    /// uses it to split the rise from the fall.
    /// </summary>
    private float m_StateActionTime;
    public bool m_bMe;
    public bool m_IsEditor;
    /// <summary>
    /// Status values as received. Flat stats arrive in hundredths and rates in ten-thousandths, and
    /// CalcAbility divides them to get working values.
    /// </summary>
    public PacketCharacterStatusAns m_CharacterStatus;
    public PacketItemStatusAns m_ItemStatus;
    public bool attackmovingflag;
    public GameObject NameObject;
    public E_SKILL_COMPELET m_eSKILL_COMPELET;
    /// <summary>
    /// Attack delay from the status table. When a basic attack ends, Update rebuilds m_AttackDelay
    /// from this value.
    /// </summary>
    public float m_AttackDelayBase;
    /// <summary>
    /// Remaining attack cooldown in seconds. Update counts it down and clamps it at zero.
    /// </summary>
    public float m_AttackDelay;
    public bool m_bEndAttack;
    public float m_GoldUp;
    public float m_ExpUP;
    public float m_BossAtk;
    public float m_BossDef;
    public float m_Recovery;
    public float m_CriDef;
    /// <summary>
    /// Fraction of damage dealt that heals this player. It is read on the attacker side by the
    /// target's OnDamage: 0.05 heals 5 HP per 100 damage.
    /// </summary>
    public float m_BloodSuckingCaseHit;
    public float m_PCAtk;
    public float m_PCDef;
    public float m_IgonreDef;
    private bool m_bPartLoadEnd;
    public Dictionary<Item.Parts, List<GameObject>> partslist;
    /// <summary>
    /// Item code currently applied to each of the eight slots, indexed by Item.Parts; -1 means
    /// nothing has been applied yet.
    /// </summary>
    public int[] parts;
    /// <summary>
    /// Requested item code per slot. LoadParts turns -1 into 0 for slots other than BACK and ARROW,
    /// and turns 0 into the job's default item.
    /// </summary>
    public int[] changepartsarray;
    public bool loadingenable;
    public bool partsloading;
    private Vector3 prevposition;
    private int checkedcount;
    public float movingdelta;
    /// <summary>
    /// When moveprocess_iocp has nothing to move, a nonzero value makes Update drift the character
    /// forward at a fifth of its speed.
    /// </summary>
    public int lastaction;
    /// <summary>
    /// Set by setmoveto. While true, Update walks the corners of _path and ignores the waypoint
    /// queue.
    /// </summary>
    public bool movetoflag;
    private Vector3 playermoveto;
    public NavMeshPath _path;
    /// <summary>
    /// Index of the next corner of _path to reach; it advances when the character is within 0.2
    /// units of that corner.
    /// </summary>
    public int _pathcount;
    /// <summary>
    /// Last nearest NavMesh edge found by CheckOutNavigation; the character is moved here when its
    /// position stops resolving on the mesh.
    /// </summary>
    private Vector3 m_vClosestEdge;
    /// <summary>
    /// Knockback vector set by SetAction for knockDown and knockBack: the reverse of the attacker's
    /// forward direction, scaled by m_AttackerKnockDist.
    /// </summary>
    protected Vector3 m_vKnockBack;
    protected Vector3 m_vBaseKnockBack;
    /// <summary>
    /// Seconds spent continuously in Idle. It resets whenever UpdateHpUp sees Move, and it gates
    /// the idle-recovery passive after 10 seconds.
    /// </summary>
    private float m_CurIdleTime;
    /// <summary>
    /// True from StartSkill until CheckSkill sees the skill animation finish; it keeps the
    /// slow-motion time scale active.
    /// </summary>
    private bool startskillflag;
    private float m_IdleTimeCheck;
    /// <summary>
    /// Seconds toward the next passive HP recovery tick in UpdatePassive (every 5 seconds).
    /// </summary>
    private float m_PassiveRecoveryHpTimeCheck;
    public bool nextattackflag;
    /// <summary>
    /// Cooldown for the RecoveryMpCaseEmpty passive. It starts at zero and SetMp needs it below
    /// zero, so the first refill waits for at least one UpdateMp tick; after a refill it is set to
    /// 60 seconds.
    /// </summary>
    private float m_RecoveryMpCaseEmptyTime;
    /// <summary>
    /// Shared 60-second cooldown for both low-HP passives in OnDamage. It counts down in UpdateMp,
    /// so it only runs while UpdateCommon runs.
    /// </summary>
    private float m_IncAllDamageCaseDownHpTime;
    private GameObject m_LevelUpEffect;
    public List<EquipPetInfo> m_lstPet = new List<EquipPetInfo>();
    /// <summary>
    /// Velocity used by fear and levitation. Fear uses a random horizontal vector that decays each
    /// frame; levitation uses a vertical speed equal to the effect power.
    /// </summary>
    private Vector3 m_StateMoveDir = Vector3.zero;
    public float CameraAddValue = 1f;
    public float m_AttackMoveDist = 5f;
    /// <summary>
    /// Resolved passive skill IDs that IsPassive and GetPassiveSkill search. SetPassiveSkill
    /// rebuilds it from m_PassiveSkill, so direct edits last only until the next CalcAbility.
    /// </summary>
    protected List<int> m_lstPassiveSkillID = new List<int>();
    public List<SkillCode> m_LstSkillCode = new List<SkillCode>();
    /// <summary>
    /// Skill ID per skill English name. Dictionary.Add throws on a repeated name, so each name can
    /// be filled only once.
    /// </summary>
    public Dictionary<string, int> m_DicSkillSlotID = new Dictionary<string, int>();
    public Dictionary<string, int> m_DicSkillSlotLevel = new Dictionary<string, int>();
    /// <summary>
    /// Source list of passive skill IDs; zeros are empty slots and SetPassiveSkill skips them.
    /// </summary>
    public List<int> m_PassiveSkill = new List<int>();
    /// <summary>
    /// GameObjects attached for each equipped slot. A slot must be detached before a new list is
    /// added, because Dictionary.Add throws on an existing key.
    /// </summary>
    private Dictionary<Item.Parts, List<GameObject>> _currentPart = new Dictionary<Item.Parts, List<GameObject>>();
    public Vector3 m_AddCamPos = new Vector3(0f, 1f, 0f);
    protected float m_KnockBackSpeed = 5f;
    public bool bMe
    {
        get
        {
            return m_bMe;
        }
        set
        {
            m_bMe = value;
        }
    }
    /// <summary>
    /// False while LoadParts is running, and set to true by LoadingComplete once every slot has
    /// been processed.
    /// </summary>
    public bool bPartLoadEnd
    {
        get
        {
            return m_bPartLoadEnd;
        }
        set
        {
            m_bPartLoadEnd = value;
        }
    }
    /// <summary>
    /// Looks up the status row for the job, marks the object as a Player, and sets the base move
    /// speed to 4 before base.Init runs. Shadow option 0 turns the simple shadow on; options 1 and
    /// 2 turn it off. CalcAbility later replaces the speed with 4 plus its move-speed percentages.
    /// </summary>
    public override void Init()
    {
        movetoflag = false;
        if (DataLoader.m_CharStatusDataList != null)
        {
            m_CharStatusData = DataLoader.m_CharStatusDataList.GetData((int)player);
        }
        dameageeffecttype = Actor.DameageEffectType.Brood;
        gameObject.tag = "Player";
        if (m_CharStatusData != null)
        {
            m_HitSoundType = m_CharStatusData.HitSound;
        }
        m_speed = 4.0f;
        if (gamemanager.Instance.shadowoption == 0)
        {
            SimpleShadowSet(true);
        }
        else if (gamemanager.Instance.shadowoption == 1)
        {
            SimpleShadowSet(false);
        }
        else if (gamemanager.Instance.shadowoption == 2)
        {
            SimpleShadowSet(false);
        }
        base.Init();
    }

    public void enableControl(bool enable)
    {
        m_enablecontrol = enable;
    }

    /// <summary>
    /// Coroutine that swaps one equipment slot: it removes the slot's current objects, loads the
    /// item's model, moves its renderers onto this character's skeleton and records them in
    /// _currentPart. LoadParts waits on it slot by slot.
    /// </summary>
    private IEnumerator ChangeParts(Item.Parts type, Item item, bool isLoadDataUpdate)
    {
        DetachEquip(type);
        List<GameObject> changedparts = new List<GameObject>();
        // A null item leaves the slot empty. The coroutine ends before its first yield, so a
        // waiting caller resumes in the same frame.
        if (item == null)
        {
            yield break;
        }
		// The resource path is Model/<job name>/<mesh file>; the local-table branch puts a
		// lower-case slot folder between the two.
		string fileName = new StringBuilder().AppendFormat("Model/{0}/{1}", gamemanager.Instance.jobname[(int)player], item.meshfilename).ToString();
        if (TestManager.Instance.m_IsLocalTable)
        {
			fileName = new StringBuilder().AppendFormat("Model/{0}/{1}/{2}", gamemanager.Instance.jobname[(int)player], type.ToString().ToLower(), item.meshfilename).ToString();
        }
        UnityEngine.Object entity = null;
        if (isLoadDataUpdate)
        {
            entity = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", fileName, true, true);
        }
        else
        {
            entity = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", fileName, true, false);
        }
        GameObject instance = entity as GameObject;
        // If loading fails, or the asset is not a GameObject, the slot stays detached and
        // _currentPart gets no entry for it.
        if (instance == null)
        {
            yield break;
        }
        // The instance is placed at the character's pose so that rigid parts without a matching
        // bone keep the correct world pose when re-parented to the root.
        instance.transform.position = transform.position;
        instance.transform.localRotation = transform.localRotation;
        SkinnedMeshRenderer[] skinmesh = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] mesh = instance.GetComponentsInChildren<MeshRenderer>();
        // Rigid meshes go under the bone whose name matches their prefab parent and keep their
        // authored local offset and rotation at unit scale. Without a match they go under the
        // root, and Unity keeps their world pose when the parent changes.
        foreach (MeshRenderer meshchild in mesh)
        {
            Transform meshparent = BiUtil.FindChild(this.transform, meshchild.transform.parent.name);
            Vector3 localposition = meshchild.transform.localPosition;
            Vector3 rotation = meshchild.transform.localRotation.eulerAngles;
            if (meshparent == null)
            {
                meshchild.transform.parent = this.transform;
            }
            else
            {
                meshchild.transform.parent = meshparent;
                meshchild.transform.localPosition = localposition;
                meshchild.transform.localScale = new Vector3(1f, 1f, 1f);
                Quaternion q = Quaternion.Euler(rotation);
                meshchild.transform.localRotation = q;
            }
            changedparts.Add(meshchild.gameObject);
        }
        // Skinned meshes are rebound bone by bone, by name, to this character's skeleton so they
        // deform with its animation. updateWhenOffscreen keeps their bounds following the animated
        // bones.
        foreach (SkinnedMeshRenderer skinmeshchild in skinmesh)
        {
            skinmeshchild.transform.parent = this.gameObject.transform;
            List<Transform> bonelist = new List<Transform>();
            Transform rootBone = BiUtil.FindChild(this.transform, skinmeshchild.rootBone.name);
            foreach (Transform bone in skinmeshchild.bones)
            {
                bonelist.Add(BiUtil.FindChild(transform, bone.name));
            }
            skinmeshchild.bones = bonelist.ToArray();
            skinmeshchild.rootBone = rootBone;
            skinmeshchild.updateWhenOffscreen = true;
            skinmeshchild.useLightProbes = true;
            changedparts.Add(skinmeshchild.transform.gameObject);
        }
        // Only the empty prefab shell is destroyed: every renderer was moved out of it above, so
        // the attached parts survive.
        Destroy(instance);
        _currentPart.Add(type, changedparts);
    }

    /// <summary>
    /// The flag is set in the part of the coroutine that runs inside StartCoroutine, so
    /// partsloading is already true when PrevInit continues.
    /// </summary>
    public IEnumerator DoLoading()
    {
        partsloading = true;
        yield return null;
    }

    public void OnCameraAnimation(string animationname)
    {
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
        {
            return;
        }
    }

    /// <summary>
    /// Prepares a fresh character. Base setup runs first, then both part arrays are reset to eight
    /// unset slots so the next LoadParts reapplies every slot. The character is set to Idle, the
    /// child named shadow is cached, and the hierarchy is moved to the Player layer.
    /// </summary>
    public override void PrevInit()
    {
        base.PrevInit();
        m_egoflag = false;
        changepartsarray = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
        parts = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
        partsloading = false;
        StartCoroutine(DoLoading());
        SetAction(Action.Idle);
        Transform shadow = transform.FindChild("shadow");
        if (shadow != null)
        {
            m_shadow = shadow.gameObject;
        }
        BiUtil.LayerChange(transform, "Player");
    }

    /// <summary>
    /// Jumps straight to the final waypoint's position and yaw, keeping the current pitch and roll,
    /// and then clears the queue so moveprocess_iocp has nothing left to interpolate.
    /// </summary>
    public void SetLastWayPoint()
    {
        if (waypoint != null)
        {
            if (waypoint.Count > 0)
            {
                transform.position = waypoint[waypoint.Count - 1].pos;
                transform.eulerAngles = new Vector3(transform.localRotation.eulerAngles.x, waypoint[waypoint.Count - 1].angle, transform.localRotation.eulerAngles.z);
                waypoint.Clear();
            }
        }
    }

    /// <summary>
    /// Gamepad movement, used only from Idle or Move while alive and not blocked by m_egoflag. The
    /// stick is read as a camera-relative direction and flattened onto the ground, the character
    /// turns to face it, and then it moves forward by m_speed per second. At speed 4 and 60 fps
    /// that is about 0.067 units per frame.
    /// </summary>
    private void processmoving()
    {
        if (m_action != Action.Move && m_action != Action.Idle)
        {
            return;
        }
        if (IsActorState(E_ACTOR_STATE.Death))
        {
            return;
        }
        if (m_egoflag)
        {
            return;
        }
        Vector3 dir = new Vector3(gamemanager.Instance.padaxis.x, 0f, gamemanager.Instance.padaxis.y);
        if (dir != Vector3.zero)
        {
            SetAction(Action.Move);
            GameObject camera = BiSingleton<CameraMgr>.Instance.gameCamera.gameObject;
            // TransformDirection turns the stick vector into world space relative to the camera,
            // and the y component is dropped before LookAt so the character only turns around the
            // vertical axis.
            Vector3 forward = camera.transform.TransformDirection(dir.normalized);
            transform.LookAt(transform.position + new Vector3(forward.x, 0, forward.z));
            dir = new Vector3(0f, 0f, m_speed);
            dir = transform.localRotation * dir;
            dir *= Time.deltaTime;
            dir = new Vector3(dir.x, 0, dir.z);
            BiUtil.MoveTo(this.gameObject, dir);
        }
        else
        {
            // wasActing is computed here but never read afterwards.
            bool wasActing = false;
            if (m_action != Action.Idle || !animControler.IsPlaying("idle01"))
            {
                wasActing = true;
            }
            SetAction(Action.Idle);
            // On the inventory display layer the freecycle01 animation replaces the idle animation
            // that SetAction just started.
            if (gameObject.layer == LayerMask.NameToLayer("InvenPlayer"))
            {
                animControler.Play("freecycle01", 0.5f);
            }
        }
    }

    /// <summary>
    /// Removes the floating name tag before the base teardown, because the tag is a separate object
    /// rather than a child of the character.
    /// </summary>
    protected override void Quit()
    {
        if (NameObject != null)
        {
            UnityEngine.Object.Destroy(NameObject);
        }
        base.Quit();
    }

    /// <summary>
    /// Appends a node to this object's Spline. A temporary GameObject carrying a SplineNode is
    /// handed to the spline, which returns the node object it keeps; the temporary object is then
    /// destroyed. Does nothing when there is no Spline component.
    /// </summary>
    public void addsplinenode(Vector3 pos)
    {
        Spline spline = this.GetComponent<Spline>();
        if (spline == null)
        {
            return;
        }
        GameObject prefab = new GameObject();
        prefab.AddComponent<SplineNode>();
        prefab.transform.position = prefab.GetComponent<SplineNode>().Position = pos;
        lastnode = spline.AddSplineNode(prefab.GetComponent<SplineNode>());
        lastnode.transform.position = pos;
        Destroy(prefab);
    }

    /// <summary>
    /// Per-frame movement for characters that are not player-controlled. Returns true while it is
    /// handling movement, and false when there is nothing to move, in which case Update falls back
    /// to the drift or idle behaviour. It also shows the name tag only within 4 horizontal units of
    /// the local player.
    /// </summary>
    public bool moveprocess_iocp()
    {
        if (NameObject != null && gamemanager.Instance.localplayer != null)
        {
            float dx = gamemanager.Instance.localplayer.transform.position.x - transform.position.x;
            float dz = gamemanager.Instance.localplayer.transform.position.z - transform.position.z;
            float l = Mathf.Sqrt(dx * dx + dz * dz);
            if (l < 4f)
            {
                NameObject.SetActive(true);
            }
            else
            {
                NameObject.SetActive(false);
            }
        }
        movingdelta += Time.deltaTime;
        if (m_enablecontrol)
        {
            return true;
        }
        if (movelist == null)
        {
            movelist = new List<PositionInfo>();
        }
        // When the step queue is empty, it is refilled from the waypoint batch: a smooth spline
        // through the waypoints is sampled into closely spaced steps.
        if (movelist.Count == 0)
        {
            if (waypoint == null)
            {
                waypoint = new List<PositionInfo>();
            }
            if (waypoint.Count < 1)
            {
                return false;
            }
            // The current position becomes the first spline node when it differs from the first
            // waypoint. When it already equals it, a single waypoint means there is nowhere to go.
            if (waypoint[0].pos != m_Transform.position)
            {
                addsplinenode(m_Transform.position);
            }
            else if (waypoint.Count < 2)
            {
                return false;
            }
            Spline spline = this.GetComponent<Spline>();
            for (int i = 0; i < waypoint.Count; i++)
            {
                addsplinenode(waypoint[i].pos);
            }
            spline.UpdateSpline();
            // Speed is reset to 4 here, replacing whatever CalcAbility set, so the sampling and
            // the stepping below both use 4 units per second.
            this.m_speed = 4;
            float startlength = 0;
            // delta is the spline length divided by speed, and the spline is sampled from
            // parameter delta down toward 0 in twentieths of delta. For a length of 8, delta is 2
            // and the steps are 0.1, so samples fall at 2.0, 1.9 and so on down to about 0.1, with
            // float accumulation possibly adding one more. A zero-length spline skips the loop
            // entirely.
            float delta = spline.Length / m_speed;
            for (; startlength < delta; startlength += delta / 20f)
            {
                float length = Mathf.Clamp(delta - startlength, 0, delta);
                Vector3 pos = spline.GetPositionOnSpline(length);
                movelist.Add(new PositionInfo((int)Action.Idle, pos, 0, 1));
            }
            // The sample at parameter 0 is always appended as the final step, and it carries the
            // last waypoint's action and angle.
            float length2 = Mathf.Clamp(0, 0, delta);
            Vector3 pos2 = spline.GetPositionOnSpline(length2);
            movelist.Add(new PositionInfo((int)Action.Idle, pos2, 0, 1));
            // The temporary nodes are destroyed and the list is cleared so the next batch starts
            // with an empty spline.
            foreach (SplineNode node in spline.splineNodesArray)
            {
                Destroy(node.gameObject);
            }
            spline.splineNodesArray.Clear();
            movelist[movelist.Count - 1].action = waypoint[waypoint.Count - 1].action;
            movelist[movelist.Count - 1].angle = waypoint[waypoint.Count - 1].angle;
            waypoint.Clear();
            if (movelist.Count == 0)
            {
                return false;
            }
        }
        SetAction(Action.Move);
        // dir points from the target to the current position, with the height taken from the
        // target so that only horizontal distance counts. One frame's step is m_speed times
        // deltaTime.
        Vector3 dir = new Vector3(m_Transform.position.x, movelist[0].pos.y, m_Transform.position.z) - movelist[0].pos;
        float distance = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
        float msdelta = Time.deltaTime;
        float msm = m_speed * msdelta;
        Vector3 pp = m_Transform.position;
        if (distance >= m_speed * msdelta)
        {
            m_Transform.position = m_Transform.position - (dir.normalized * msm);
            Quaternion qq;
            qq = new Quaternion();
            // Yaw is -atan2(z, x) minus 90 degrees of that target-to-self vector. For dir (1, 0,
            // 0), meaning the target lies toward -x, the yaw is -90, so the character faces -x
            // while moving toward the target.
            qq.eulerAngles = new Vector3(0, -Mathf.Atan2(dir.normalized.z, dir.normalized.x) * Mathf.Rad2Deg - 90, 0);
            transform.localRotation = qq;
            return true;
        }
        else
        {
            // If the target is within one step, the reached entries are removed until one lies
            // farther than a step, and the character takes a step toward it. The facing is not
            // updated in this branch, and the queue may end up empty.
            while (movelist.Count > 0)
            {
                dir = new Vector3(m_Transform.position.x, movelist[0].pos.y, m_Transform.position.z) - movelist[0].pos;
                distance = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
                if (distance >= m_speed * msdelta)
                {
                    m_Transform.position = m_Transform.position - (dir.normalized * msm);
                    break;
                }
                movelist.RemoveAt(0);
            }
        }
        return true;
    }

    public void OnReturnCamera(string param)
    {
    }

    public void OnFocusOnZoom(string parameta)
    {
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
        {
            return;
        }
        if (gamemanager.Instance.IsTown())
        {
            return;
        }
        char[] change = new char[] { ',' };
        string[] param = parameta.Split(change, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Attaches an equipment object that the caller has already instantiated, using the same bone
    /// rebinding as ChangeParts. It first destroys whatever the slot held. With null data, the slot
    /// is only cleared and both code arrays keep their old values.
    /// </summary>
    public void Equip(Item.Parts type, int itemCode, GameObject data)
    {
        List<GameObject> changedparts = null;
        if (_currentPart.TryGetValue(type, out changedparts))
        {
            for (int i = 0; i < changedparts.Count; i++)
            {
                UnityEngine.Object.Destroy(changedparts[i]);
            }
            _currentPart.Remove(type);
        }
        if (data == null)
        {
            return;
        }
        // Both arrays receive the code so that a later LoadParts sees no difference for this slot
        // and leaves it alone.
        parts[(int)type] = itemCode;
        changepartsarray[(int)type] = itemCode;
        data.transform.position = transform.position;
        data.transform.localRotation = transform.localRotation;
        // Only the root of data is moved to the Player layer, and that root is destroyed below;
        // the renderers keep whatever layer their objects already had.
        data.layer = LayerMask.NameToLayer("Player");
        SkinnedMeshRenderer[] skinmesh = data.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] mesh = data.GetComponentsInChildren<MeshRenderer>();
        changedparts = new List<GameObject>();
        foreach (MeshRenderer meshchild in mesh)
        {
            Transform meshparent = BiUtil.FindChild(this.transform, meshchild.transform.parent.name);
            Vector3 localposition = meshchild.transform.localPosition;
            Vector3 rotation = meshchild.transform.localRotation.eulerAngles;
            if (meshparent == null)
            {
                meshchild.transform.parent = this.transform;
            }
            else
            {
                meshchild.transform.parent = meshparent;
                meshchild.transform.localPosition = localposition;
                meshchild.transform.localScale = new Vector3(1f, 1f, 1f);
                Quaternion q = Quaternion.Euler(rotation);
                meshchild.transform.localRotation = q;
            }
            changedparts.Add(meshchild.gameObject);
        }
        foreach (SkinnedMeshRenderer skinmeshchild in skinmesh)
        {
            skinmeshchild.transform.parent = this.gameObject.transform;
            List<Transform> bonelist = new List<Transform>();
            Transform rootBone = BiUtil.FindChild(this.transform, skinmeshchild.rootBone.name);
            foreach (Transform bone in skinmeshchild.bones)
            {
                bonelist.Add(BiUtil.FindChild(transform, bone.name));
            }
            skinmeshchild.bones = bonelist.ToArray();
            skinmeshchild.rootBone = rootBone;
            skinmeshchild.updateWhenOffscreen = true;
            skinmeshchild.useLightProbes = true;
            changedparts.Add(skinmeshchild.transform.gameObject);
        }
        Destroy(data);
        _currentPart.Add(type, changedparts);
    }

    /// <summary>
    /// Clears bPartLoadEnd and starts LoadParts; listeners should wait for onLoadComplete or
    /// bPartLoadEnd before using the new parts.
    /// </summary>
    public void Load(bool isLoadDataUpdate = false)
    {
        bPartLoadEnd = false;
        StartCoroutine(LoadParts(isLoadDataUpdate));
    }

    /// <summary>
    /// Destroys a slot's attached objects and forgets the slot. Does nothing if the slot holds
    /// nothing.
    /// </summary>
    private void DetachEquip(Item.Parts type)
    {
        List<GameObject> changedparts = new List<GameObject>();
        if (_currentPart.TryGetValue(type, out changedparts))
        {
            for (int i = 0; i < changedparts.Count; i++)
            {
                UnityEngine.Object.Destroy(changedparts[i]);
            }
            _currentPart.Remove(type);
        }
    }

    /// <summary>
    /// Walks the eight slots in order and brings each one to its requested item. Because each
    /// ChangeParts is awaited, the slots load one after another, and LoadingComplete runs only
    /// after the last one.
    /// </summary>
    private IEnumerator LoadParts(bool isLoadDataUpdate)
    {
        int pindex = 0;
        while (pindex < parts.Length)
        {
            // Unset slots fall back to the default item, except BACK and ARROW, which stay at -1
            // and so end up empty.
            if (pindex != (int)Item.Parts.BACK 
                && pindex != (int)Item.Parts.ARROW 
                && changepartsarray[pindex] == -1
                )
            {
                changepartsarray[pindex] = 0;
            }
            if (changepartsarray[pindex] == 0)
            {
                // Default items are stored eight per job: job 2, slot 3 reads entry 3 + (2 - 1) *
                // 8 = 11.
                changepartsarray[pindex] = gamemanager.Instance.m_defaultcustomlists[pindex + ((int)player - 1) * 8];
            }
            if (parts[pindex] != changepartsarray[pindex])
            {
                // A code missing from the item table, including -1, is recorded and leaves the
                // slot empty, without loading anything.
                if (!gamemanager.Instance.itemlist.ContainsKey(changepartsarray[pindex]))
                {
                    parts[pindex] = changepartsarray[pindex];
                    DetachEquip((Item.Parts)pindex);
                }
                else
                {
                    Item item = gamemanager.Instance.itemlist[changepartsarray[pindex]];
                    //캐릭터 교체시 동일부위 아이템이 이전아이템 일때만 이전 아이템 제거(캐릭터 교체전 장착한 아이템을 캐릭터 교체후 바로 장착 하였을때 의도하지 않은 오브젝트 제거됨);
                    if (isLoadDataUpdate)
                    { 
                        // During a data-update load, the cached object of the item being replaced
                        // is released by its mesh name before the new item loads.
                        if (gamemanager.Instance.itemlist.ContainsKey(parts[pindex]))
                        {
                            Item prevItem = gamemanager.Instance.itemlist[parts[pindex]];
                            BiSingleton<LoadingMgr>.Instance.RemoveSaveOBJ(prevItem.meshfilename);
                        }
                    }

                    parts[pindex] = changepartsarray[pindex];
                    yield return StartCoroutine(ChangeParts((Item.Parts)pindex, item, isLoadDataUpdate));
                }
            }
            pindex++;
        }
        LoadingComplete();
    }

    /// <summary>
    /// Runs after every slot is processed. It collects the weapon trails from the new parts, marks
    /// loading as done, recalculates stats, and then fires both callbacks; the second callback
    /// receives the job as an int.
    /// </summary>
    protected virtual void LoadingComplete()
    {
        m_Trails = GetComponentsInChildren<MeleeWeaponTrail>();
        
        bPartLoadEnd = true;
        CalcAbility();
        if (onLoadComplete != null)
        {
            onLoadComplete();
        }
        if (onLoadComplete2 != null)
        {
            onLoadComplete2((int)player);
        }
    }

    /// <summary>
    /// Starts a NavMesh walk to pos that Update follows corner by corner. If the path has no
    /// corners, the next Update places the character directly on pos and switches to Idle.
    /// </summary>
    public void setmoveto(Vector3 pos)
    {
        movetoflag = true;
        playermoveto = pos;
        _path = new NavMeshPath();
        _pathcount = 0;
        NavMesh.CalculatePath(transform.position, playermoveto, 255, _path);
        _pathcount = 0;
    }

    /// <summary>
    /// Snaps the character's height to the GROUND layer under it, using a line cast from 30 units
    /// above to 30 units below. At y = 5 that covers heights 35 down to -25. With no hit, the
    /// position is left unchanged.
    /// </summary>
    public void landcheck()
    {
        LayerMask le = (LayerMask)(1 << LayerMask.NameToLayer("GROUND"));
        RaycastHit hit;
        hit = new RaycastHit();
        if (Physics.Linecast(transform.position + new Vector3(0f, 30f, 0f), transform.position + new Vector3(0f, -30f, 0f), out hit, le) == true)
        {
            transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
        }
    }


    public Vector3 ClosestEdge
    {
        get { return m_vClosestEdge; }
        set { this.m_vClosestEdge = value; }
    }

    /// <summary>
    /// Per-frame driver. In Lobbyfree it does nothing. During a running dungeon it handles death at
    /// zero HP and recovery back onto the NavMesh, and then ticks the attack delay, the skill
    /// slow-motion and the passive recovery. After that exactly one movement mode runs: auto-play
    /// ground snap, the NavMesh walk, the waypoint queue, or the gamepad.
    /// </summary>
    public void Update()
    {
        if (m_action == Action.Lobbyfree)
        {
            return;
        }
        if (DungeonManager.m_eGameState == E_GAME_STATE.Ing)
        {
            if (!IsActorState(E_ACTOR_STATE.Death))
            {
                // HP can reach zero without a hit, for example through regeneration drain or buff
                // damage, so death is also checked here while the actor is not yet dead.
                if (m_hp <= 0)
                {
                    SetAction(Actor.Action.Die);
                    return;
                }
            }
            CheckOutNavigation();
        }

        m_AttackDelay -= Time.deltaTime;
        if (m_AttackDelay < 0.0f)
        {
            m_AttackDelay = 0.0f;
        }
        // When a basic attack finishes, the cooldown is rebuilt as base minus base times attack
        // speed. With a base of 1.0 and an attack speed of 0.2, the delay is 0.8 seconds.
        if (m_action != Action.Attack1 && m_action != Action.Attack2 && m_bEndAttack == true)
        {
            m_bEndAttack = false;
            float fAttackSpeedRate = 0.0f;
            fAttackSpeedRate = m_AttackDelayBase * m_AttackSpeed;
            m_AttackDelay = m_AttackDelayBase - fAttackSpeedRate;
        }
        CheckSkill();
        UpdatePassive();

        // When auto-play is active and the stick is idle, the auto-play component moves the
        // character, and only the ground snap runs here.
        if (gamemanager.Instance.padaxis == Vector2.zero && GetComponent<AutoPlay>() != null && GetComponent<AutoPlay>().isActive == true)
        {
            landcheck();
            return;
        }
        if (m_enablecontrol == false)
        {
            if (movetoflag == true)
            {
                // Past the last corner, the character is placed exactly on the target and set to
                // Idle.
                if (_pathcount >= _path.corners.Length)
                {
                    transform.position = playermoveto;
                    SetAction(Action.Idle);
                    movetoflag = false;
                    return;
                }
                // The character turns toward the current corner with a slerp factor of 2 times
                // deltaTime, is flattened to pure yaw, and moves at full speed toward the corner.
                // The corner counts as reached within 0.2 units of 3D distance.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_path.corners[_pathcount] - transform.position), 2 * Time.deltaTime);
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                float dx = _path.corners[_pathcount].x - transform.position.x;
                float dy = _path.corners[_pathcount].y - transform.position.y;
                float dz = _path.corners[_pathcount].z - transform.position.z;
                float l = Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
                Vector3 MoveVec = (_path.corners[_pathcount] - transform.position);
                MoveVec.Normalize();
                BiUtil.MoveTo(this.gameObject, MoveVec, m_speed);
                if (l < 0.2f)
                {
                    _pathcount += 1;
                }
                landcheck();
                return;
            }
            Vector3 old = m_Transform.position;
            if (moveprocess_iocp() == false)
            {
                // With no queued movement, a nonzero lastaction keeps the character gliding
                // forward at 20% speed: at speed 4 and 60 fps that is about 0.013 units per frame.
                if (lastaction != 0)
                {
                    float delta = Time.deltaTime;
                    float distance = m_speed * delta * 0.2f;
                    Vector3 dir = new Vector3(0f, 0f, distance);
                    dir = transform.localRotation * dir;
                    m_Transform.position = m_Transform.position + dir;
                }
                else
                {
                    // Without queued movement the character is set to Idle, unless an AI component
                    // is present to choose its action.
                    if (GetComponent<PetAI2>() == null && GetComponent<PlayerAI2>() == null)
                    {
                        SetAction(Action.Idle);
                    }
                }
            }
            Vector3 mpos = m_Transform.position - old;
            float maginute = Mathf.Sqrt(mpos.x * mpos.x + mpos.y * mpos.y + mpos.z * mpos.z);
            landcheck();
        }
        else
        {
            landcheck();
            // The gamepad path needs a CharacterController, and it is skipped while PetAI2 drives
            // the object.
            if (GetComponent<CharacterController>() == null)
            {
                return;
            }
            if (m_enablecontrol == true)
            {
                if (GetComponent<PetAI2>() == null)
                {
                    processmoving();
                }
            }
        }
    }

    public virtual void onDameage()
    { 
    }

    //피격 이동 
    public virtual void beginKnockDown()
    {
        SetAction(Action.knockDown);
    }

    /// <summary>
    /// Slides the character backward each frame by knockbackdistance times deltaTime and halves the
    /// distance each frame, so the slide stops quickly (4, 2, 1, and so on). The character returns
    /// to Idle once the animation stops.
    /// </summary>
    public virtual void updateKnockDown()
    {
        if (isKnockback)
        {
            float fKnockDelta = knockbackdistance * Time.deltaTime;
            BiUtil.MoveTo(this.gameObject, -transform.forward.normalized * fKnockDelta);
            knockbackdistance *= 0.5f;
        }
        if (this.animControler.isPlaying == false)
        {
            SetAction(Action.Idle);
        }
    }

    public virtual void beginKnockBack()
    {
        SetAction(Action.knockBack);
    }
    /// <summary>
    /// Same backward slide as the knock-down, but it decays by 0.9 per frame, so after 10 frames
    /// about 35% of the starting distance remains.
    /// </summary>
    public virtual void updateKnockBack()
    {
        float fKnockDelta = knockbackdistance * Time.deltaTime;
        BiUtil.MoveTo(this.gameObject, -transform.forward.normalized * fKnockDelta);
        knockbackdistance *= 0.9f;
        if (this.animControler.isPlaying == false)
        {
            SetAction(Action.Idle);
        }
    }

    public virtual void beginDameage()
    {
    }

    /// <summary>
    /// Resolves a basic-attack hit. The dodge roll comes first, so a dodge shows Miss even when the
    /// target is immune. Then immunity states, a finished game, dying or zero HP end processing.
    /// Otherwise it applies the attacker's on-hit passives, randomises and level-scales the damage,
    /// subtracts it, and decides on death, stun or knock-down. goAttacker must be non-null, because
    /// it is dereferenced before any null test.
    /// </summary>
    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
    {
        bool bDodge = checkDodge(goAttacker);
        if (bDodge == true)
        {
            ShowMiss();
            return;
        }

        if (IsActorState(E_ACTOR_STATE.NoDamage) == true)
        {
            return;
        }
        if (IsActorState(E_ACTOR_STATE.invisible) == true)
        {
            return;
        }
        if (IsActorState(E_ACTOR_STATE.Death) == true)
        {
            return;
        }
        if (DungeonManager.m_eGameState > E_GAME_STATE.End)
        {
            return;
        }
        if (m_action == Action.Die)
        {
            return;
        }

        if (m_hp <= 0)
        {
            return;
        }

        if (fDamage < 0)
        {
            fDamage = 0;
        }

        // A berserker gains 5 MP for each hit taken; SetAddMp clamps the result to full MP.
        if (player == gamemanager.Job_Type.IS_JOB_BERSERKER)
        {
            SetAddMp(5);
        }
        if (goAttacker.GetComponent<Enemy>() != null)
        {
            if (goAttacker.GetComponent<Enemy>().IsPassive(E_MONSTER_PASSIVE.AddTargetFearCaseBaseAttack))
            {
                MonsterPassiveSkillData monsterPassive = goAttacker.GetComponent<Enemy>().GetPassiveSkill(E_MONSTER_PASSIVE.AddTargetFearCaseBaseAttack);
                m_feardamage += monsterPassive.BuffValue;
            }
            if (goAttacker.GetComponent<Enemy>().IsPassive(E_MONSTER_PASSIVE.AddTargetPoisonCaseBaseAttack))
            {
                MonsterPassiveSkillData monsterPassive = goAttacker.GetComponent<Enemy>().GetPassiveSkill(E_MONSTER_PASSIVE.AddTargetPoisonCaseBaseAttack);
                m_Poisondamage += monsterPassive.BuffValue;
            }
            if (goAttacker.GetComponent<Enemy>().IsPassive(E_MONSTER_PASSIVE.AddTargetStunCaseBaseAttack))
            {
                MonsterPassiveSkillData monsterPassive = goAttacker.GetComponent<Enemy>().GetPassiveSkill(E_MONSTER_PASSIVE.AddTargetStunCaseBaseAttack);
                m_stundameage += monsterPassive.BuffValue;
            }
            // The defence debuff from the attacker's passive is applied as a Defence-type buff on
            // this player for BuffTime seconds. SetBuffStatus recalculates abilities at once, so
            // the reduction takes effect from the next hit.
            if (goAttacker.GetComponent<Enemy>().IsPassive(E_MONSTER_PASSIVE.DecTargetDefenceCaseBaseAttack))
            {
                MonsterPassiveSkillData monsterPassive = goAttacker.GetComponent<Enemy>().GetPassiveSkill(E_MONSTER_PASSIVE.DecTargetDefenceCaseBaseAttack);
                BUFF_STATUS buff = new BUFF_STATUS();
                buff.nSkillID = monsterPassive.id;
                buff.goAttacker = gameObject;
                buff.fLifeTime = monsterPassive.BuffTime;
                buff.fSkillVal = monsterPassive.BuffValue;
                buff.fGapTime = 1f;
                buff.fBaseLifeTime = monsterPassive.BuffTime;
                buff.eDamageType = (E_DAMAGE_TYPE)monsterPassive.DamageType;
                buff.eType = E_BUFF_TYPE.Defence;
                SetBuffStatus(buff, null, E_BUFF_POS.None);
            }
        }
        m_vAttackerForward = goAttacker.transform.forward;
        if (goAttacker.GetComponent<Actor>() != null)
        {
            // Knockback distance is the attacker's m_KnockDist minus this character's table
            // weight. Non-actor attackers cause no knockback.
            m_AttackerKnockDist = goAttacker.GetComponent<Actor>().m_KnockDist - m_CharStatusData.Weight;
            m_Downdameage += goAttacker.GetComponent<Actor>().m_DownPw;
        }
        else
        {
            m_AttackerKnockDist = 0;
        }


        DamageEffect(bCritical, goAttacker.transform.position);
        // The random spread only lowers damage, by up to 20%, so a 100-point hit lands between 80
        // and 100 before level scaling.
        float fRandomDamage = UnityEngine.Random.Range(-fDamage * 0.2f, 0.0f);
        fDamage += fRandomDamage;

        if (goAttacker.GetComponent<Actor>() != null)
        {
            // Each level the attacker has above the target adds 5%, capped at plus or minus 80%.
            // Attacker level 12 against level 10 gives +10%, so 90 becomes 99.
            float fLevelGap = (goAttacker.GetComponent<Actor>().m_Level - m_Level) * 5;
            if (fLevelGap > 80.0f)
                fLevelGap = 80.0f;
            else if (fLevelGap < -80.0f)
                fLevelGap = -80.0f;
            fDamage += (fDamage * fLevelGap * 0.01f);
        }
        // Blue-team characters show ordinary hits with the damage number style and other teams
        // with the default style; critical hits use the same style on both teams.
        if (m_eTeam == E_TEAM.Blue)
        {
            if (bCritical == true)
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.DemageType);
            }
        }
        else
        {
            if (bCritical == true)
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(bCritical, fDamage, putnum.PutnumType.Default);
            }
        }

        m_hp -= fDamage;
        gamemanager.Instance.UpdateStatsData(fDamage, goAttacker);
        // In sandbag test mode, HP is refilled right after each hit and the hit is logged with
        // source type 0 (base attack).
        if (TestManager.Instance.m_SandBag)
        {
            m_hp = m_fullhp;
            TestManager.Instance.AddSandbagData(fDamage, goAttacker, false, 0);
        }
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
        {
            gamemanager.Instance.m_WorldBossAttDamage += (int)fDamage;
        }
       
        // Tutorial steps 3 and 13 keep any player at 1 HP; step 14 does so only for Blue-team
        // characters.
        if (TutorialManager.Instance.bTutorialMode)
        {
            if (TutorialManager.Instance.Step == 3 || TutorialManager.Instance.Step == 13)
            {
                if (m_hp <= 0)
                {
                    m_hp = 1;
                }
            }
            else if (TutorialManager.Instance.Step == 14)
            {
                if (m_eTeam == E_TEAM.Blue)
                {
                    if (m_hp <= 0)
                    {
                        m_hp = 1;
                    }
                }
            }
        }
        // Under 10% HP, with the shared cooldown expired, each owned low-HP passive grants a buff:
        // 1000 full HP and 90 current HP gives 0.09, which qualifies. Both passives can fire on
        // the same hit, because the cooldown is checked only once before either one.
        if (m_IncAllDamageCaseDownHpTime < 0f
            && (m_hp / m_fullhp) <= 0.1f)
        {
            if (IsPassive(E_PASSIVE_SKILL.DecAllDamageCaseDownHp))
            {
                PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.DecAllDamageCaseDownHp);
                float v1 = chck.addvalue;
                BUFF_STATUS buff = new BUFF_STATUS();
                buff.goAttacker = gameObject;
                // A DamagePercent buff feeds the incoming-damage percentage step in GetDamageCalc;
                // it lasts 5 seconds.
                buff.eType = E_BUFF_TYPE.DamagePercent;
                buff.fLifeTime = 5f;
                buff.fSkillVal = v1;
                buff.fGapTime = 1f;
                buff.fBaseLifeTime = buff.fLifeTime;
                SetBuffStatus(buff, null, E_BUFF_POS.None);
                m_IncAllDamageCaseDownHpTime = 60f;
            }
            if (IsPassive(E_PASSIVE_SKILL.IncAllDamageCaseDownHp))
            {
                PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IncAllDamageCaseDownHp);
                float v1 = chck.addvalue;
                BUFF_STATUS buff = new BUFF_STATUS();
                buff.goAttacker = gameObject;
                // WeaponDamage buffs add their value to weapon damage in CalcAbility; this one
                // lasts 10 seconds.
                buff.eType = E_BUFF_TYPE.WeaponDamage;
                buff.fLifeTime = 10f;
                buff.fSkillVal = v1;
                buff.fGapTime = 1f;
                buff.fBaseLifeTime = buff.fLifeTime;
                SetBuffStatus(buff, null, E_BUFF_POS.None);
                m_IncAllDamageCaseDownHpTime = 60f;
            }
        }
        if (this == gamemanager.Instance.LocalFriendPlayer)
        {
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.Friend);
        }
        else
        {
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.player);
        }

        // Life steal on the attacker side: a player attacker with a fraction of 0.05 who deals 200
        // damage regains 10 HP, capped at full, and only while that attacker is still alive.
        if (goAttacker.GetComponent<Player>() != null)
        {
            if (goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit > 0)
            {
                float fHPUP = fDamage * goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit;
                if (goAttacker.GetComponent<Player>().m_hp > 0f && goAttacker.GetComponent<Player>().IsActorState(E_ACTOR_STATE.Death) == false)
                {
                    goAttacker.GetComponent<Player>().m_hp += fHPUP;
                    if (goAttacker.GetComponent<Player>().m_hp > goAttacker.GetComponent<Player>().m_fullhp)
                    {
                        goAttacker.GetComponent<Player>().m_hp = goAttacker.GetComponent<Player>().m_fullhp;
                    }
                    goAttacker.GetComponent<Player>().RefreshUIHp();
                    goAttacker.GetComponent<Player>().CreateHud(fHPUP, putnum.PutnumType.HealType);
                }
            }
        }
        // On a lethal hit, the attacker is told about the kill, and each KillDecCoolTime buff on
        // this player makes the pet that cast it re-enable that skill with the buff value. The
        // buff's goAttacker must carry a Pet component.
        if (m_hp <= 0.0f)
        {
            if (goAttacker != null && goAttacker.GetComponent<Actor>() != null)
            {
                goAttacker.GetComponent<Actor>().onTargetKill();
            }

            for (int i = 0; i < m_LstBuff.Count; i++)
            {
                if (m_LstBuff[i].eType == E_BUFF_TYPE.KillDecCoolTime)
                {
                    m_LstBuff[i].goAttacker.GetComponent<Pet>().SetSkillEnable(m_LstBuff[i].nSkillID, m_LstBuff[i].fSkillVal);
                }
            }
            SetAction(Action.Die);
            return;
        }


        // Stun and knock-down meters fire when they reach their thresholds, and each resets its
        // meter. Stun is checked first and returns, so a single hit triggers at most one of them.
        // A time of 0 makes UpdateState use the stun01 animation length.
        if (m_stundameage != 0f && m_stundameage >= m_stunP)
        {
            m_stundameage = 0f;
            UpdateState(E_ADD_EFFECT.Stun, 0f);
            return;
        }
        if (m_Downdameage != 0f && m_Downdameage >= m_DownP)
        {
            m_Downdameage = 0f;
            beginKnockDown();
            return;
        }
        // The AI components are told about the hit only in AI test mode.
        if (TestManager.Instance.AITest)
        {
            if (GetComponent<PetAI2>() != null)
            {
                GetComponent<PetAI2>().OnDamage(goAttacker);
            }
            if (GetComponent<PlayerAI2>() != null)
            {
                GetComponent<PlayerAI2>().OnDamage(goAttacker);
            }
        }
    }

    /// <summary>
    /// Resolves a skill hit. It has the same immunity gates as OnDamage and also ignores hits on
    /// the shooter itself. It applies the shooter's low-HP damage buffs, a symmetric random spread
    /// and level scaling, then triggers on-hit effects, subtracts HP, and accumulates stun and
    /// fear. The shooter must carry an Actor component, because it is read without a check.
    /// </summary>
    public override void OnSkillDameage(SkillDamageInfo cSkillDamageInfo, bool useeffect = true, bool useShake = true)
    {
        if (IsActorState(E_ACTOR_STATE.Death) == true)
        {
            return;
        }
        
        if (DungeonManager.m_eGameState > E_GAME_STATE.End)
        {
            return;
        }

        if (IsActorState(E_ACTOR_STATE.NoDamage) == true)
        {
            return;
        }
        if (IsActorState(E_ACTOR_STATE.invisible) == true)
        {
            return;
        }

        if (cSkillDamageInfo == null)
        {
            return;
        }

        if (this.gameObject == cSkillDamageInfo.goShotter)
        {
            return;
        }

        if (m_hp <= 0)
        {
            return;
        }

        if (m_action == Action.Die)
        {
			// 사망하여 데미지 무시됨
            return;
        }
        m_Attacker = cSkillDamageInfo.goShotter;
        m_vAttackerForward = cSkillDamageInfo.AttackerForward;
        // Knockback distance is the skill's distance minus this character's weight, floored at
        // zero and doubled: a distance of 3 against weight 1 gives 4.
        knockbackdistance = Mathf.Max(cSkillDamageInfo.KnockBackDist - m_Wgt, 0f) * 2;

        // 계산된 데미지
        float fDamage = cSkillDamageInfo.Damage;

        if (fDamage < 0)
        {
            fDamage = 0;
        }
        float fNoDamagePlus = 0;
        // Each TargetHpPercentAddDamage buff on the shooter adds its value as a percent while this
        // target is below half HP. Buffs of 10 and 15 turn 100 damage into 125.
        for (int i = 0; i < cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff.Count; i++)
        {
            if (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff[i].eType == E_BUFF_TYPE.TargetHpPercentAddDamage
                && m_hp /m_fullhp < 0.5)
            {
                fNoDamagePlus += cSkillDamageInfo.goShotter.GetComponent<Actor>().m_LstBuff[i].fSkillVal;
            }
        }
        if (fNoDamagePlus > 0)
        {
            fDamage += (fDamage * fNoDamagePlus * 0.01f);
        }
        //스킬 데미지 랜덤값 적용
        float fRandomDamage = UnityEngine.Random.Range((fDamage * -0.1f), fDamage * 0.1f);
        fDamage += fRandomDamage;

        //레벌차이에 대한 데미지 처리
        float fLevelGap = (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_Level - m_Level) * 5;
        if (fLevelGap > 80.0f)
            fLevelGap = 80.0f;
        else if (fLevelGap < -80.0f)
            fLevelGap = -80.0f;
        fDamage += (fDamage * fLevelGap * 0.01f);

        // The buff and recovery checks run before HP is subtracted, and same-team shooters also
        // trigger the skill's recovery effects on this target.
        CheckBuff(cSkillDamageInfo);

        if (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam == m_eTeam)
        {
            CheckRecoverySkill(cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
        }
        // The on-hit and on-kill skill checks receive the final rolled damage, which is the same
        // value subtracted from HP below.
        CheckSkillByHit(fDamage, cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);
        CheckSkillByKill(fDamage, cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);
        if (useeffect)
        {
            DamageEffectBySkillType(cSkillDamageInfo.DamageType);
        }

        if (m_eTeam == E_TEAM.Blue)
        {
            if (cSkillDamageInfo.bCritical == true)
            {
                DamageHud(cSkillDamageInfo.bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(cSkillDamageInfo.bCritical, fDamage, putnum.PutnumType.DemageType);
            }
        }
        else
        {
            if (cSkillDamageInfo.bCritical == true)
            {
                DamageHud(cSkillDamageInfo.bCritical, fDamage, putnum.PutnumType.CriticalSkillHitType);
            }
            else
            {
                DamageHud(cSkillDamageInfo.bCritical, fDamage, putnum.PutnumType.Default);
            }
        }

        m_hp -= fDamage;
        gamemanager.Instance.UpdateStatsData(fDamage, cSkillDamageInfo.goShotter);
        if (TestManager.Instance.m_SandBag)
        {
            m_hp = m_fullhp;
            TestManager.Instance.AddSandbagData(fDamage, cSkillDamageInfo.goShotter, false, 1);
        }
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
        {
            gamemanager.Instance.m_WorldBossAttDamage += (int)fDamage;
        }

        // The hit reaction starts before the death check, so a lethal hit briefly enters knockBack
        // and is then replaced by Die.
        if (cSkillDamageInfo.bDamageMotion == true)
        {
            beginKnockBack();
        }
        if (TutorialManager.Instance.bTutorialMode)
        {
            if (TutorialManager.Instance.Step == 3 || TutorialManager.Instance.Step == 13)
            {
                if (m_hp <= 0)
                {
                    m_hp = 1;
                }
            }
            else if (TutorialManager.Instance.Step == 14)
            {
                if (m_eTeam == E_TEAM.Blue)
                {
                    if (m_hp <= 0)
                    {
                        m_hp = 1;
                    }
                }
            }
        }
        if (this == gamemanager.Instance.LocalFriendPlayer)
        {
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.Friend);
        }
        else
        {
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.player);
        }

        // This path goes straight to Die, without the kill notification and pet cooldown handling
        // that OnDamage performs.
        if (m_hp <= 0f)
        {
            SetAction(Action.Die);
            return;
        }

        // Levitation starts immediately with the skill's power, while stun and fear only add to
        // meters. Both meters can fire on the same hit; fear is applied second, so its action
        // replaces the stun action.
        if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Levitation)
        {
            UpdateState(E_ADD_EFFECT.Levitation, cSkillDamageInfo.AddEffectPower);
        }
        else if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Stun)
        {
            m_stundameage += cSkillDamageInfo.AddEffectValue;
        }
        else if (cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Fear)
        {
            m_feardamage += cSkillDamageInfo.AddEffectValue;
        }
        if (m_stundameage != 0f && m_stundameage >= m_stunP)
        {
            m_stundameage = 0f;
            UpdateState(E_ADD_EFFECT.Stun, cSkillDamageInfo.AddEffectPower);
        }

        if (m_feardamage != 0f && m_feardamage >= m_fearP)
        {
            m_feardamage = 0f;
            UpdateState(E_ADD_EFFECT.Fear, cSkillDamageInfo.AddEffectPower);
        }
    }

    /// <summary>
    /// Enters a timed crowd-control state and schedules the return to Idle. Fear picks a random
    /// ground direction with each axis between -7 and 7. Levitation stores the power as a vertical
    /// speed and uses a fixed 0.5-second duration. A time of 0 is replaced by the length of the
    /// chosen animation.
    /// </summary>
    protected void UpdateState(E_ADD_EFFECT type, float time)
    {
        string anim = string.Empty;
        switch (type)
        {
            case E_ADD_EFFECT.Stun:
                anim = "stun01";
                SetAction(Action.Stun);
                break;
            case E_ADD_EFFECT.Fear:
                SetAction(Action.Fear);
                m_StateMoveDir = new Vector3(UnityEngine.Random.Range(-7f, 7f), 0, UnityEngine.Random.Range(-7f, 7f));
                break;
            case E_ADD_EFFECT.Levitation:
                m_StateMoveDir = new Vector3(0, time, 0);
                time = 0.5f;
                SetAction(Action.Levitation);
                break;
        }

        if (time == 0)
        {
            time = this.animControler.GetAnimationLength(anim);
        }
        m_StateActionTime = 0f;
        // The string-based coroutine form is needed so that StopCoroutine can cancel an earlier
        // end timer; otherwise an old timer could end the new state early.
        StopCoroutine("UpdateStateEnd");
        StartCoroutine("UpdateStateEnd", time);
    }

    /// <summary>
    /// Per-frame fear movement: the character runs along m_StateMoveDir and turns toward it with a
    /// slerp factor of deltaTime. The vector shrinks by a factor of 5 times deltaTime each frame,
    /// and once it falls to 0.2 or less a fresh random direction is chosen. At 60 fps, a length of
    /// 7 decays to 0.2 in roughly 40 frames.
    /// </summary>
    protected void UpdateFear()
    {
        m_StateActionTime += Time.deltaTime;
        if (m_StateMoveDir.magnitude > 0.2f)
        {
            BiUtil.MoveTo(gameObject, m_StateMoveDir * Time.deltaTime);

            Quaternion targetRot = Quaternion.identity;
            // The yaw is -atan2(z, x) plus 90 degrees of the movement vector itself: for (0, 0,
            // 1), atan2 is 90, so the yaw is 0 and the character faces +z.
            targetRot.eulerAngles = new Vector3(0, -Mathf.Atan2(m_StateMoveDir.z, m_StateMoveDir.x) * Mathf.Rad2Deg + 90, 0);
            Quaternion prevRot = transform.localRotation;
            transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, Time.deltaTime);
        }
        else
        {
            m_StateMoveDir = new Vector3(UnityEngine.Random.Range(-7f, 7f), 0, UnityEngine.Random.Range(-7f, 7f));
        }
        m_StateMoveDir = Vector3.Lerp(m_StateMoveDir, Vector3.zero, 5f * Time.deltaTime);
    }

    /// <summary>
    /// Levitation rises for the first 0.2 seconds at the stored vertical speed, so power 5 lifts
    /// the character 1 unit. It then falls at the same speed until the CharacterController reports
    /// ground, which cancels the timer and sets Idle. Otherwise the 0.5-second timer ends the
    /// state.
    /// </summary>
    protected void UpdateLevitation()
    {
        m_StateActionTime += Time.deltaTime;
        if (m_StateActionTime < 0.2f)
        {
            BiUtil.MoveTo(gameObject, m_StateMoveDir * Time.deltaTime);
        }
        else
        {
            BiUtil.MoveTo(gameObject, -m_StateMoveDir * Time.deltaTime);
            if (m_CharacterController != null && m_CharacterController.isGrounded == true)
            {
                StopCoroutine("UpdateStateEnd");
                SetAction(Action.Idle);
            }
        }
    }

    /// <summary>
    /// End timer started by UpdateState; it returns the character to Idle after the given number of
    /// seconds.
    /// </summary>
    private IEnumerator UpdateStateEnd(float time)
    {
        yield return new WaitForSeconds(time);
        SetAction(Action.Idle);
    }

    public virtual void beginAttack1()
    {

    }

    /// <summary>
    /// Rebuilds the resolved passive list from m_PassiveSkill, skipping zero entries. CalcAbility
    /// calls it before its first passive lookup.
    /// </summary>
    public void SetPassiveSkill()
    {
        ClearPassiveSkill();
        for (int i = 0; i < m_PassiveSkill.Count; i++)
        {
            if (m_PassiveSkill[i] == 0)
            {
                continue;
            }
            AddPassiveSkill(m_PassiveSkill[i]);
        }
    }

    /// <summary>
    /// Recomputes every derived stat in a fixed order: scale the packet values, apply passives,
    /// apply the job formula, apply live buffs, combine the percentages and caps, and then write
    /// the results to the Actor fields. Does nothing while m_IsCalcAbility is false. Stats are
    /// ints, so each percentage bonus to them is truncated.
    /// </summary>
    public override void CalcAbility()
    {
        if (!m_IsCalcAbility)
        {
            return;
        }
        int nLevel = m_Level;
        float fIncMoveSpeedRate = 0f;
        float fMoveSpeedPlus = 4f;
        float fAddPercentWeaponDamage = 0f;
        float fAddPercentCriticalChance = 0f;
        float fAddPercentCriticalDamage = 0f;
        float fAddPercentHpPlus = 0f;
        float fAddPercentDefense = 0f;
        float fAddPercentAttackSpeed = 0f;
        float fFullHp = 100f;
        float fFullMp = 100f;

        int fAddFire = 0;
        int fAddCold = 0;
        int fAddThunder = 0;
        int fAddPoison = 0;
        int fAddHoly = 0;
        int fAddDark = 0;
        int fAddAll = 0;
        int fStrgh = 0;
        int fDext = 0;
        int fInte = 0;
        int fVit = 0;
        float fAddWeaponDamage = 0f;
        float fAddDefense = 0f;
        float fAddMaxHp = 0f;
        float fAddCriticalChance = 0f;
        float fAddCriticaldamage = 0f;
        float fAddAttackSpeed = 0f;
        float fAddCoolTime = 0f;
        float fAddCri = 0f;
        float fAddRelief = 0f;
        float fIngnoreDef = 0f;
        float fRecoveryHp = 0f;
        float fAllstat = 0f;

        // Resistances and primary stats are integer-divided by 100, and AllStat is added to each
        // primary stat: Str 2550 with AllStat 300 gives 25 + 3 = 28.
        if (m_CharacterStatus != null)
        {
            fAddFire = m_CharacterStatus.Fre / 100;
            fAddCold = m_CharacterStatus.Ire / 100;
            fAddThunder = m_CharacterStatus.Tre / 100;
            fAddPoison = m_CharacterStatus.PoisP / 100;
            fAddHoly = m_CharacterStatus.Hre / 100;
            fAddDark = m_CharacterStatus.Dre / 100;
            fAddAll = 0;

            fAllstat = m_CharacterStatus.AllStat /  100f;
            fStrgh = m_CharacterStatus.Str / 100 + (int)fAllstat;
            fDext = m_CharacterStatus.Dex / 100 + (int)fAllstat;
            fInte = m_CharacterStatus.Int / 100 + (int)fAllstat;
            fVit = m_CharacterStatus.Vit / 100 + (int)fAllstat;

            fAddWeaponDamage += m_CharacterStatus.Atk / 100f;
            fAddMaxHp += m_CharacterStatus.HP / 100f;
            fAddDefense += m_CharacterStatus.Def / 100f;
            fAddPercentCriticalChance = m_CharacterStatus.Cri / 100f;
            fAddPercentCriticalDamage = m_CharacterStatus.CriAtk / 100f;
            fAddCri = m_CharacterStatus.Dodge / 100f;

            // Per-stat bonuses are in basis points: 28 Str with PerStr 1000 adds (int)2.8 = 2,
            // giving 30. The attack and defence bonuses are also truncated to whole numbers.
            fStrgh += (int)((float)fStrgh * m_CharacterStatus.PerStr /10000);
            fDext += (int)((float)fDext * m_CharacterStatus.PerDex / 10000);
            fInte += (int)((float)fInte * m_CharacterStatus.PerInt / 10000);
            fVit += (int)((float)fVit * m_CharacterStatus.PerVit / 10000);
            fAddWeaponDamage += (int)((float)fAddWeaponDamage * m_CharacterStatus.PerAtk / 10000);
            fAddDefense += (int)((float)fAddDefense * m_CharacterStatus.PerDef / 10000);

            // Utility rates come in ten-thousandths, so 500 means 0.05.
            fRecoveryHp = m_CharacterStatus.Recovery / 100f;
            fAddCoolTime = m_CharacterStatus.CoolDown / 100f;
            m_PosionP = m_CharacterStatus.PotionUp / 10000f;
            fIngnoreDef = m_CharacterStatus.IgnoreDef / 10000f;
            m_BloodSuckingCaseHit = m_CharacterStatus.LifeArb / 10000f;
            m_GoldUp = m_CharacterStatus.GoldUp / 10000f;
            m_ExpUP = m_CharacterStatus.ExpUp / 10000f;
            m_BossAtk = m_CharacterStatus.BossAtk / 10000f;
            m_BossDef = m_CharacterStatus.BossDef / 10000f;
            m_PCAtk = m_CharacterStatus.PCAtk / 10000f;
            m_PCDef = m_CharacterStatus.PCDef / 10000f;
        }
        SetPassiveSkill();
        if (IsPassive(E_PASSIVE_SKILL.RecoveryHp))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.RecoveryHp);
            fRecoveryHp += chck.addvalue;
        }

        if (IsPassive(E_PASSIVE_SKILL.IgnorDefence))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IgnorDefence);
            // The IgnorDefence passive is a percent, and it is turned into the same fraction scale
            // as the packet's IgnoreDef.
            fIngnoreDef += chck.addvalue * 0.01f;
        }
        
        // Stat passives add a truncated percentage of the current value, so their results depend
        // on the order of the checks: percentage bonuses apply before the per-level flat bonuses
        // below.
        if (IsPassive(E_PASSIVE_SKILL.Strength))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Strength);
            fStrgh += (int)(fStrgh * chck.addvalue * 0.01f);
        }

        if (IsPassive(E_PASSIVE_SKILL.Intelligence))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Intelligence);
            fInte += (int)(fInte * chck.addvalue * 0.01f);
        }
        if (IsPassive(E_PASSIVE_SKILL.Dexterity))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Dexterity);
            fDext += (int)(fDext * chck.addvalue * 0.01f);
        }
        if (IsPassive(E_PASSIVE_SKILL.Vitality))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Vitality);
            fVit += (int)(fVit * chck.addvalue * 0.01f);
        }
        if (IsPassive(E_PASSIVE_SKILL.Defence))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Defence);
            fAddDefense += chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.CriticalDamage))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.CriticalDamage);
            fAddCriticaldamage += (int)chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.AllResi))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.AllResi);
            fAddFire += (int)chck.addvalue;
            fAddCold += (int)chck.addvalue;
            fAddThunder += (int)chck.addvalue;
            fAddPoison += (int)chck.addvalue;
            fAddHoly += (int)chck.addvalue;
            fAddDark += (int)chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.MoveSpeed))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.MoveSpeed);
            fIncMoveSpeedRate += chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.Critical))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Critical);
            fAddCriticalChance += chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.CoolDown))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.CoolDown);
            fAddCoolTime += (int)chck.addvalue;
        }
        // Per-level passives add level times value: level 20 with value 0.5 adds 10.
        if (IsPassive(E_PASSIVE_SKILL.StrengthForLv))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.StrengthForLv);
            fStrgh += (int)(nLevel * chck.addvalue);
        }
        if (IsPassive(E_PASSIVE_SKILL.IntelligenceForLv))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IntelligenceForLv);
            fInte += (int)(nLevel * chck.addvalue);
        }
        if (IsPassive(E_PASSIVE_SKILL.DexterityForLv))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.DexterityForLv);
            fDext += (int)(nLevel * chck.addvalue);
        }
        if (IsPassive(E_PASSIVE_SKILL.VitalityForLv))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.VitalityForLv);
            fVit += (int)(nLevel * chck.addvalue);
        }
        if (IsPassive(E_PASSIVE_SKILL.BloodSuckingCaseHit))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.BloodSuckingCaseHit);
            m_BloodSuckingCaseHit += (chck.addvalue * 0.01f);
        }
        if (IsPassive(E_PASSIVE_SKILL.IncBaseAttackSpeed))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IncBaseAttackSpeed);
            fAddAttackSpeed += chck.addvalue;
        }
        // The job's main stat adds a percentage of weapon damage plus itself. A berserker with
        // weapon 100 and Str 30 gets 100 + 30 + 30 = 160. fchkrate is the HP gained per level for
        // the job, and other jobs get 0.
        float fchkrate = 0;
        if (player == gamemanager.Job_Type.IS_JOB_BERSERKER)
        {
            fAddWeaponDamage += ((fAddWeaponDamage * fStrgh) * 0.01f) + fStrgh;
            fchkrate = 90;
        }
        else if (player == gamemanager.Job_Type.IS_JOB_GUARDIAN)
        {
            fAddWeaponDamage += ((fAddWeaponDamage * fStrgh) * 0.01f) + fStrgh;
            fchkrate = 75;
        }
        else if (player == gamemanager.Job_Type.IS_JOB_MAGE)
        {
            fAddWeaponDamage += ((fAddWeaponDamage * fInte) * 0.01f) + fInte;
            fchkrate = 40;
        }
        else if (player == gamemanager.Job_Type.IS_JOB_HUNTER)
        {
            fAddWeaponDamage += ((fAddWeaponDamage * fDext) * 0.01f) + fDext;
            fchkrate = 48;
        }
        // Strength also grants 12 defence per point, and each level adds one point of weapon
        // damage.
        fAddDefense += fStrgh * 12;
        fAddWeaponDamage += nLevel;
        // Only live buffs count. Percentage stat buffs apply after the passives, so they compound
        // on the already boosted values.
        for (int k = 0; k < m_LstBuff.Count; k++)
        {
            if (m_LstBuff[k].IsLife())
            {
                switch (m_LstBuff[k].eType)
                {
                    case E_BUFF_TYPE.WeaponDamagePecent:
                        fAddPercentWeaponDamage += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.WeaponDamage:
                        fAddWeaponDamage += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.CriticalHitChance:
                        fAddCriticalChance += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.CriticalDamage:
                        fAddCriticaldamage += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.Defence:
                        fAddPercentDefense += GetBuff(E_BUFF_TYPE.Defence).fSkillVal;
                        break;
                    case E_BUFF_TYPE.Hp:
                        fAddPercentHpPlus += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.RecoveryHpPerSecond:
                        break;
                    case E_BUFF_TYPE.FireResi:
                        fAddFire += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.ColdResi:
                        fAddCold += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.ThunderResi:
                        fAddThunder += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.PoisonResi:
                        fAddPoison += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.HolyResi:
                        fAddHoly += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.DarkResi:
                        fAddDark += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.AllResi:
                        fAddAll += (int)m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.MoveSpeed:
                        fIncMoveSpeedRate += m_LstBuff[k].fSkillVal;
                        break;
                    case E_BUFF_TYPE.IncStrengh:
                        fStrgh += (int)(fStrgh * m_LstBuff[k].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.IncDexterity:
                        fDext += (int)(fDext * m_LstBuff[k].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.IncInteligence:
                        fInte += (int)(fInte * m_LstBuff[k].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.IncVitality:
                        fVit += (int)(fVit * m_LstBuff[k].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.IncStat:
                        fStrgh += (int)(fStrgh * m_LstBuff[k].fSkillVal * 0.01f);
                        fDext += (int)(fDext * m_LstBuff[k].fSkillVal * 0.01f);
                        fInte += (int)(fInte * m_LstBuff[k].fSkillVal * 0.01f);
                        fVit += (int)(fVit * m_LstBuff[k].fSkillVal * 0.01f);
                        break;
                    case E_BUFF_TYPE.AttackSpeed:     
                        fAddAttackSpeed += m_LstBuff[k].fSkillVal;
                        break;
                }
            }
        }
        // Two percentage sources combine like independent chances: 10 and 20 give 100 - 90 * 80 /
        // 100 = 28, and the base of 1 makes 29. Critical damage starts from 50, so 0 and 30 give
        // 80.
        float fMaxCriticalChance = 1f + (100f - (100f - fAddPercentCriticalChance) * (100f - fAddCriticalChance) * 0.01f);
        float fMaxCriticalDamage = 50f + (100f - (100f - fAddPercentCriticalDamage) * (100f - fAddCriticaldamage) * 0.01f);

        // Full HP is 300 + level * job rate + 50 per Vit + flat HP. A level 10 mage with 20 Vit
        // and 100 flat HP has 300 + 400 + 1000 + 100 = 1800, and Hp buffs then add their percent.
        fFullHp = 300f + (nLevel * fchkrate) + (50 * fVit) + fAddMaxHp;
        fFullHp += fFullHp * fAddPercentHpPlus * 0.01f;
        // Avoidance is Dex / 22 in integer division plus the combined dodge percentages: Dex 44
        // and Dodge 5 give 2 + 5 = 7.
        float fMaxAvoidance = (fDext / 22) + (100f - (100f - fAddCri) * (100f - fAddRelief) / 100f);

        if (IsPassive(E_PASSIVE_SKILL.DodgeRate))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.DodgeRate);
            fMaxAvoidance += chck.addvalue;
        }
        // Buff defence percentages apply before the IncDefencePecent passive, so the two multiply.
        fAddDefense += fAddDefense * fAddPercentDefense * 0.01f;

        if (IsPassive(E_PASSIVE_SKILL.Hp))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.Hp);
            fFullHp += chck.addvalue;
        }
        if (IsPassive(E_PASSIVE_SKILL.IncFullHp))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IncFullHp);
            fFullHp += fFullHp * chck.addvalue * 0.01f;
        }
        if (IsPassive(E_PASSIVE_SKILL.WeaponDamage))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.WeaponDamage);
            fAddWeaponDamage += fAddWeaponDamage * chck.addvalue * 0.01f;
        }
        if (IsPassive(E_PASSIVE_SKILL.IncDefencePecent))
        {
            PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.IncDefencePecent);
            fAddDefense += fAddDefense * chck.addvalue * 0.01f;
        }
        // In BATTLE mode outside the tutorial, the effects of monster skill entry 9999 scale
        // weapon damage and HP. If that entry is missing, the method returns here, and none of the
        // stat fields below are written.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
        {
            if (TutorialManager.Instance.bTutorialMode == false)
            {
                MobSkillData md = DataLoader.m_MonsterSkillDataList.GetData(9999);
                if (md == null)
                {
                    return;
                }
                for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
                {
                    // Effect slots with no type and no lifetime are skipped.
                    if (md.effecttype[i] == (int)E_BUFF_TYPE.None &&
                        md.effectlifetime[i] <= 0)
                    {
                        continue;
                    }
                    if (md.effecttype[i] == (int)E_BUFF_TYPE.WeaponDamage)
                    {
                        fAddWeaponDamage += fAddWeaponDamage * md.effectvalue[i] * 0.01f;
                    }
                    if (md.effecttype[i] == (int)E_BUFF_TYPE.Hp)
                    {
                        fFullHp += fFullHp * md.effectvalue[i] * 0.01f;
                    }
                }
            }
        }
        // The attack speed percent becomes a fraction for Update's delay formula. The move speed
        // starts at 4 and grows by its percent, so +25% gives 5.
        fAddPercentAttackSpeed += fAddAttackSpeed * 0.01f;
        fMoveSpeedPlus += fMoveSpeedPlus * fIncMoveSpeedRate * 0.01f;

        m_fullmp = fFullMp;
        m_IgonreDef = fIngnoreDef;
        m_nStrengh = fStrgh;
        m_nDexterity = fDext;
        m_nInteligence = fInte;
        m_nVitality = fVit;
        m_Recovery = fRecoveryHp;
        m_fWeaponDamage = fAddWeaponDamage;
        m_AttackSpeed = fAddPercentAttackSpeed;

        m_fAddBuffWeaponDamageRate = fAddPercentWeaponDamage;
        m_fDefence = fAddDefense;
        m_speed = fMoveSpeedPlus;

        m_fullhp = fFullHp;
        m_CriticalChance = (int)fMaxCriticalChance;
        m_CriticalDamage = (int)fMaxCriticalDamage;
        m_nFireResi = fAddFire;
        m_nColdResi = fAddCold;
        m_nThunderResi = fAddThunder;
        m_nPoisonResi = fAddPoison;
        m_nHolyResi = fAddHoly;
        m_nDarkResi = fAddDark;
        m_nAllResi = fAddAll;

        // Stun, knock-down, knockback and weight values come in hundredths, and the attack delay
        // is reset from the status table each time abilities are recalculated.
        if (m_CharacterStatus != null)
        {
            m_CriDef = m_CharacterStatus.CriDef / 10000f;
            m_DownP = m_CharacterStatus.KnocP /100f;
            m_KnockDist = m_CharacterStatus.KnockDist / 100f;
            m_DownPw = m_CharacterStatus.DownPW / 100f;
            m_Wgt = m_CharacterStatus.Wgt / 100f;
            m_stunP = m_CharacterStatus.StunP / 100f;
            if (m_CharStatusData != null)
            {
                m_AttackDelay = m_CharStatusData.AtkDelay;
                m_AttackDelayBase = m_CharStatusData.AtkDelay;
            }
        }

        m_fDecCoolDown = fAddCoolTime;

        m_fdodgeRate = fMaxAvoidance;
        UpdateAttackSpeed();
        
    }
    /// <summary>
    /// Returns the damage this player takes from goAttacker's weapon damage and reports whether it
    /// was critical. It scales by PvP and boss modifiers, rolls the critical, and applies defence,
    /// plus resistances for elemental types. Buffs and passives adjust the result, which never goes
    /// below zero. A null attacker deals 0.
    /// </summary>
    public override float GetDamageCalc(float fWeaponDamage, ref bool bCritical, E_DAMAGE_TYPE eDamageType, GameObject goAttacker, E_SKILL_EFFECT_TYPE[] eEffectType = null, float[] nEffectLifeTime = null, float[] nEffectValue = null)
    {
        bCritical = false;
        if (goAttacker == null)
        {
            return 0f;
        }
        float fDamage = fWeaponDamage;
        float fDamageDef = 0f;
        
        if (goAttacker.GetComponent<Actor>() != null)
        {
            // The defence percent falls as the attacker's level rises: 5000 defence against a
            // level 10 attacker gives 5000 / (5000 + 5000 + 5000), about 33.3%.
            fDamageDef = m_fDefence / ((500f * goAttacker.GetComponent<Actor>().m_Level) + m_fDefence + 5000f);
            fDamageDef *= 100f;
            // Each level the attacker is above the target removes 2 defence points, up to 20
            // levels (-40). Lower-level attackers raise the value, and the 70 cap below limits it.
            int nLevelGap = Mathf.Min(20, goAttacker.GetComponent<Actor>().m_Level - this.m_Level);
            fDamageDef-=(nLevelGap * 2f);
        }
        if (goAttacker.GetComponent<Player>() != null)
        {
            if (goAttacker.GetComponent<Player>().m_PCAtk > 0f)
            {
                fDamage += (fDamage * goAttacker.GetComponent<Player>().m_PCAtk);
            }
        }
        // PvP defence applies to player attackers that are not pets, while the PvP attack bonus
        // applies to any attacker with a Player component.
        if (goAttacker.GetComponent<Player>() != null && goAttacker.GetComponent<Pet>() == null)
        {
            fDamage -= ((fDamage * m_PCDef));
        }
        if (goAttacker.GetComponent<Enemy>() != null)
        {
            if (goAttacker.GetComponent<Enemy>().m_Data.eGrade == E_ENEMY_GRADE.Boss)
            {
                fDamage -= ((fDamage * m_BossDef));
            }
        }
        // Each resistance includes the all-resist bonus and is capped at 100, which fully negates
        // the elemental part.
        int nFireRegist = Mathf.Min(this.m_nColdResi + m_nAllResi, 100);
        int nColdRegist = Mathf.Min(this.m_nFireResi + m_nAllResi, 100);
        int nThunderRegist = Mathf.Min(this.m_nThunderResi + m_nAllResi, 100);
        int nPoisonRegist = Mathf.Min(this.m_nPoisonResi + m_nAllResi, 100);
        int nHolyRegist = Mathf.Min(this.m_nHolyResi + m_nAllResi, 100);
        int nDarkRegist = Mathf.Min(this.m_nDarkResi + m_nAllResi, 100);

        fDamageDef = System.Math.Min(70f, fDamageDef);
        if (goAttacker.GetComponent<Actor>() != null)
        {
            if (goAttacker.GetComponent<Actor>().IsPassive(E_PASSIVE_SKILL.IgnorDefence))
            {
                PassiveSkillInfo chck = goAttacker.GetComponent<Actor>().GetPassiveSkill(E_PASSIVE_SKILL.IgnorDefence);
                fDamageDef -= fDamageDef * chck.addvalue * 0.01f;
            }
            // There are two separate critical rolls: the first with the attacker's kill bonus, the
            // second adjusted by 3 points per level of difference. Either one makes the hit
            // critical, and the critical damage is added once. The second roll also reads Actor
            // from goAttacker without a null check.
            float fCriChance = goAttacker.GetComponent<Actor>().m_CriticalChance + goAttacker.GetComponent<Actor>().m_AddCriticalChange;
            if (fCriChance >= UnityEngine.Random.Range(0, 100))
            {
                bCritical = true;
            }
        }
        float fChicAc = goAttacker.GetComponent<Actor>().m_CriticalChance - ((goAttacker.GetComponent<Actor>().m_Level - this.m_Level) * 3);
        if (bCritical || fChicAc >= UnityEngine.Random.Range(0, 100))
        {
            bCritical = true;
            // Critical damage adds its percent: at 50, damage becomes 1.5 times. PvP criticals are
            // then reduced by this player's m_CriDef fraction.
            fDamage += (fDamage * goAttacker.GetComponent<Actor>().m_CriticalDamage * 0.01f);
            if (goAttacker.GetComponent<Player>() != null)
            {
                fDamage -= (fDamage * m_CriDef);
            }
        }

        if (goAttacker.GetComponent<Actor>() != null)
        {
            // A DecDefenceByEnemy buff on the attacker cuts the defence percent by its base value
            // in percent, and the result is floored at zero.
            BUFF_STATUS chck = goAttacker.GetComponent<Actor>().GetBuff(E_BUFF_TYPE.DecDefenceByEnemy);
            if (chck != null)
            {
                fDamageDef -= (fDamageDef * chck.fSkillValBase * 0.01f);
            }
        }

        if (fDamageDef < 0)
        {
            fDamageDef = 0;
        }
        // Physical hits take the full defence reduction, while elemental hits take half defence
        // and then a resistance. For example, 1000 elemental damage with 40 defence and 30
        // resistance gives 1000 * 0.8 = 800, then 800 * 0.7 = 560. Damage types not listed are not
        // reduced here.
        switch (eDamageType)
        {
            case E_DAMAGE_TYPE.Physical:
                fDamage -= (fDamage * fDamageDef * 0.01f);
                break;
            case E_DAMAGE_TYPE.Cold:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nFireRegist * 0.01f);
                break;
            case E_DAMAGE_TYPE.Fire:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nColdRegist * 0.01f);
                break;
            case E_DAMAGE_TYPE.Thunder:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nThunderRegist * 0.01f);
                break;
            case E_DAMAGE_TYPE.Poison:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nPoisonRegist * 0.01f);
                break;
            case E_DAMAGE_TYPE.Dark:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nDarkRegist * 0.01f);
                break;
            case E_DAMAGE_TYPE.Holy:
                fDamage -= (fDamage * (fDamageDef * 0.5f) * 0.01f);
                fDamage -= (fDamage * nHolyRegist * 0.01f);
                break;
        }

        if (IsBuff(E_BUFF_TYPE.DamagePercent))
        {
            fDamage += (fDamage * this.GetBuff(E_BUFF_TYPE.DamagePercent).fSkillVal * 0.01f);
        }
        if (IsPassive(E_PASSIVE_SKILL.DecDamage))
        {
            PassiveSkillInfo _info = GetPassiveSkill(E_PASSIVE_SKILL.DecDamage);
            fDamage -= (fDamage * _info.addvalue * 0.01f);
        }

        fDamage = Mathf.Max(0f, fDamage);
        // In BATTLE mode the pet buff value is a percent of the final damage: 100 leaves it
        // unchanged and 80 takes 80%.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE && gamemanager.Instance.mPetBuff != null)
        {
            fDamage *= (gamemanager.Instance.mPetBuff.fSkillVal * 0.01f);
        }
        return Mathf.Max(fDamage, 0f);
    }

    /// <summary>
    /// Recalculates stats on every buff change, so a buff granted during OnDamage takes effect
    /// right away.
    /// </summary>
    public override void SetBuffStatus(BUFF_STATUS pBuffStatus, string effName = null, E_BUFF_POS eBuffPOs = E_BUFF_POS.Head)
    {
        base.SetBuffStatus(pBuffStatus, effName, eBuffPOs);
        CalcAbility();
    }

    public override void ClearBuffStatus(int index)
    {
        base.ClearBuffStatus(index);
        CalcAbility();
    }

    /// <summary>
    /// Ticks the two passive cooldowns and the MP timer while alive. Once per second, guardians
    /// gain 1 MP, mages gain 3, and every other job loses 1. SetMp clamps the result between 0 and
    /// full MP.
    /// </summary>
    private void UpdateMp()
    {
        if (m_hp <= 0)
        {
            return;
        }
        m_IncAllDamageCaseDownHpTime -= Time.deltaTime;
        m_RecoveryMpCaseEmptyTime -= Time.deltaTime;
        m_CurMpUpTime += Time.deltaTime;
        float fAutoInc = 0f;
        switch (player)
        {
            case gamemanager.Job_Type.IS_JOB_GUARDIAN:
                fAutoInc = 1f;
                break;
            case gamemanager.Job_Type.IS_JOB_MAGE:
                fAutoInc = 3f;
                break;
            default:
                fAutoInc = -1;
                break;
        }
        if (m_CurMpUpTime > 1f)
        {
            SetAddMp(fAutoInc);
            m_CurMpUpTime = 0f;
        }
    }

    /// <summary>
    /// Passive HP regeneration while idle or moving; any other action resets the timer. Every 5
    /// seconds it adds 5 HP. With the idle-recovery passive and more than 10 seconds of idling, it
    /// also adds the passive value, so a value of 5 gives 10 HP per tick. HP is capped at full and
    /// the UI is refreshed.
    /// </summary>
    private void UpdateHpUp()
    {
        if (m_hp <= 0)
        {
            return;
        }
        if (m_action != Action.Idle && m_action != Action.Move)
        {
            m_CurHpUpTime = 0f;
            return;
        }
        m_CurHpUpTime += Time.deltaTime;
        if (m_action == Action.Idle)
        {
            m_CurIdleTime += Time.deltaTime;
        }
        else
        {
            m_CurIdleTime = 0f;
        }
        if (m_CurHpUpTime > 5f)
        {
            if (IsPassive(E_PASSIVE_SKILL.RecoverySpeedHpCaseIdle) && m_CurIdleTime > 10f)
            {
                PassiveSkillInfo chck = GetPassiveSkill(E_PASSIVE_SKILL.RecoverySpeedHpCaseIdle);
                m_hp += 5f + chck.addvalue;
            }
            else
            {
                m_hp += 5f;
            }
            if (m_hp >= m_fullhp)
            {
                m_hp = m_fullhp;
            }
            m_CurHpUpTime = 0f;
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, BattleOBJType.player);
        }
    }

    /// <summary>
    /// Per-frame dungeon upkeep, which runs only while the game state is running and the player is
    /// inside a dungeon. For the local player, being interrupted mid-skill starts that skill's
    /// cooldown, restores normal time scale and returns the camera.
    /// </summary>
    public void UpdateCommon()
    {
        if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
        {
            return;
        }
        if (gamemanager.Instance.bInDungeon == true)
        {
            UpdateHpUp();
            UpdateMp();
            UpdateBuffStatus();

            if (gamemanager.Instance.localplayer == this)
            {
                if (m_action == Action.AttackedPull || m_action == Action.knockBack || m_action == Action.knockDown || m_action == Action.Stun || m_action == Action.Dameage)
                {
                    if (m_eSKILL_COMPELET == E_SKILL_COMPELET.Ing)
                    {
                        gamemanager.Instance.CoolTimeStart(m_SkillInfo.engname);
                        m_eSKILL_COMPELET = E_SKILL_COMPELET.None;
                        gamemanager.Instance.OnTimeScale(1f, true);
                        OnReturnCamera("0.1f,0.1f");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies a skill's buff checks to every active actor on this player's team, including this
    /// player.
    /// </summary>
    public void CheckSkillToApplyAllys(SkillDamageInfo cSkillDamageInfo)
    {
        List<Actor> lstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < lstActor.Count; i++)
        {
            if (lstActor[i].m_eTeam != m_eTeam)
            {
                continue;
            }
            if (lstActor[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }
            lstActor[i].CheckBuff(cSkillDamageInfo);
        }
    }

    /// <summary>
    /// Outside a dungeon it does nothing; inside one, it applies the skill's buffs and then its
    /// recovery effects to the caster.
    /// </summary>
    public void CheckSkillToApplyMe(skillinfo cSkillInfo)
    {
        if (gamemanager.Instance.bInDungeon == false)
        {
            return;
        }

        if (cSkillInfo == null)
        {
            return;
        }
        CheckMyBuff(cSkillInfo);
        CheckRecoverySkill(cSkillInfo.eEffectType, cSkillInfo.nEffectLifeTime, cSkillInfo.nEffectValue);
    }
    /// <summary>
    /// Creates a buff for each used effect slot of the skill. A slot is skipped when its type is 0
    /// and its lifetime is not positive, and a tick of 0 defaults to 1 second. Me targets receive
    /// the buff on this player. Ally targets give a separate clone to each active same-team actor,
    /// this player included, so every buff timer runs independently. Other target types are
    /// ignored.
    /// </summary>
    public void CheckMyBuff(skillinfo cSkillInfo)
    {
        if (cSkillInfo == null)
        {
            return;
        }
        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
        {
            if (cSkillInfo.eEffectType[i] == 0 &&
                cSkillInfo.nEffectLifeTime[i] <= 0.0f)
            {
                continue;
            }
            BUFF_STATUS buff = new BUFF_STATUS();
            buff.nSkillID = cSkillInfo.id;
            buff.goAttacker = gameObject;
            buff.fLifeTime = cSkillInfo.nEffectLifeTime[i];
            buff.fSkillVal = cSkillInfo.nEffectValue[i];
            buff.eDamageType = cSkillInfo.DamageType;
            if (cSkillInfo.nEffectTic[i] > 0)
            {
                buff.fGapTime = cSkillInfo.nEffectTic[i];
            }
            else
            {
                buff.fGapTime = 1f;
            }
            buff.nSkillID = cSkillInfo.id;
            buff.eType = (E_BUFF_TYPE)cSkillInfo.eEffectType[i];
            if (cSkillInfo.TargetType[i] == E_SKILL_TARGET_TYPE.Me)
            {
                SetBuffStatus(buff.Clone(), null, E_BUFF_POS.None);
            }
            else if (cSkillInfo.TargetType[i] == E_SKILL_TARGET_TYPE.Ally)
            {
                List<Actor> lstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                for (int j = 0; j < lstActor.Count; j++)
                {
                    Actor actor = lstActor[j];
                    if (actor.gameObject.activeInHierarchy == false)
                    {
                        continue;
                    }
                    if (m_eTeam == actor.m_eTeam)
                    {
                        actor.SetBuffStatus(buff.Clone(), null, E_BUFF_POS.None);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a status packet locally from the job's table row: each primary stat is its base plus
    /// its per-level growth times the level. Ability indices 4 to 15 fill the combat thresholds and
    /// resistances in order. The values are stored unscaled, and CalcAbility divides them just like
    /// server data.
    /// </summary>
    public void initpublicdata()
    {
        m_CharacterStatus = new PacketCharacterStatusAns();
        m_CharStatusData = DataLoader.m_CharStatusDataList.GetData((int)player);
        m_CharacterStatus.Str = m_CharStatusData.Ability[0];
        m_CharacterStatus.Str += m_CharStatusData.StrengthIncPerLevel * m_Level;
        m_CharacterStatus.Dex = m_CharStatusData.Ability[1];
        m_CharacterStatus.Dex += m_CharStatusData.AgilityIncPerLevel * m_Level;
        m_CharacterStatus.Vit = m_CharStatusData.Ability[2];
        m_CharacterStatus.Vit += m_CharStatusData.VitalityIncPerLevel * m_Level;
        m_CharacterStatus.Int = m_CharStatusData.Ability[3];
        m_CharacterStatus.Int += m_CharStatusData.IntelligencIncPerLevel * m_Level;
        m_CharacterStatus.MoveSpeed = 4;
        m_CharacterStatus.KnockDist = m_CharStatusData.Ability[4];
        m_CharacterStatus.DownPW = m_CharStatusData.Ability[5];
        m_CharacterStatus.Wgt = m_CharStatusData.Weight;
        m_CharacterStatus.Dodge = 0;
        m_CharacterStatus.BlowChance = m_CharStatusData.BlowChance;
        m_CharacterStatus.StunP = (short)m_CharStatusData.Ability[6];
        m_CharacterStatus.KnocP = (short)m_CharStatusData.Ability[7];
        m_CharacterStatus.PoisP = (short)m_CharStatusData.Ability[8];
        m_CharacterStatus.PearP = (short)m_CharStatusData.Ability[9];
        m_CharacterStatus.Fre = (short)m_CharStatusData.Ability[10];
        m_CharacterStatus.Ire = (short)m_CharStatusData.Ability[11];
        m_CharacterStatus.Tre = (short)m_CharStatusData.Ability[12];
        m_CharacterStatus.Pre = (short)m_CharStatusData.Ability[13];
        m_CharacterStatus.Hre = (short)m_CharStatusData.Ability[14];
        m_CharacterStatus.Dre = (short)m_CharStatusData.Ability[15];
    }
    /// <summary>
    /// Prepares the friend character from the friend data on this player's team with control
    /// disabled. It registers the friend's active skills (skipping empty and unknown ones) and its
    /// passive skills, then recalculates the friend's stats and adds the friend to the zone. The
    /// skill dictionaries use Add, so running this twice for the same friend would throw on a
    /// repeated skill name.
    /// </summary>
    public void CreateFriend()
    {
        if (gamemanager.Instance.LocalFriendPlayer == null)
        {
            return;
        }
        gamemanager.Instance.LocalFriendPlayer.m_eTeam = m_eTeam;
        gamemanager.Instance.LocalFriendPlayer.m_enablecontrol = false;
        gamemanager.Instance.LocalFriendPlayer.m_Level = NetDataManager.Instance.frienddata.lv;
        gamemanager.Instance.LocalFriendPlayer.m_ItemStatus = new PacketItemStatusAns();
        gamemanager.Instance.LocalFriendPlayer.m_CharacterStatus = NetDataManager.Instance.frienddata.userData.ToCharacterState();
        gamemanager.Instance.AddFriendAI(gamemanager.Instance.LocalFriendPlayer.gameObject, this.gameObject);

        for (int i = 0; i < NetDataManager.Instance.frienddata.activeskills.Length; i++)
        {
            if (NetDataManager.Instance.frienddata.activeskills[i] == 0)
            {
                continue;
            }

            int skillCode = NetDataManager.Instance.frienddata.activeskills[i];
            skillinfo info = DataLoader.m_CharacterSkill.GetSkillInfo((gamemanager.Job_Type)(int)NetDataManager.Instance.frienddata.job, skillCode);
            if (info == null)
            {
                continue;
            }
            gamemanager.Instance.InitFriendSkill(gamemanager.Instance.LocalFriendPlayer.gameObject, info.engname);

            int skillLevel = NetDataManager.Instance.frienddata.activeskillsLevel[i];
            gamemanager.Instance.LocalFriendPlayer.m_DicSkillSlotID.Add(info.engname, info.id);
            // Skill level 0 is treated as 1, and levels are capped at 10, so 12 becomes 10.
            gamemanager.Instance.LocalFriendPlayer.m_DicSkillSlotLevel.Add(info.engname, Mathf.Min(skillLevel == 0 ? 1 : skillLevel, 10));
        }
        for (int i = 0; i < NetDataManager.Instance.frienddata.passiveskills.Length; i++)
        {
            if (NetDataManager.Instance.frienddata.passiveskills[i] == 0)
            {
                continue;
            }
            gamemanager.Instance.LocalFriendPlayer.m_PassiveSkill.Add(NetDataManager.Instance.frienddata.passiveskills[i]);
        }
        gamemanager.Instance.SortFriendSkill(gamemanager.Instance.LocalFriendPlayer.gameObject);

        gamemanager.Instance.LocalFriendPlayer.CalcAbility();
        BiSingleton<ZoneMng>.Instance.AddPlayer(gamemanager.Instance.LocalFriendPlayer.gameObject);
    }

    /// <summary>
    /// Spawns and configures each equipped pet that has table data and a loaded entity. A pet that
    /// fails to load is skipped with a warning. The pet joins this player's team and pose, gets its
    /// AI, skills, level and experience, is tracked in childs and the zone, and its script is
    /// stored back on the pet info.
    /// </summary>
    public void CreatePet()
    {
        for (int i = 0; i < m_lstPet.Count; i++)
        {
            if (m_lstPet[i] == null)
            {
                continue;
            }
            PetData _data = DataLoader.m_PetDataList.GetData(m_lstPet[i].code);
            if (_data == null)
            {
                continue;
            }
            GameObject pet = BiSingleton<LoadingMgr>.Instance.GetEntity(m_lstPet[i].entityID);

            if (pet == null)
            {
                Debug.LogWarning("CreatePet() load fail: name : " + _data.EngName + ", code : " + m_lstPet[i].code);
                continue;
            }
            else
            {
                pet.GetComponent<Pet>().m_eTeam = m_eTeam;
                pet.transform.position = m_Transform.position;
                pet.transform.rotation = m_Transform.rotation;
                BiUtil.TagChange(pet.transform, "Pet");
                BiUtil.LayerChange(pet.transform, "Pet");
                gamemanager.Instance.AddPetAI(pet, base.gameObject);
                Pet petToAdd = pet.GetComponent<Pet>();
                if (petToAdd != null)
                {
                    // The skill key and button index both come from the pet's position in
                    // m_lstPet, so the first pet uses petSkill0 and button 0.
                    petToAdd.skillKey = "petSkill" + i;
                }

                petToAdd.m_ParentPlayer = base.gameObject.GetComponent<Player>();
                petToAdd.m_stateData = m_lstPet[i].stateData;
                petToAdd.Init(_data, m_lstPet[i].Lv, m_lstPet[i].id);
                if (childs == null)
                {
                    childs = new List<GameObject>();
                }
                childs.Add(pet);
                petToAdd.m_SkillButtonIndex = i;
                petToAdd.m_attackrange = new float[] { _data.AtkMinRange, _data.AtkRange };
                // Skill levels are copied from the pet info, so the pet's own m_SkillLV array must
                // be at least as long.
                for (int ii = 0; ii < m_lstPet[i].skillLV.Length; ii++)
                {
                    petToAdd.m_SkillLV[ii] = m_lstPet[i].skillLV[ii];
                }
                UserLevel _enditem = DataLoader.m_UserLevelList.GetData(m_lstPet[i].Lv);
                petToAdd.m_CurExp = m_lstPet[i].exp;
                if (_enditem != null)
                {
                    petToAdd.m_MaxExp = _enditem.need;
                }

                gamemanager.Instance.InitPetSkill(pet, _data.SkillID, m_lstPet[i].skillLV);
                BiSingleton<ZoneMng>.Instance.AddPet(pet);
                // In dungeons, a child object with the data for the pet's first skill at its
                // current level is attached to the pet.
                if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
                {
                    PatnerActiveSkillData data = DataLoader.m_PatnerActiveSkillDataList.GetData(petToAdd.m_Data.SkillID[0], petToAdd.m_SkillLV[0]);
                    if (data != null)
                    {
                        GameObject skillInfo = new GameObject();
                        skillInfo.AddComponent<TestPetSkillInfo>();
                        skillInfo.GetComponent<TestPetSkillInfo>().SetData(data);
                        skillInfo.name = "TestPetSkillInfo";
                        skillInfo.transform.parent = pet.transform;
                    }
                }
                m_lstPet[i].script = petToAdd;
            }
        }
    }

    /// <summary>
    /// Linear scan that resolves each ID through the skill table, skipping IDs the table does not
    /// know. The first matching type wins, so two passives of the same type count only once in
    /// CalcAbility.
    /// </summary>
    public override bool IsPassive(E_PASSIVE_SKILL ePassive)
    {
        for (int i = 0; i < m_lstPassiveSkillID.Count; i++)
        {
            int m_id = m_lstPassiveSkillID[i];
            PassiveSkillInfo chck = DataLoader.m_CharacterSkill.GetPassiveSkill(m_id);
            if (chck == null)
            {
                continue;
            }
            if (chck.type == (int)ePassive)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first resolved passive of the requested type, or null; callers check IsPassive
    /// first.
    /// </summary>
    public override PassiveSkillInfo GetPassiveSkill(E_PASSIVE_SKILL ePassive)
    {
        for (int i = 0; i < m_lstPassiveSkillID.Count; i++)
        {
            int m_id = m_lstPassiveSkillID[i];
            PassiveSkillInfo chck = DataLoader.m_CharacterSkill.GetPassiveSkill(m_id);
            if (chck == null)
            {
                continue;
            }
            if (chck.type == (int)ePassive)
            {
                return chck;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the first passive of the given type. SetPassiveSkill rebuilds the list from
    /// m_PassiveSkill on the next CalcAbility.
    /// </summary>
    public void DelPassive(E_PASSIVE_SKILL ePassive)
    {
        int n = -1;
        for (int i = 0; i < m_lstPassiveSkillID.Count; i++)
        {
            int m_id = m_lstPassiveSkillID[i];
            PassiveSkillInfo chck = DataLoader.m_CharacterSkill.GetPassiveSkill(m_id);
            if (chck != null && chck.type == (int)ePassive)
            {
                n = i;
                break;
            }
        }
        if (n >= 0)
        {
            m_lstPassiveSkillID.RemoveAt(n);
        }
    }

    public void StartSkill()
    {
        startskillflag = true;
        gamemanager.Instance.skilllasttime = Time.time;
    }
    /// <summary>
    /// While a skill is active, it keeps skilllasttime at the current time. When the animation
    /// stops or the action returns to Idle or Move, it ends the skill phase and restores normal
    /// time scale.
    /// </summary>
    public void CheckSkill()
    {
        if (startskillflag == true)
        {
            gamemanager.Instance.skilllasttime = Time.time;
            if (animControler.isPlaying == false || m_action == Action.Idle || m_action == Action.Move)
            {
                startskillflag = false;
                gamemanager.Instance.OnTimeScale(1f, true);
            }
        }
    }

    /// <summary>
    /// In a dungeon, adds m_Recovery HP every 5 seconds, capped at full HP, and refreshes the HP
    /// UI.
    /// </summary>
    public void UpdatePassive()
    {
        if (gamemanager.Instance.m_bInDungeon == false)
        {
            return;
        }
        if (m_Recovery > 0f)
        {
            m_PassiveRecoveryHpTimeCheck += Time.deltaTime;
            if (m_PassiveRecoveryHpTimeCheck > 5f)
            {
                m_hp += m_Recovery;
                m_PassiveRecoveryHpTimeCheck = 0f;
                if (m_hp > m_fullhp)
                {
                    m_hp = m_fullhp;
                }
                RefreshUIHp();
            }
        }

    }

    /// <summary>
    /// Finds the skill by job and ID, then returns the level-specific entry looked up by the
    /// skill's English name for this player.
    /// </summary>
    public skillinfo GetSkillInfo(int skillID, int skillLevelID)
    {
        skillinfo skill = DataLoader.m_CharacterSkill.GetSkillInfo(player, skillID);
        if (skill != null)
        {
            return DataLoader.m_CharacterSkill.GetSkillInfoByLevel(this, skill.engname);
        }
        return null;
    }

    /// <summary>
    /// Starts a skill. Silence blocks it entirely, and only the local player starts a cooldown. If
    /// the skill cannot be resolved, the method returns after the cooldown and slow-motion have
    /// already started. In editor mode it also returns before the name popup and the MP change.
    /// </summary>
    public virtual void beginSkill(string skillname)
    {
        if (IsBuff(E_BUFF_TYPE.Silence))
        {
            return;
        }
        if (this == gamemanager.Instance.localplayer)//로컬 플레이어만 쿨타임을 사용한다.
        {
            gamemanager.Instance.CoolTimeStart(skillname);
        }

        StartSkill();
        m_eSKILL_COMPELET = E_SKILL_COMPELET.Ing;
        string job = gamemanager.Instance.jobname[(int)player];

        m_SkillInfo = DataLoader.m_CharacterSkill.GetSkillInfoByLevel(this, skillname);
        if (m_SkillInfo == null)
        {
            return;
        }
        if (animControler.isEditor)
        {
            return;
        }

        GameObject _skill = Resources.Load("UIItem/skillname") as GameObject;
        GameObject g = UnityEngine.Object.Instantiate(_skill) as GameObject;
        g.GetComponentInChildren<UILabel>().text = m_SkillInfo.name;
        g.GetComponent<nameTag>().putpos = GetComponent<Player>().HudTextPivot;
        // The popup background is sized from the character count of the skill's key name, at 16
        // units per character and 40 units tall, centred on the label.
        g.GetComponentInChildren<UISprite>().drawRegion = new Vector4(-skillname.Length * 16 * 0.5f, -20f, skillname.Length * 16f, 40f);
        // Screen coordinates are re-centred and scaled to a 720-unit-high UI: on a 1080-pixel
        // screen the factor is about 0.667.
        float fUiGapValue = 720f / Screen.height;
        Vector3 pos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(base.transform.position);
        pos = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 10f) * fUiGapValue;
        g.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform;
        g.transform.localScale = new Vector3(1, 1, 1);
        g.transform.position = pos;
        Destroy(g, 1.5f);

        //여기서 마나 연산 해주고.
        SetAddMp(m_SkillInfo.ConsumeValue[0]);
        m_PrevSkillDamageRate = m_SkillInfo.DamageRate;
        attackmovingflag = false;
    }

    //원활한 연계 공격을 위해 사용 
    public void CancelBaseAttack()
    {
        nextattackflag = false;
        SetAction(Action.Idle);
    }

    public void Clear()
    {
    }
    /// <summary>
    /// Skills may start from idle, movement, the basic attacks, dodge or the named beam and gust
    /// actions; any other action, such as hit reactions or crowd control, refuses.
    /// </summary>
    public bool IsCanSkill()
    {
        if (m_action == Action.Idle ||
            m_action == Action.Move ||
            m_action == Action.Attack1 ||
            m_action == Action.Attack2 ||
            m_action == Action.Attack3 ||
            m_action == Action.Dodge ||
            m_action == Action.AcaneBeam ||
            m_action == Action.AcaneBeamReady ||
            m_action == Action.AcaneGust
            )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reach is the horizontal distance to the attack collider's centre plus its sphere radius;
    /// without a collider, the reach is 0.
    /// </summary>
    protected float GetAttackRange()
    {
        if (m_attackcollider == null)
        {
            return 0f;
        }
        float d = Vector3.Distance(new Vector3(transform.position.x, 0f, transform.position.z), new Vector3(m_attackcollider.transform.position.x, 0f, m_attackcollider.transform.position.z));
        return d + m_attackcollider.GetComponent<SphereCollider>().radius;
    }

    /// <summary>
    /// Shadow changes are ignored inside a dungeon.
    /// </summary>
    public override void SimpleShadowSet(bool sflag)
    {
        if (gamemanager.Instance.m_bInDungeon)
        {
            return;
        }
        base.SimpleShadowSet(sflag);
    }

    /// <summary>
    /// Records the new action and plays its animation. Once the actor is dead, every call is
    /// ignored, so revival must clear the Death state first, as Reset does. In the editor, Idle and
    /// Move become Wait. Any change stops the stun and freeze effects, and the Stun case turns the
    /// stun effect back on.
    /// </summary>
    public virtual void SetAction(Action action)
    {
        if (IsActorState(E_ACTOR_STATE.Death))
        {
            return;
        }
        if (animControler == null)
        {
            return;
        }
        if (animControler.isEditor)
        {
            if (action == Action.Idle || action == Action.Move)
            {
                action = Action.Wait;
            }
        }
        m_PrevAction = m_action;
        m_action = action;
        if (m_effStun != null)
        {
            if (m_effStun.particleSystem != null)
            {
                m_effStun.particleSystem.Stop();
            }
            m_effStun.SetActive(false);
        }
        if (m_effFreezing != null)
        {
            m_effFreezing.particleSystem.Stop();
            m_effFreezing.SetActive(false);
        }
        switch (m_action)
        {
            case Action.Wait:
                if (m_HpUI != null)
                {
                    m_HpUI.SetActive(false);
                }
                if (m_shadow != null)
                {
                    m_shadow.SetActive(false);
                }
                animControler.Play("idle01", 0.1f);
                break;
            case Action.Move:
                animControler.Play("run01");
                break;
            case Action.Idle:
                animControler.Play("idle01", 0.1f);
                break;
            case Action.Die:
                List<AiSkillInfo> pet = gamemanager.Instance.GetPetSkillList(base.gameObject);
                if (pet != null)
                {
                    for (int i = 0; i < pet.Count; i++)
                    {
                        if (pet[i] == null)
                        {
                            continue;
                        }
                        // A pet skill with run type 2 and remaining uses revives the character
                        // instead of killing it: with 30% HP when a P_Golian component is present,
                        // otherwise with full HP. The character also gains NoDamage and PCFunc and
                        // plays the death animation, but is never marked dead.
                        if (pet[i].RunType == 2 && pet[i].RunCount > 0)
                        {
                            P_Golian v = base.gameObject.GetComponent<P_Golian>();
                            if (v != null)
                            {
                                m_hp = m_fullhp * 0.3f;
                            }
                            else
                            {
                                m_hp = m_fullhp;
                            }
                            AddActorState(E_ACTOR_STATE.NoDamage | E_ACTOR_STATE.PCFunc);
                            animControler.Play("die01");
                            return;
                        }
                    }
                }
                // Real death: HP becomes 0, HP UI and shadow are hidden, and the Death state
                // starts the delayed removal. Outside BATTLE mode, if no ally is alive, the
                // dungeon switches to its Die state and the AI pauses.
                m_hp = 0;
                animControler.Play("die01");
                if (m_HpUI != null)
                {
                    m_HpUI.SetActive(false);
                }
                if (m_shadow != null)
                {
                    m_shadow.SetActive(false);
                }
                AddActorState(E_ACTOR_STATE.Death);
                StartCoroutine(DelayDelPlayer());
                if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE)
                {
                    if (BiSingleton<ZoneMng>.Instance.IsAllyLife() == false)
                    {
                        DungeonManager.SetGameState(E_GAME_STATE.Die);
                        BiSingleton<ZoneMng>.Instance.AiPause(true);
                    }
                }
                break;
            case Action.Dameage:
                animControler.Play("hit01");
                break;
            case Action.Fear:
                animControler.Play("run01");
                break;
            case Action.Levitation:
                animControler.Stop();
                break;
            case Action.Stun:
                animControler.Play("stun01");
                effStun.SetActive(true);
                effStun.animation.Play();
                break;
            case Action.knockDown:
                animControler.Play("knockback01");
                // The knockback vector points opposite to the attacker's facing and has the length
                // of the knockback distance computed during the hit.
                m_vKnockBack = -m_vAttackerForward * m_AttackerKnockDist;
                m_vBaseKnockBack = m_vKnockBack;
                break;
            case Action.knockBack:
                animControler.Play("hit01");
                m_vKnockBack = -m_vAttackerForward * m_AttackerKnockDist;
                m_vBaseKnockBack = m_vKnockBack;
                break;
            case Action.AttackedPull:
                break;
        }
    }

    /// <summary>
    /// Sets MP, first applying the low-MP passive: when the cooldown has expired and MP is at or
    /// below 20% of full, it adds the passive's percent of full MP and starts a 60-second cooldown.
    /// With 100 full MP, 15 current MP and a value of 30, MP becomes 45. The result is then clamped
    /// between 0 and full.
    /// </summary>
    public void SetMp(float mp)
    {
        m_mp = mp;
        if (m_RecoveryMpCaseEmptyTime < 0f)
        {
            if (m_mp <= m_fullmp * 0.2f)
            {
                if (IsPassive(E_PASSIVE_SKILL.RecoveryMpCaseEmpty))
                {
                    float nfplusmp = (m_fullmp * GetPassiveSkill(E_PASSIVE_SKILL.RecoveryMpCaseEmpty).addvalue) * 0.01f;
                    m_mp += nfplusmp;
                    m_RecoveryMpCaseEmptyTime = 60f;
                }
            }
        }
        if (m_mp > m_fullmp)
        {
            m_mp = m_fullmp;
        }
        if (m_mp < 0.0f)
        {
            m_mp = 0.0f;
        }
    }

    public void SetAddMp(float mp)
    {
        SetMp(m_mp + mp);
    }

    public void AddPassiveSkill(int nSkillID)
    {
        m_lstPassiveSkillID.Add(nSkillID);
    }

    public void ClearPassiveSkill()
    {
        m_lstPassiveSkillID.Clear();
    }

    public override void AttackedPull()
    {
        SetAction(Action.AttackedPull);
    }

    /// <summary>
    /// Drags the character toward PullPosition at 30 units per second (0.5 per frame at 60 fps) and
    /// returns it to Idle within 2 units. A zero pull position means no movement.
    /// </summary>
    public void UpdateAttackedPull()
    {
        Vector3 pull = PullPosition;
        if (pull != Vector3.zero)
        {
            if (Vector3.Distance(this.m_Transform.position, pull) < 2f)
            {
                pull = Vector3.zero;
                SetAction(Action.Idle);
                return;
            }
            Vector3 dir = (pull - m_Transform.position);
            dir.Normalize();
            m_Transform.position += (dir * (30f * Time.deltaTime));
        }
    }

    public GameObject LevelUpEffect
    {
        get { return m_LevelUpEffect; }
        set { this.m_LevelUpEffect = value; }
    }
    /// <summary>
    /// Spawns a level-up effect only when none is showing. It is destroyed after 2 seconds, and a
    /// destroyed Unity object compares equal to null, so a later level-up can spawn a new one.
    /// </summary>
    public void ShowLevelUpEffect()
    {
        if (LevelUpEffect == null)
        {
            LevelUpEffect = (GameObject)GameObject.Instantiate(gamemanager.Instance.m_ResLevelUp);
            LevelUpEffect.layer = LayerMask.NameToLayer("GoInDungeon");
            LevelUpEffect.transform.parent = transform;
            LevelUpEffect.transform.localPosition = gamemanager.Instance.m_ResLevelUp.transform.localPosition;
            Destroy(LevelUpEffect, 2f);
        }
    }

    private void onDie()
    {

    }
    
    /// <summary>
    /// Raw-array form of the skill buff application, with the same slot skipping and default tick.
    /// Target 1 is this player and target 2 is every active same-team actor. Each array must have
    /// at least MAX_SKILL_EFFECT entries.
    /// </summary>
    public void CheckMyBuff(GameObject goAttacker, int skillid, int[] eEffectType, float[] nEffectLifeTime, float[] nEffectValue, float[] fEffectTic, int[] eTargetType, int _damageType, bool bPassive = false)
    {
        for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; i++)
        {
            if (eEffectType[i] == 0 &&
                nEffectLifeTime[i] <= 0.0f)
            {
                continue;
            }
            BUFF_STATUS buff = new BUFF_STATUS();
            buff.goAttacker = goAttacker;
            buff.fLifeTime = nEffectLifeTime[i];
            buff.fSkillVal = nEffectValue[i];
            buff.eDamageType = (E_DAMAGE_TYPE)_damageType;
            buff.isPassive = bPassive;
            if (fEffectTic[i] > 0)
            {
                buff.fGapTime = fEffectTic[i];
            }
            else
            {
                buff.fGapTime = 1f;
            }
            buff.nSkillID = skillid;
            buff.eType = (E_BUFF_TYPE)eEffectType[i];
            if (eTargetType[i] == 1) // Me
            {
                SetBuffStatus(buff.Clone(), null, E_BUFF_POS.None);
            }
            else if (eTargetType[i] == 2) // Ally
            {
                List<Actor> lstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
                for (int j = 0; j < lstActor.Count; j++)
                {
                    Actor actor = lstActor[j];
                    if (actor.gameObject.activeInHierarchy == false)
                    {
                        continue;
                    }
                    if (m_eTeam == actor.m_eTeam)
                    {
                        actor.SetBuffStatus(buff.Clone(), null, E_BUFF_POS.None);
                    }
                }
            }
        }
    }

    public void RebirthInvisible(float fTime)
    {
        StartCoroutine(_RebirthInvisible(fTime));
    }

    /// <summary>
    /// Temporary post-revival protection: the character is invisible and immune and moves to the
    /// IgnorePlayer layer, and every renderer's materials go to half alpha. When the time ends, all
    /// actor states are cleared, not only these three, and the layer and full alpha are restored.
    /// Only the renderers present at the start are restored.
    /// </summary>
    public IEnumerator _RebirthInvisible(float fTime)
    {
        AddActorState(E_ACTOR_STATE.Rebirth | E_ACTOR_STATE.invisible | E_ACTOR_STATE.NoDamage);
        BiUtil.LayerChange(transform, "IgnorePlayer");
        SkinnedMeshRenderer[] skinmeshs = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skinmeshchild in skinmeshs)
        {
            foreach (Material mat in skinmeshchild.materials)
            {
                mat.SetFloat("_Alpha", 0.5f);
            }
        }
        MeshRenderer[] meshs = this.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshchild in meshs)
        {
            foreach (Material mat in meshchild.materials)
            {
                mat.SetFloat("_Alpha", 0.5f);
            }
        }
        yield return new WaitForSeconds(fTime);
        ClearActorStateAll();
        BiUtil.LayerChange(transform, "Player");
        foreach (SkinnedMeshRenderer skinmeshchild in skinmeshs)
        {
            foreach (Material mat in skinmeshchild.materials)
            {
                mat.SetFloat("_Alpha", 1f);
            }
        }
        foreach (MeshRenderer meshchild in meshs)
        {
            foreach (Material mat in meshchild.materials)
            {
                mat.SetFloat("_Alpha", 1f);
            }
        }
    }
    
    /// <summary>
    /// 1 starts the skill slow-motion phase; any other value ends it and restores normal time
    /// scale.
    /// </summary>
    public void SlowMotion(int bActive)
    {
        if (bActive == 1)
        {
            StartSkill();
        }
        else
        {
            startskillflag = false;
            gamemanager.Instance.OnTimeScale(1f, true);
        }
    }

    /// <summary>
    /// Weapon damage raised by the current skill's damage rate plus the buff rate, both in percent:
    /// 200 with 150 and 10 gives 200 + 200 * 1.6 = 520. m_SkillInfo must be set.
    /// </summary>
    public float GetSkillWeaponDamage()
    {
        return m_fWeaponDamage + m_fWeaponDamage * (m_SkillInfo.DamageRate + m_fAddBuffWeaponDamageRate) * 0.01f;
    }

    /// <summary>
    /// Tells the UI to refresh this character's HP bar, tagged as the friend or a player.
    /// </summary>
    public override void RefreshUIHp()
    {
        BattleOBJType type = BattleOBJType.player;
        if (this == gamemanager.Instance.LocalFriendPlayer)
        {
            type = BattleOBJType.Friend;
        }
        BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gameObject, type);
    }

    /// <summary>
    /// Removal after death: collision is turned off at once, the coroutine waits for die01 to
    /// finish, then the character fades out over 1 second and is deactivated.
    /// </summary>
    protected virtual IEnumerator DelayDelPlayer()
    {
        if (m_CharacterController != null)
        {
            m_CharacterController.enabled = false;
        }
        if (GetComponent<CapsuleCollider>() != null)
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
        while (animControler.IsPlaying("die01"))
        {
            yield return null;
        }
        SetVisible(false, 1f);
        yield return new WaitForSeconds(1f);
        CharacterDieComplete();
    }

    /// <summary>
    /// Same removal without waiting for the animation, using a 0.1-second fade.
    /// </summary>
    protected virtual void ImmediatelyDelPlayer()
    {
        if (m_CharacterController != null)
        {
            m_CharacterController.enabled = false;
        }
        if (GetComponent<CapsuleCollider>() != null)
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
        SetVisible(false, 0.1f);
        CharacterDieComplete();
    }

    protected virtual void CharacterDieComplete()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores a character for reuse during play: full HP and MP, all coroutines stopped
    /// (including pending removal and state timers), visible again, states and buffs cleared, and
    /// collision and HP UI turned back on. States are cleared before SetAction, because a Death
    /// state would block the switch to Idle.
    /// </summary>
    public virtual void Reset()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        m_hp = m_fullhp;
        m_mp = m_fullmp;
        StopAllCoroutines();
        SetVisible(true);
        ClearActorStateAll();
        CleraBuffAll();
        SetAction(Action.Idle);
        if (m_CharacterController != null)
        {
            m_CharacterController.enabled = true;
        }
        if (GetComponent<CapsuleCollider>() != null)
        {
            GetComponent<CapsuleCollider>().enabled = true;
        }
        if (m_HpUI != null)
        {
            m_HpUI.SetActive(true);
        }
    }
    /// <summary>
    /// Returns the first dead actor on this player's team, or null if there is none.
    /// </summary>
    public Actor GetDieTeamActor()
    {
        List<Actor> lstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < lstActor.Count; i++)
        {
            if (lstActor[i].m_eTeam != m_eTeam)
            {
                continue;
            }
            if (lstActor[i].IsActorState(E_ACTOR_STATE.Death) == true)
            {
                return lstActor[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Keeps the character on the NavMesh. It remembers the nearest edge whenever one is found; if
    /// a path from the current position to itself cannot be calculated, the character is moved back
    /// to that remembered edge.
    /// </summary>
    public void CheckOutNavigation()
    {
        NavMeshHit hit;
        if (NavMesh.FindClosestEdge(transform.position, out hit, NavMesh.AllAreas))
        {
            m_vClosestEdge = hit.position;
        }
        NavMeshPath path = new NavMeshPath();
        if (!NavMesh.CalculatePath(transform.position, transform.position, 255, path))
        {
            transform.position = m_vClosestEdge;
        }
    }

    /// <summary>
    /// Skill progress state: beginSkill sets Ing, and UpdateCommon resets it to None when a hit
    /// reaction interrupts the skill.
    /// </summary>
    public enum E_SKILL_COMPELET
    {
        None = 0,
        Ing = 1,
        End = 2,
    }

    /// <summary>
    /// Raised by LoadingComplete once all parts are loaded; LoadComplete2 also receives the job as
    /// an int.
    /// </summary>
    public delegate void LoadComplete();

    public delegate void LoadComplete2(int index);
}
