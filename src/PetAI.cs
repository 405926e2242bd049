/*
 * Runs a pet's behaviour every frame while the dungeon state is Ing. Each frame it ticks skill
 * cooldowns, keeps the pet near its parent, tries a skill, then a basic attack, and otherwise
 * walks a NavMesh path. Update drives it in that order. UpdateAiStatusByParent may first switch
 * m_status to BackToParent, getskill and the heal or deal helpers choose a skill,
 * checkvisibleattack gates the basic attack, and processmoving handles the walking. The steps
 * share m_status, m_target, _path with its corner index _pathcount, and the targetadder offset.
 * initskill fills skillList, which is empty until then, so no skill fires before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PetAI : MonoBehaviour {
    /// <summary>
    /// Reused NavMesh path. _pathcount is the index of the corner last reached, so the pet always
    /// heads for corners[_pathcount + 1].
    /// </summary>
    public NavMeshPath _path;
    public int _pathcount;
    /// <summary>
    /// The object the pet follows. When it is null, the leash check in Update and the formation
    /// slots are skipped, and findtarget() measures from the pet itself.
    /// </summary>
    public GameObject parent;

    public GameObject m_target;

    public float waittime;
    public float currentwaittime;
    /// <summary>
    /// Offset added to the target position when a path is computed. Around the parent it is a
    /// formation slot; around an enemy it is a random point on a ring.
    /// </summary>
    public Vector3 targetadder;

    /// <summary>
    /// Random value within the parent's collider radius after Start; processmoving later overwrites
    /// it with 0.2 or 0.5.
    /// </summary>
    private float aligndistance;
    /// <summary>
    /// Accumulated every Update; a basic attack is allowed once it reaches AtkDelay minus any
    /// attack-speed reduction.
    /// </summary>
    public float m_CurAttackDelay;
    public PlayerAi.Status m_status;

    /// <summary>
    /// Seconds spent farther than outrange from the parent; cleared only after a BackToParent pet
    /// comes within half of outrange.
    /// </summary>
    public float outrangedeltatime;
    public float outrange;

    private AnimationControler _animation;
    /// <summary>
    /// Looks up the controller on first use and caches it.
    /// </summary>
    public AnimationControler animControler {
        get {
            if (_animation == null)
                _animation = transform.GetComponent<AnimationControler>();
            return _animation;
        }
    }

    // Use this for initialization
    void Start() {
        m_status = PlayerAi.Status.FindTarget;

        outrangedeltatime = 0;
        outrange = 5;

        _path = new NavMeshPath();
        _pathcount = 0;
        waittime = 0;
        currentwaittime = 0;
        m_target = null;
        targetadder = new Vector3(0, 0, 0);
        if (parent != null) {
            float radius = 0;
            if (parent.GetComponent<CharacterController>() != null)
                radius = parent.GetComponent<CharacterController>().radius;
            else if (parent.GetComponent<CapsuleCollider>() != null)
                radius = parent.GetComponent<CapsuleCollider>().radius;

            aligndistance = Random.Range(-radius, radius);
        }

        // Uses "run01" as the walk animation when the legacy animation component has a state with
        // that name; otherwise walkani stays "walk01".
        foreach (AnimationState anistate in animation) {
            if (anistate.name == "run01")
                walkani = "run01";
        }

		m_Pet = GetComponent<Pet>();

        if (!BiSingleton<UIMgr>.isNull) 
            if (BiSingleton<UIMgr>.Instance.currentUI != null) {
                uiParent = BiSingleton<UIMgr>.Instance.currentUI.transform;
            }
            else {
                Debug.LogWarning("** UIMgr.Instance.currentUI is null");
            }
        else {
            Debug.LogWarning("** UIMgr.Instance is null");
        }
    }

    /// <summary>
    /// id and LV are parallel arrays, so LV must be at least as long as id. Loading stops at the
    /// first id of 0 or the first id and level with no skill data. Entries loaded before that point
    /// are kept, and nothing after it is read.
    /// </summary>
    public void initskill(int[] id, int[] LV) {
        skillList = new List<AiSkillInfo>();
        passiveList = new List<AiSkillInfo>();
        activePassiveList = new List<bool>();

        for(int i = 0; i < id.Length; i++) {
            if (id[i] == 0) return;

            PatnerActiveSkillData patnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(id[i], LV[i]);
            if (patnerActiveSkillData == null) return;

            AiSkillInfo info = new AiSkillInfo(
                0,
                 patnerActiveSkillData.skillrange,
                 patnerActiveSkillData.Runtype,
                 patnerActiveSkillData.RunCount,
                 patnerActiveSkillData.RunCondition,
                 0,
                 id[i],
                 LV[i],
                 string.Empty
             );

            // SkillType 4 entries go to passiveList and are never chosen by getskill; all other
            // types become active skills whose list index is their slot number.
            if (patnerActiveSkillData.SkillType == 4) { // 패시브
                passiveList.Add(info);
            }
            else {
                skillList.Add(info); // 스킬 액티브라면
            }
        }
    }

    
    /// <summary>
    /// Formation slot of this pet: its index in the parent's Player.childs. It returns 0 without a
    /// parent or list, and returns Count when the pet is not in the list.
    /// </summary>
    private int getrotindex() {
        if (parent == null) return 0;
        if (parent.GetComponent<Player>().childs == null) return 0;
        for (int i = 0; i < parent.GetComponent<Player>().childs.Count; i++) {
            if (parent.GetComponent<Player>().childs[i] == gameObject) return i;
        }
        return parent.GetComponent<Player>().childs.Count;
    }
    
    public void OnDamage(GameObject attacker) {
        // Only in dungeon mode, only for pets with AtkRange of at least 3, and only when
        // Random.Range(0, 100) gives 0 to 20, which is 21 of 100 cases.
        if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.DUNGEON) return;

        if (GetComponent<Pet>().m_Data.AtkRange < 3) return;

        if (Random.Range(0, 100) > 20) return;
        m_status = PlayerAi.Status.MoveToAttackPosition;

        Vector3 playerposition = gamemanager.Instance.localplayer.transform.position;
        Vector3 tar = playerposition - attacker.transform.position;
        tar.y = 0;
        tar.Normalize();
        // A point 3 units past the local player on the side away from the attacker. Example:
        // player at (0,0,0) and attacker at (4,0,0) give tar (-1,0,0), so the point is (-3,0,0).
        Vector3 Targetpoint = playerposition + tar * 3;

        NavMeshHit findpoint;

        if (NavMesh.CalculatePath(
            transform.position,
            Targetpoint,
            255,
            _path)) {
            _pathcount = 0;
        }
        else if (NavMesh.FindClosestEdge(
             Targetpoint,
             out findpoint,
             NavMesh.AllAreas)) {
            // The edge point is used only if it stays within 3 units of the player, so the pet
            // still repositions near the player.
            if (Vector3.Distance(playerposition, findpoint.position) < 3.0f &&
                    NavMesh.CalculatePath(
                     transform.position,
                     findpoint.position,
                     255,
                     _path)) {
                _pathcount = 0;
            }
        }

        // Without corners there is nothing to walk, so the pet returns to normal target search.
        if (_path.corners.Length == 0) {
            m_status = PlayerAi.Status.FindTarget;
            _pathcount = 0;
        }
    }
    

    /// <summary>
    /// Number of pets in the parent's Player.childs, or 0 without a parent or list; processmoving
    /// uses it to centre the formation fan.
    /// </summary>
    private int getainums() {
        if (parent == null) return 0;
        if (parent.GetComponent<Player>().childs == null) return 0;
        return parent.GetComponent<Player>().childs.Count;
    }
    
    public void beginskill(string name) {
    }

    public virtual void beginattack() {
		// Attacks start only from Idle or Move, so a running attack, skill or knockdown is never
		// interrupted.
		if(
			GetComponent<Pet>().m_action != Actor.Action.Idle && 
			GetComponent<Pet>().m_action != Actor.Action.Move) {
			return;
		}
		
		if(m_target != null) {
			Quaternion rot = new Quaternion(0,0,0,0);
			float xx = m_target.transform.position.x - transform.position.x;
			float zz = m_target.transform.position.z - transform.position.z;
			// Converts the flat direction to a Unity yaw, where 0 faces +z. Example: a target
			// straight along +x gives atan2(0,1) = 0, so the yaw is 90 and the pet faces +x.
			rot.eulerAngles = new Vector3(0,-Mathf.Atan2(zz, xx)*Mathf.Rad2Deg + 90,0);
			transform.rotation = rot;
		}

        // attacktype is 1-based: 1 maps to Attack1 and "attack01", 2 maps to Attack1 + 1 and
        // "attack02".
        int tmp = (int)Actor.Action.Attack1;
        tmp += attacktype - 1;
		GetComponent<Pet>().m_action = (Actor.Action)tmp;
        GetComponent<Pet>().currentanimationname = new StringBuilder().AppendFormat("attack0{0}", attacktype).ToString();
        animControler.Play(new StringBuilder().AppendFormat("attack0{0}", attacktype).ToString());
    }

    /// <summary>
    /// 선택된 타겟이 공격 범위 안에 있는지 체크
    /// </summary>
    public virtual bool checkvisibleattack() {
        if (m_target == null) return false;
        if (m_target == parent) return false;
        // A dead target is dropped here, so the next processmoving searches again.
        if (m_target.GetComponent<Actor>().m_hp <= 0) {
            m_target = null;
            return false;
        }

        if (m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death)) {
            m_target = null;
            return false;
        }

        Vector3 tar = m_target.transform.position - transform.position;
        // Horizontal distance only; the height difference is ignored.
        float distance = Mathf.Sqrt(tar.x * tar.x + tar.z * tar.z);
        Pet patnerData = GetComponent<Pet>();
        if (patnerData.m_attackrange == null || patnerData.m_attackrange.Length == 0) return false;
        // Index 1 is the maximum attack range; the minimum at index 0 is handled separately in
        // Update.
        float attackRange = patnerData.m_attackrange[1];
        if (distance < patnerData.m_attackrange[1])
            return true;
        return false;
    }

    protected List<Actor> m_targets = new List<Actor>();
    protected List<GameObject> m_targets_visible = new List<GameObject>();


    /// <summary>
    /// 타겟 리스트를 탐색한다.
    /// </summary>
    public virtual List<Actor> _findtargets() {
        // Collects every actor on another team that is neither in the Death state nor at 0 hp. The
        // shared m_targets list is cleared and returned, so each call overwrites the previous
        // result.
        List<Actor> alltargets = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        m_targets.Clear();

        foreach (Actor actor in alltargets) { // 몬스터들
            if (GetComponent<Actor>().m_eTeam == actor.GetComponent<Actor>().m_eTeam) continue;
            if (actor.IsActorState(E_ACTOR_STATE.Death)) continue;
            if (actor.GetComponent<Actor>().m_hp <= 0) continue;

            m_targets.Add(actor.GetComponent<Actor>());
        }

        return m_targets;
    }

    /// <summary>
    /// Candidates must be within 5 units horizontally of the parent; among them it picks the one
    /// nearest to pos in 3D. It returns the parent when no enemy qualifies, so callers treat
    /// "parent" as "no enemy".
    /// </summary>
    public virtual GameObject findtarget(Vector3 pos) {
        List<Actor> alltargets = _findtargets();
        if (alltargets == null) return parent;
        if (alltargets.Count == 0) return parent;
        m_targets_visible.Clear();

        for (int i = 0; i < alltargets.Count; i++) {
            if (alltargets[i].IsActorState(E_ACTOR_STATE.Death)) continue;

            if (alltargets[i].m_hp > 0) {
                float dist = Vector2.Distance(
                    new Vector2(parent.transform.position.x, parent.transform.position.z),
                    new Vector2(alltargets[i].transform.position.x, alltargets[i].transform.position.z));
                if (dist > 5) continue;
                m_targets_visible.Add(alltargets[i].gameObject);
            }
        }

        if (m_targets_visible.Count == 0) return parent;

        GameObject minTargets = m_targets_visible[0];

        // Every candidate is measured from pos.
        Vector3 tar = minTargets.transform.position - pos;
        float distance = Mathf.Sqrt(tar.x * tar.x + tar.y * tar.y + tar.z * tar.z);

        for (int i = 1; i < m_targets_visible.Count; i++) {
            tar = m_targets_visible[i].transform.position - pos;
            float dist = Mathf.Sqrt(tar.x * tar.x + tar.y * tar.y + tar.z * tar.z);
            if (dist < distance) {
                minTargets = m_targets_visible[i];
                distance = dist;
            }
        }

        return minTargets;
    }

    /// <summary>
    /// The 7-unit leash around the parent applies only with a parent and outside BATTLE mode;
    /// otherwise every living enemy qualifies. Unlike the overload above, this one checks only hp,
    /// not the Death state.
    /// </summary>
    public virtual GameObject findtarget() {
        List<Actor> alltargets = _findtargets();
        if (alltargets == null) return parent;
        if (alltargets.Count == 0) return parent;
        m_targets_visible.Clear();
        for (int i = 0; i < alltargets.Count; i++) {
            if (alltargets[i].m_hp > 0) {
                if (parent != null && gamemanager.Instance.m_eGameMode != E_GAME_MODE.BATTLE) {
                    float dist = Vector2.Distance(
                        new Vector2(parent.transform.position.x, parent.transform.position.z),
                        new Vector2(alltargets[i].transform.position.x, alltargets[i].transform.position.z));
                    if (dist > 7) continue;
                }
                m_targets_visible.Add(alltargets[i].gameObject);
            }
        }

        if (m_targets_visible.Count == 0) return parent;

        GameObject minTargets = m_targets_visible[0];

        // Every candidate is measured from the parent when one exists, otherwise from the pet.
        Vector3 tar = minTargets.transform.position - (parent != null ? parent.transform.position : transform.position);
        float distance = Mathf.Sqrt(tar.x * tar.x + tar.y * tar.y + tar.z * tar.z);

        for (int i = 1; i < m_targets_visible.Count; i++) {
            if (parent != null)
                tar = m_targets_visible[i].transform.position - parent.transform.position;
            else
                tar = m_targets_visible[i].transform.position - transform.position; ;
            float dist = Mathf.Sqrt(tar.x * tar.x + tar.y * tar.y + tar.z * tar.z);
            if (dist < distance) {
                minTargets = m_targets_visible[i];
                distance = dist;
            }
        }

        return minTargets;
    }

    public void sortskill() {
    }

    /// <summary>
    /// Asks ZoneMng for the lowest-hp actor on this pet's team and returns an animation name only
    /// when that actor is below full hp. PetType 1 gives "skill0N", other types "pskill0N", where N
    /// is num + 1; for example, slot 0 gives "skill01".
    /// </summary>
    public virtual string getHealString(int num) {
        Actor targetValue = GetComponent<Actor>();
        if (BiSingleton<ZoneMng>.Instance.GetMinHpActor(targetValue, targetValue.m_eTeam, 9999) == null)
            return null;
        Actor actor = BiSingleton<ZoneMng>.Instance.GetMinHpActor(targetValue, targetValue.m_eTeam, 9999);


        if (actor.m_fullhp > actor.m_hp)
            if (this.m_Pet.m_Data.PetType == 1)
                return new StringBuilder().AppendFormat("skill0{0}", (num + 1)).ToString();
            else
                return new StringBuilder().AppendFormat("pskill0{0}", (num + 1)).ToString();
        return null;
    }

    /// <summary>
    /// Returns the animation name for the first living enemy whose horizontal distance lies within
    /// the skill's [attackrange[0], attackrange[1]]. It also turns the pet to face that enemy, so a
    /// non-null result leaves the pet already aimed. It returns null when no enemy is in range.
    /// </summary>
    public virtual string getDealString(int num) {
        Actor[] alltargets = _findtargets().ToArray();
        if (alltargets == null) return null;
        if (alltargets.Length == 0) return null;

        List<GameObject> VisibleTargets = new List<GameObject>();

        for (int i = 0; i < alltargets.Length; i++) {
            if (alltargets[i].GetComponent<Actor>().m_hp > 0) {
                VisibleTargets.Add(alltargets[i].gameObject);
            }
        }

        if (VisibleTargets.Count == 0) return null;

        for (int i = 0; i < VisibleTargets.Count; i++) {
            Vector3 tar = VisibleTargets[i].transform.position - transform.position;
            float distance = Mathf.Sqrt(tar.x * tar.x + tar.z * tar.z);
            if (skillList[num].attackrange[0] <= distance && skillList[num].attackrange[1] >= distance) {
                Quaternion rot = new Quaternion(0, 0, 0, 0);
                rot.eulerAngles = new Vector3(0, -Mathf.Atan2(tar.z, tar.x) * Mathf.Rad2Deg + 90, 0);
                transform.rotation = rot;
                if (this.m_Pet.m_Data.PetType == 1)
                    return new StringBuilder().AppendFormat("skill0{0}", (num + 1)).ToString();
                else
                    return new StringBuilder().AppendFormat("pskill0{0}", (num + 1)).ToString();
            }
        }

        return null;
    }
    public virtual int getskill() {
        Actor myValue = this.gameObject.GetComponent<Actor>();

        // Global throttle: no pet picks a skill until refreshskilltime has passed since
        // gamemanager.skilllasttime.
        if(Time.time - gamemanager.Instance.skilllasttime < gamemanager.Instance.refreshskilltime) {
            return -1;    
        }
        
        List<int> cooltimereadylist = new List<int>();

        // Conditional skills return at once in list order, so an earlier slot wins. RunType 0
        // skills are only gathered when their curcooltime has reached RunCondition, which serves
        // as their cooldown in seconds.
        for (int i = 0; i < this.skillList.Count; i++) {
            if (this.skillList[i] == null) continue;

            if (this.skillList[i].RunType == 0 && this.skillList[i].RunCondition <= this.skillList[i].curcooltime) {
                cooltimereadylist.Add(i);
            }
            else if (this.skillList[i].RunType == 5) {//디버프 팀원이 중독 상태라면
                if (this.IsHaveDebufTeam()) return i;
            }
            else if (this.skillList[i].RunType == 4) { // 나 중독되었다면
                if (this.IsHaveDebufMe()) return i;
            }
            else if (this.skillList[i].RunType == 1) {
                // RunCondition is a fraction of full hp, and RunCount limits how often the skill
                // fires. Example: full hp 1000 and RunCondition 0.3 fire when hp drops below 300,
                // while RunCount is above 0.
                if (this.m_Pet.m_hp < this.m_Pet.m_fullhp * this.skillList[i].RunCondition && this.skillList[i].RunCount > 0) {
                    this.skillList[i].RunCount--;
                    return i;
                }
            }
            else if (this.skillList[i].RunType == 3) { // 팀원이 죽었다면
                Actor dieTeamActor = this.m_Pet.GetDieTeamActor();
                if (dieTeamActor != null) 
                    return i;
            }
            else if (this.skillList[i].RunType == 2) {//  자신이 무적 상태
                if (this.m_Pet.IsActorState(E_ACTOR_STATE.Rebirth) && this.m_Pet.IsActorState(E_ACTOR_STATE.NoDamage)) {
                    this.skillList[i].RunCount--;
                    return i;
                }
            }
        }

        int idx = -1;
        if (cooltimereadylist.Count == 0)
            return idx;
        // Picks one ready timed skill at random; int Random.Range excludes the upper bound, so
        // every ready index is possible. Returns -1 when none is ready.
        idx = Random.Range(0, cooltimereadylist.Count);

        return cooltimereadylist[idx];
    }

    /// <summary>
    /// Unless a path was already set for MoveToAttackPosition, it picks a target, computes an
    /// offset point and a path to it. It then stops when an enemy is within attack range, or
    /// otherwise advances one frame along the path.
    /// </summary>
    private void processmoving() {
        Pet myValue = this.GetComponent<Pet>();
        if (this.m_status != PlayerAi.Status.MoveToAttackPosition) {
            GameObject targets = null;
            // While returning, the parent becomes both the path target and m_target.
            if (this.m_status == PlayerAi.Status.BackToParent)
                this.m_target = targets = this.parent;
            else
                targets = this.findtarget();

            if (targets == null) {
                myValue.SetAction(Actor.Action.Idle);
                this.waittime = 0.0f;
                return;
            }
            Vector3 targetPosition = targets.transform.position;

            CharacterController contrl = targets.GetComponent<CharacterController>();
            CapsuleCollider contrl1 = targets.GetComponent<CapsuleCollider>();

            Quaternion adderrot = new Quaternion(0, 0, 0, 0);
            int idx = getrotindex();
            // centreSlot is the middle slot of the formation fan. With 5 pets it is 2, so slots spread from -72 to +72
            // degrees around the parent's back.
            int centreSlot = (getainums() - 1) / 2;

            if (targets == this.parent) {
                // Fan angle around the parent's back. Example with 5 pets and parent yaw 0: slot 0
                // gets 180 - 72 = 108° and slot 4 gets 180 + 144 - 72 = 252°. Distance is idx/7 +
                // 2 + alignment, so slot 0 stands 2.2 units away and slot 1 stands 2.5. idx % 11
                // wraps slots past the eleventh.
                adderrot.eulerAngles = new Vector3(0, idx % 11 * 36 + 180 + this.parent.transform.localEulerAngles.y - centreSlot * 36, 0);
                aligndistance = 0.2f + 0.3f * (idx % 2);
                this.targetadder = new Vector3(0, 0, idx / 7 + 2 + aligndistance);
                this.targetadder = adderrot * this.targetadder;
            }
            else if (contrl != null && this.m_target != targets) {
                adderrot.eulerAngles = new Vector3(0, Random.Range(0, 8) % 8 * 45, 0);
                this.targetadder = new Vector3(0, 0, Random.Range(contrl.radius, contrl.radius * 2.0f));
                this.targetadder = adderrot * this.targetadder;
            }
            else if (contrl1 != null && this.m_target != targets) {
                adderrot.eulerAngles = new Vector3(0, Random.Range(0, 8) % 8 * 45, 0);
                this.targetadder = new Vector3(0, 0, Random.Range(contrl1.radius, contrl1.radius * 2.0f));
                this.targetadder = adderrot * this.targetadder;
            }
            bool nPath = NavMesh.CalculatePath(this.transform.position, targetPosition + this.targetadder, 255, this._path);
            // Steps further round the fan, 36° per attempt and up to 9 attempts, at alignment 0.2,
            // keeping the first slot that CalculatePath accepts.
            if (targets == this.parent) {
                for (int i = 1; i < 10; i++) {
                    adderrot.eulerAngles = new Vector3(0, idx % 11 * 36 + 180 + this.parent.transform.localEulerAngles.y - centreSlot * 36 + 36 * i, 0);
                    this.aligndistance = 0.2f;
                    this.targetadder = new Vector3(0, 0, idx / 7 + 2 + aligndistance);
                    this.targetadder = adderrot * this.targetadder;
                    nPath = NavMesh.CalculatePath(this.transform.position, targetPosition + this.targetadder, 255, this._path);
                    if (nPath) break;
                }
            }
            this._pathcount = 0;
            // A path needs at least 2 corners to walk. While following a living ally that is still
            // walking, the pet just waits; otherwise it idles and takes the new target.
            if (this._path.corners.Length < 2) {
                if (this.m_target != null &&
                     this.m_target.GetComponent<Actor>().m_eTeam == this.GetComponent<Actor>().m_eTeam &&
                     this.m_target.animation.IsPlaying(walkani) &&
                     !this.m_target.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
                    return;
                myValue.SetAction(Actor.Action.Idle);
                this.waittime = 0.0f;
                m_target = targets;
                return;
            }
            else {
                this.m_target = targets;
            }
        }

        // When chasing an enemy, the pet stops once inside maximum attack range so Update's attack
        // check takes over.
        if (this.m_status != PlayerAi.Status.BackToParent && this.m_status != PlayerAi.Status.MoveToAttackPosition && this.m_target != this.parent) {
            Vector2 toTarget = new Vector2(this.m_target.transform.position.x - this.transform.position.x, this.m_target.transform.position.z - this.transform.position.z);
            if (Mathf.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y) <= this.GetComponent<Pet>().m_attackrange[1]) {
                myValue.SetAction(Actor.Action.Idle);
                this.waittime = 0.0f;
                return;
            }
        }
        // Starts the walk animation with a 0.1 s blend only on the Idle-to-Move change, so it is
        // not restarted every frame.
        if (myValue.m_action == Actor.Action.Idle) {
            this.animControler.Play(walkani, 0.1f);
            myValue.m_action = Actor.Action.Move;
        }
        // Past the last corner: the path is finished, so the pet searches again.
        if (this._path.corners.Length <= this._pathcount + 1) {
            this.m_status = PlayerAi.Status.FindTarget;
            myValue.SetAction(Actor.Action.Idle);
        }
        else {
            Vector3 move = this._path.corners[this._pathcount + 1] - this.transform.position;
            float cornerDist = Mathf.Sqrt(move.x * move.x + move.z * move.z);
            move.Normalize();
            Quaternion quaternion = new Quaternion(0, 0, 0, 0);
            float deltaTime = Time.deltaTime;
            // 57.29578 equals Mathf.Rad2Deg, giving the same yaw mapping as beginattack.
            quaternion.eulerAngles = new Vector3(0, -Mathf.Atan2(move.z, move.x) * 57.29578f + 90, 0);
            if (this.m_target == this.parent) {
                Quaternion quaternion1 = new Quaternion();
                quaternion1.eulerAngles = new Vector3(0, -Mathf.Atan2(move.z, move.x) * 57.29578f + 90, 0);
                this.transform.localRotation = quaternion1;
            }
            else {
                this.transform.localRotation = quaternion;
            }
            move = new Vector3(0, 0, 1);
            move = quaternion * move;
            move *= this.GetComponent<Pet>().m_speed;
            move *= deltaTime;
            // The step is horizontal, so height changes only when the pet snaps onto a corner.
            move = new Vector3(move.x, 0, move.z);
            float stepDist = Mathf.Sqrt(move.x * move.x + move.z * move.z);
            // Clamps to the corner instead of overshooting it when this frame's step is longer
            // than the remaining distance.
            if (stepDist > cornerDist) {
                this.transform.position = this._path.corners[this._pathcount + 1];
            }
            else {
                this.transform.position += move;
            }
            float dx = this._path.corners[this._pathcount + 1].x - this.transform.position.x;
            float dy = this._path.corners[this._pathcount + 1].y - this.transform.position.y;
            float dz = this._path.corners[this._pathcount + 1].z - this.transform.position.z;
            float remainDist = Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
            // Counts as arrived when less than one frame's travel remains, measured in 3D.
            // Example: speed 4 and deltaTime 0.02 give a threshold of 0.08.
            if (remainDist < this.GetComponent<Pet>().m_speed * deltaTime) {
                ++this._pathcount;
                // Reaching the final corner of an attack-position path ends the repositioning and
                // attacks right away.
                if (this.m_status == PlayerAi.Status.MoveToAttackPosition && this._pathcount >= this._path.corners.Length - 1) {
                    this.m_status = PlayerAi.Status.FindTarget;
                    myValue.SetAction(Actor.Action.Idle);
                    this.beginattack();
                }
            }
        }
    }

    private void Update() {
        // Nothing runs, including cooldown ticking, unless the dungeon state is Ing.
        if (DungeonManager.m_eGameState != E_GAME_STATE.Ing) return;
        // Cooldowns tick every frame even while the pet is attacking or using a skill.
        for (int i = 0; i < skillList.Count; i++) {
            if (skillList[i] == null) continue;
            skillList[i].curcooltime += Time.deltaTime;
        }

        Pet patnerData = GetComponent<Pet>();
        m_CurAttackDelay += Time.deltaTime;
        if (parent != null) {
            UpdateAiStatusByParent();
        }

        if (patnerData.m_action == Actor.Action.Idle || patnerData.m_action == Actor.Action.Move) {
            #region 펫 스킬을 쓸수 있는가 검사
            // Banish blocks both skills and basic attacks, but processmoving below still runs.
            if (!gameObject.GetComponent<Pet>().IsBuff(E_BUFF_TYPE.Banish)) {
                int skillnum = getskill();  // 스킬 구하기 
                string anistr = null;
                if (skillnum != -1) {
                    Pet info = GetComponent<Pet>();
                    PatnerActiveSkillData skillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillList[skillnum].id);
                    if (skillData.SkillType == 2) {// 스킬타입 힐
                        anistr = getHealString(skillnum);
                    }
                    else {
                        // Timed skills fire only when getDealString finds an enemy in the skill's
                        // range; conditional skills already met their condition in getskill, so
                        // they play immediately.
                        if (skillData.Runtype == 0) // 상시 스킬
                            anistr = getDealString(skillnum);
                        else if (this.m_Pet.m_Data.PetType == 1) // 조건형 스킬
                            anistr = new StringBuilder().AppendFormat("skill0{0}", (skillnum + 1)).ToString();
                        else
                            anistr = new StringBuilder().AppendFormat("pskill0{0}", (skillnum + 1)).ToString();
                    }


                    // 스킬 사용했으면
                    if (anistr != null) {


                        //  스킬 이름 띄우기
                        GameObject res = Resources.Load("UIItem/skillname") as GameObject;
                        GameObject obj = Instantiate(res) as GameObject;
                        obj.GetComponentInChildren<UILabel>().text = skillData.SkillName;
                        
                        obj.GetComponent<nameTag>().putpos = GetComponent<Player>().HudTextPivot;
                        // The label background is 16 units wide per character of the animation
                        // name, centred with height 40. Example: "skill01" has 7 characters,
                        // giving width 112 starting at x = -56.
                        obj.GetComponentInChildren<UISprite>().drawRegion = new Vector4
                             (-anistr.Length * 16 * 0.5f, -20, 
                             anistr.Length * 16, 40);

                        // Converts the screen point to UI units relative to the screen centre,
                        // scaled to a 720-pixel-high layout. Example: a screen height of 1440
                        // gives rate 0.5.
                        float rate = 720.0f / Screen.height;
                        Vector3 popupPos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(transform.position);
                        popupPos = new Vector3(popupPos.x - Screen.width * 0.5f, popupPos.y - Screen.height * 0.5f, 10f) * rate;
                        obj.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform;
                        obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        obj.transform.position = popupPos;

                        Destroy(obj, 1.5f);

                        m_Pet.curskill = anistr;
						animControler.Play(anistr);

                        GetComponent<Player>().StartSkill();
                        // Frenge marks the pet as busy with a skill. Resetting curcooltime
                        // restarts this slot's cooldown, and the return skips attacking and moving
                        // this frame.
                        patnerData.m_action = Actor.Action.Frenge;
                        skillList[skillnum].curcooltime = 0;
                        gameObject.GetComponent<Actor>().skillLenth = animation[anistr].length;
                        patnerData.m_eSKILL_COMPELET = Player.E_SKILL_COMPELET.Ing;
                        return;
                    }
                }
                #endregion
                #region 펫이 공격을 하는가 검사
                // Basic attacks are considered only while neither repositioning nor returning to
                // the parent.
                if (m_status != PlayerAi.Status.MoveToAttackPosition && m_status != PlayerAi.Status.BackToParent && patnerData.m_Data != null) {
                    float minusAtkSpeed = 0f;
                    // The AttackSpeed buff shortens the delay by fSkillVal percent. Example:
                    // AtkDelay 2 and fSkillVal 25 give 2 - 0.5 = 1.5 seconds.
                    if (patnerData.GetBuff(E_BUFF_TYPE.AttackSpeed) != null)
                        minusAtkSpeed = patnerData.m_Data.AtkDelay * patnerData.GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;

                    if (m_CurAttackDelay >= (patnerData.m_Data.AtkDelay - minusAtkSpeed)) {
                        if (checkvisibleattack()) {
                            // int Random.Range excludes 3, so PetType 1 alternates randomly
                            // between attack 1 and attack 2.
                            if (patnerData.m_Data.PetType == 1)
                                attacktype = Random.Range(1, 3);
                            else
                                attacktype = 1;

                            Vector2 toTarget = new Vector2(m_target.transform.position.x - transform.position.x, m_target.transform.position.z - transform.position.z);
                            // When the target is closer than the minimum range, the pet backs off
                            // to a point on its own side of the target, at the middle of its
                            // range. Example: range [2, 6] puts the point 4 units from the target.
                            if (Mathf.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y) <= GetComponent<Pet>().m_attackrange[0] && 
                                GetComponent<Pet>().m_attackrange[0] > 0) {
                                m_status = PlayerAi.Status.MoveToAttackPosition;

                                Vector2 backOffset = new Vector2(toTarget.x, toTarget.y);
                                backOffset.Normalize();
                                backOffset = -backOffset * (GetComponent<Pet>().m_attackrange[0] + GetComponent<Pet>().m_attackrange[1]) * 0.5f;

                                bool ret = NavMesh.CalculatePath(transform.position,
                                    new Vector3(m_target.transform.position.x + backOffset.x, m_target.transform.position.y, m_target.transform.position.z + backOffset.y),
                                    255,
                                    _path);
                                _pathcount = 0;
                                // With no walkable path the pet attacks from where it stands
                                // instead of repositioning.
                                if (_path.corners.Length < 2) {
                                    patnerData.SetAction(Actor.Action.Idle);
                                    waittime = 0;
                                    m_status = PlayerAi.Status.FindTarget;
                                    beginattack();
                                    return;
                                }
                                return;
                            }
                            else if (attacktype > 0) {
                                beginattack();
                                return;
                            }
                        }
                    }
                }
                else if (m_status == PlayerAi.Status.FindTarget) {
                    // Reached only when m_Data is null while the status is FindTarget.
                    attacktype = 1;
                    beginattack();
                }

                // If an attack just started, the action is no longer Idle or Move, so the pet does
                // not move this frame.
                if (patnerData.m_action != Actor.Action.Idle && patnerData.m_action != Actor.Action.Move) { // 애니메이션 공격중이면 이동을 안함
                    return;
                }
                #endregion
            }
            processmoving();
        }
        else if (patnerData.m_action == Actor.Action.knockDown)
            patnerData.updateKnockDown();
    }

    /// <summary>
    /// Measures horizontal distance to the parent. After more than 3 accumulated seconds beyond
    /// outrange, it finds the enemy nearest the point outrange units from the parent toward the
    /// pet. If that enemy is not the current target, the pet returns to the parent. It resumes
    /// searching once within half of outrange, which is 2.5 with the default 5.
    /// </summary>
    public virtual void UpdateAiStatusByParent() {
        float sgx = parent.transform.position.x - transform.position.x;
        float sgy = parent.transform.position.z - transform.position.z;

        if (Mathf.Sqrt(sgx * sgx + sgy * sgy) > outrange) {
            outrangedeltatime += Time.deltaTime;

            if (outrangedeltatime > 3.0f) {
                Vector3 directpos = new Vector3(sgx, 0, sgy);
                directpos = -directpos.normalized * outrange;

                GameObject target = findtarget(parent.transform.position + directpos);
                if (target != m_target)
                    m_status = PlayerAi.Status.BackToParent;
            }
        }
        else if (m_status == PlayerAi.Status.BackToParent && Mathf.Sqrt(sgx * sgx + sgy * sgy) < outrange * 0.5f) {
            m_status = PlayerAi.Status.FindTarget;
            outrangedeltatime = 0;
        }
    }

    /// <summary>
    /// True when any actor on the pet's team, the pet included, is in a debuff state.
    /// </summary>
    private bool IsHaveDebufTeam() {
        List<Actor> m_AllActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
        for (int i = 0; i < m_AllActor.Count; i++) {
            if (m_AllActor[i].m_eTeam != m_Pet.m_eTeam) continue;
            if (m_AllActor[i].IsDebufState()) {
                return true;
            }
        }

        return false;
    }

    private bool IsHaveDebufMe() {
        if (m_Pet.IsDebufState()) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Default walk animation; Start may replace it with "run01".
    /// </summary>
    private string walkani = "walk01";

    /// <summary>
    /// The index in this list is the skill slot: slot i plays "skill0" or "pskill0" followed by i +
    /// 1.
    /// </summary>
    public List<AiSkillInfo> skillList = new List<AiSkillInfo>();
    public List<AiSkillInfo> passiveList = new List<AiSkillInfo>();
    public List<bool> activePassiveList;

    protected Pet m_Pet;
    private Transform uiParent;
    /// <summary>
    /// 1-based basic attack number chosen in Update and read by beginattack.
    /// </summary>
    protected int attacktype;
    private string[] skillname;
    public string nameHit;
}
