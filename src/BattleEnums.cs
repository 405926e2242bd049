using System;

// The fight code's enums: teams, damage, actor state flags, buffs, skill effects and targets,
// passives, pets and monster grades. Values that tables or packets carry as ints are fixed here and
// the table files shipped in src/Resources use these numbers.

/// <summary>
/// An actor's side. Runa.cs swaps sides with `m_eTeam == 0 ? Team1 : Team0` and its comment calls
/// the other side "Enemy(1)": the player's side is 0 and the monsters' side is 1.
/// Team0/ALLY and Team1/Enemy are other spellings of Blue and Red.
/// </summary>
public enum E_TEAM
{
	Blue = 0,
	Red = 1,

	Team0 = Blue,
	Team1 = Red,
	ALLY = Blue,
	Enemy = Red,
}

/// <summary>
/// The element of a hit, cast from the tables' AtkAtt/DamageType columns. It indexes
/// gamemanager.SkillTypeHitEffects (7 entries). The elements follow the order of the resist
/// fields (Fre, Ire, Tre, Pre, Hre, Dre) and of the monsters' MaxResi_* columns.
/// </summary>
public enum E_DAMAGE_TYPE
{
	Physical = 0,
	Fire,
	Cold,
	Thunder,
	Poison,
	Holy,
	Dark,
}

/// <summary>
/// An actor's state bits, kept or-ed together in a uint (Actor.AddActorState, ClearActorState,
/// IsActorState); callers combine them with |.
/// </summary>
[Flags]
public enum E_ACTOR_STATE : uint
{
	None					= 0,
	Death					= 1u << 0,
	NoDamage				= 1u << 1,
	invisible				= 1u << 2,
	NoTarget				= 1u << 3,
	Rebirth					= 1u << 4,
	NoDamageMotion			= 1u << 5,
	GameObjectDestroy		= 1u << 6,
	NoAttack				= 1u << 7,
	INVISIBLE_1				= 1u << 8,
	NO_CRITICAL				= 1u << 9,
	fullinvincible			= 1u << 10,
	Enemy_notarget			= 1u << 11,
	Skill01					= 1u << 12,
	SkillTarget01			= 1u << 13,
	ActionEnd				= 1u << 14,
	DisableMove				= 1u << 15,
	NotCheckStartTrigger	= 1u << 16,
	State_CantSkill			= 1u << 17,
	State_LookAround		= 1u << 18,
	State_Attack			= 1u << 19,
	NotGainExp				= 1u << 20,
	PCFunc					= 1u << 21,
	NotCubicRebirth			= 1u << 22,
}

/// <summary>
/// A buff or debuff on an actor (BUFF_STATUS.eType). The skill tables' effect columns
/// (skillinfo.eEffectType, MobSkillData.effecttype, PatnerActiveSkillData.Buff, the guild buffs of
/// CrusaderData.buff) hold these numbers: Actor.CheckBuff casts an E_SKILL_EFFECT_TYPE straight to
/// this type, so both share one numbering and 0 is "no effect".
/// </summary>
public enum E_BUFF_TYPE
{
	None						= 0,

	// 공격 (attack)
	WeaponDamage				= 1,
	WeaponDamagePecent			= 2,
	WeaponDamageSec				= 3,
	WeapnDamagePercentPerSec	= 4,
	AreaWeaponDamagePerSec		= 5,
	DamagePercent				= 6,
	CriticalHitChance			= 7,
	CriticalDamage				= 8,
	AttackSpeed					= 9,
	HitRate						= 10,
	TargetHpPercentAddDamage	= 11,
	MultiShot					= 12,
	ShootSingle					= 13,

	// 방어 (defence)
	Defence						= 14,
	DefenceSec					= 15,
	DecDefenceByEnemy			= 16,
	Hp							= 17,
	RecoveryHpPerSecond			= 18,
	ReflectionDamage			= 19,
	FireResi					= 20,
	ColdResi					= 21,
	ThunderResi					= 22,
	PoisonResi					= 23,
	HolyResi					= 24,
	DarkResi					= 25,
	AllResi						= 26,

	// 능력치 (stats)
	IncStrengh					= 27,
	IncDexterity				= 28,
	IncInteligence				= 29,
	IncVitality					= 30,
	IncStat						= 31,
	MoveSpeed					= 32,
	IncSpeedAllAni				= 33,

	// 상태 (state)
	Silence						= 34,
	InVisible					= 35,
	Banish						= 36,
	KillDecCoolTime				= 37,
	KillInitLifeTime			= 38,
	SkillAddToDebuff			= 39,
	DamageMyHpRatePerThreeSec	= 40,
	BleedInc					= 41,
	AddDamagePerEnemyHpCaseBaseAttack	= 42,
	HolyWeaponDamageCaseBaseAttack		= 43,
	PassiveAllResiAllEnemy		= 44,
	SkillEffectIncreaseEXA		= 45,

	// 길드 버프 (guild buffs of the crusade, DataLoader.m_DungeonTeamBuffData)
	NUM_GUILDBUFF1				= 46,
}

/// <summary>
/// An effect slot of a skill (skillinfo.eEffectType, SkillDamageInfo.eEffectType). The slots that
/// become buffs carry the E_BUFF_TYPE number of the same buff (Actor.CheckBuff casts one to the
/// other); the effects that act at once (recovery, cooldown, bloodsucking, damage by hp) number on
/// from 100 so they never read as a buff.
/// </summary>
public enum E_SKILL_EFFECT_TYPE
{
	NONE								= E_BUFF_TYPE.None,

	WeaponDamageAdd						= E_BUFF_TYPE.WeaponDamage,
	HpAdd								= E_BUFF_TYPE.Hp,
	WeapnDamagePercentPerSec			= E_BUFF_TYPE.WeapnDamagePercentPerSec,
	KillDecCoolTime						= E_BUFF_TYPE.KillDecCoolTime,

	RecoveryHp							= 100,
	RecoveryMP							= 101,
	DecAllCoolTimeAtCompleteCondition	= 102,
	HitDecCoolTime						= 103,
	HitDecAllSkillCoolTime				= 104,
	HIt_Bloodsucking					= 105,
	KillDecAllSkillCoolTime				= 106,
	EnemyAddDamageRateHp				= 107,
	EnemyAddDamageRateHpForAddObject	= 108,
	MyAddAttackDamageRateHp				= 109,
	IncCriticalChanceBySkill			= 110,
}

/// <summary>
/// Who an effect slot lands on (Actor.CheckBuff: Me/Ally on the caster's team, Enemy/AllEnemy on
/// the others). Cast from the tables' effecttarget/BuffTarget columns.
/// </summary>
public enum E_SKILL_TARGET_TYPE
{
	Me = 0,
	Ally,
	Enemy,
	AllEnemy,
}

/// <summary>
/// Where a buff's effect object sits on the actor (Actor.SetBuffStatus).
/// </summary>
public enum E_BUFF_POS
{
	None = 0,
	Head,
	Foot,
}

/// <summary>
/// The extra reaction a hit causes (skillinfo.AddEffect, MobSkillData.addeffecttype), cast from the
/// tables; 0 is none.
/// </summary>
public enum E_ADD_EFFECT
{
	None = 0,
	Stun,
	Levitation,
	Fear,
}

/// <summary>
/// A hero's passive skill: PassiveSkillInfo.type holds this number (Player.IsPassive compares
/// `chck.type == (int)ePassive`); 0 is none.
/// </summary>
public enum E_PASSIVE_SKILL
{
	None = 0,

	// 능력치 (stats)
	Strength,
	Dexterity,
	Intelligence,
	Vitality,
	StrengthForLv,
	DexterityForLv,
	IntelligenceForLv,
	VitalityForLv,
	Hp,
	IncFullHp,
	Defence,
	IncDefencePecent,
	AllResi,
	WeaponDamage,
	Critical,
	CriticalDamage,
	CoolDown,
	MoveSpeed,
	DodgeRate,
	IncBaseAttackSpeed,

	// 회복 (recovery)
	RecoveryHp,
	RecoverySpeedHpCaseIdle,
	RecoveryMpCaseEmpty,
	BloodSuckingCaseHit,

	// 전투 (fight)
	IgnorDefence,
	DecDamage,
	DecResiToEnemy,
	IncAllTargetDamage,
	IncDamgeCaseTargetHp,
	DecAllDamageCaseDownHp,
	IncAllDamageCaseDownHp,
	IncStatStaticTimeAfterStartGame,

	// 파트너 (partners)
	IncDpToPet,
	IncHpToPet,
	IncCriticalToPet,
	DecAllDamageToPet,
	RecoveryHpCaseAllDiePet,
	CriticalChanceCaseAllDiePet,
}

/// <summary>
/// A monster's passive skill: MonsterPassiveSkillData.Buff holds this number (Enemy.IsPassive).
/// </summary>
public enum E_MONSTER_PASSIVE
{
	None = 0,
	OnceRebirthCaseDeath,
	CountAttack,
	DecDamage,
	AddTargetFearCaseBaseAttack,
	AddTargetPoisonCaseBaseAttack,
	AddTargetStunCaseBaseAttack,
	DecTargetDefenceCaseBaseAttack,
}

/// <summary>
/// How a partner's skill works, cast from PatnerActiveSkillData.SkillType.
/// </summary>
public enum E_PET_SKILL_TYPE
{
	Passive = 0,
	ImmediatelySkill,
	Bullet,
	Heal,
}

/// <summary>
/// Whom a partner's skill aims at (PatnerActiveSkillData.eTargetType).
/// </summary>
public enum E_PET_SKILL_TARGET
{
	Target = 0,
	AllTarget,
	Single,
	RandomTarget,
}

/// <summary>
/// How a partner's bullet flies (PetBulletInfo.m_eBulletType).
/// </summary>
public enum E_PET_BULLET_TYPE
{
	Straight = 0,
}

/// <summary>
/// Which partner is shown in the arena's fight screen (BattleGameUI).
/// </summary>
public enum E_BATTLEPET
{
	None = 0,
}

/// <summary>
/// The partner squads of the partner screen: squad 1 is slots 0-3, squad 2 slots 4-7
/// (PartnerEquipUI.ResetSlotInfo).
/// </summary>
public enum E_PETCORPS
{
	None = 0,
	EP_CORPS1,
	EP_CORPS2,
}

/// <summary>
/// A monster's grade, the MonGrade column of the monster table (MonsterData.eGrade): the shipped
/// MonsterData.csv gives its ordinary monsters 1 and its boss 3.
/// </summary>
public enum E_ENEMY_GRADE
{
	Normal = 1,
	Elite = 2,
	Boss = 3,
}

/// <summary>
/// The monster table's stat columns, in the order MonsterDataList reads them into
/// MonsterData.eEneymyStat (float[23]): each name is a column of the table. MonsterStruct is the
/// same list under the name Enemy.cs uses.
/// Levitation_Resist is the push-back resistance EnemyLevitationState reads (its local is called
/// fPushBackResist): it is another name of knockBackResi, which is last so that the loader, which
/// stops after 23 values, reads every column once.
/// </summary>
public enum E_ENEMY_STAT
{
	attackenddelay = 0,
	visual,
	attackregion1,
	attackregion2,
	PercentUpgrate,
	monsterdamageRange,
	monsterDefence,
	movingSpeed,
	criticalRate,
	dodgeRate,
	knockbackDist,
	downPower,
	downResi,
	stunResi,
	fearResi,
	poisonResi,
	MaxResi_Fire,
	MaxResi_Ice,
	MaxResi_Thunder,
	MaxResi_Poison,
	MaxResi_Holy,
	MaxResi_Dark,
	knockBackResi,

	Levitation_Resist = knockBackResi,
}

/// <summary>
/// E_ENEMY_STAT under the name Enemy.cs indexes MonsterData.eEneymyStat with.
/// </summary>
public enum MonsterStruct
{
	attackenddelay		= E_ENEMY_STAT.attackenddelay,
	visual				= E_ENEMY_STAT.visual,
	attackregion1		= E_ENEMY_STAT.attackregion1,
	attackregion2		= E_ENEMY_STAT.attackregion2,
	PercentUpgrate		= E_ENEMY_STAT.PercentUpgrate,
	monsterdamageRange	= E_ENEMY_STAT.monsterdamageRange,
	monsterDefence		= E_ENEMY_STAT.monsterDefence,
	movingSpeed			= E_ENEMY_STAT.movingSpeed,
	criticalRate		= E_ENEMY_STAT.criticalRate,
	dodgeRate			= E_ENEMY_STAT.dodgeRate,
	knockbackDist		= E_ENEMY_STAT.knockbackDist,
	downPower			= E_ENEMY_STAT.downPower,
	downResi			= E_ENEMY_STAT.downResi,
	stunResi			= E_ENEMY_STAT.stunResi,
	fearResi			= E_ENEMY_STAT.fearResi,
	poisonResi			= E_ENEMY_STAT.poisonResi,
	MaxResi_Fire		= E_ENEMY_STAT.MaxResi_Fire,
	MaxResi_Ice			= E_ENEMY_STAT.MaxResi_Ice,
	MaxResi_Thunder		= E_ENEMY_STAT.MaxResi_Thunder,
	MaxResi_Poison		= E_ENEMY_STAT.MaxResi_Poison,
	MaxResi_Holy		= E_ENEMY_STAT.MaxResi_Holy,
	MaxResi_Dark		= E_ENEMY_STAT.MaxResi_Dark,
	knockBackResi		= E_ENEMY_STAT.knockBackResi,
	Levitation_Resist	= E_ENEMY_STAT.Levitation_Resist,
}

/// <summary>
/// Index of CharStatusData.Ability. The order is BattleUI's, which reads Ability[0..15] into
/// Str, Dex, Vit, Int, KnockDist, DownPW, StunP, KnocP, PoisP, PearP, Fre, Ire, Tre, Pre, Hre, Dre.
/// </summary>
public enum eSTATUS_ABILITY_TYPE
{
	eABL_Str = 0,
	eABL_Dex,
	eABL_Vit,
	eABL_Int,
	eABL_KnockDist,
	eABL_DownPW,
	eABL_StunP,
	eABL_KnocP,
	eABL_PoisP,
	eABL_PearP,
	eABL_Fre,
	eABL_Ire,
	eABL_Tre,
	eABL_Pre,
	eABL_Hre,
	eABL_Dre,

	eABL_MAX,
}

/// <summary>
/// Who took a hit, sent with the UI event "INGAME_ResciveDamege" (BattleGameUI.ResiveDamege).
/// Senders spell the local player "player", the receiver "Player": one value.
/// </summary>
public enum BattleOBJType
{
	Player = 0,
	Pet,
	Friend,

	player = Player,
}

/// <summary>
/// The legs of a TurnAroundBullet's flight: out, pause, back.
/// </summary>
public enum E_BULLET_TUNAROUND_STEP
{
	GoFront = 0,
	Delay,
	Back,
}

/// <summary>
/// The slots of AutoPlay.mAiList (SkillManager reads the ATTACK one): the same order as
/// AutoPlay.AI_TYPE, Move 0, Att 1, Navi 2.
/// </summary>
public enum E_AISTATE
{
	MOVE	= AutoPlay.AI_TYPE.Move,
	ATTACK	= AutoPlay.AI_TYPE.Att,
	NAVI	= AutoPlay.AI_TYPE.Navi,
}

/// <summary>
/// setStateEnemyFsmAction reads a monster's attack range with this as an index of
/// MonsterData.eEneymyStat: the first attack range column.
/// </summary>
public enum E_ENEMY_STATE
{
	AttackRange = E_ENEMY_STAT.attackregion1,
}

/// <summary>
/// The fixed skill ids of the arena's global modifiers: the monster skill rows 9999 (applied to
/// the players) and 9998 (applied to the partners) that Player, Pet and Actor.SetBuffStatus read.
/// </summary>
public enum SKILL_ID
{
	PET_ARENA = 9998,
	PLAYER_ARENA = 9999,
}
