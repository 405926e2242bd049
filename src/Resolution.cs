/*
 * Defines publishing targets and global game constants, plus helpers that fit a camera to a 16:9
 * band and that cover the bars above or below it.
 */
using UnityEngine;


public enum E_PUBLISH_TYPE
{
    Germany,
    France,
    Nautilus_France,
    Nautilus_Germany,
    Weme,
    Cyronex,
    Weldato,
}

public class DqGlobal 
{
	public const int MAX_EQQUIP_PARTNER = 3;			// 분신 소유 가능 갯수 
	public const int MAX_MIX_MATEARIAL = 5;				// 조합 추가 재료 갯수
	public const string VILLAGE_SCENE_NAME = "Village00";
	public const int FriendSkillChance = 30;
	public const int MAX_SUB_LEARN_ACITIVE_SKILL = 5;
	public const int MAX_SUB_LEARN_PASSIVE_SKILL = 4;
	public const int HIT_MOTION_ENEMY_CHANCE = 200;
	public const string Leaderbordid = "YOUR_LEADERBOARD_ID";
	private const int WIDTH = 16;
	private const int HEIGHT = 9;

	public static string FtpRoot = "http://updates.example";
    public static E_PUBLISH_TYPE ePublishType = E_PUBLISH_TYPE.Germany;

    public static string PublishPath = "Germany/Release";

	public static string GetFtpPathRoot()
	{
		return FtpRoot;
	}

	public static void SetResolution(Camera camera)
	{
		int windowwidth = Screen.width;
		int windowheight = Screen.height;

		//16:9 wide
		float ratio = (float)windowwidth / WIDTH * HEIGHT / windowheight;
		float y = (1.0f - ratio)/2;

		camera.rect = new Rect(0,0 + y, 1, ratio);
	}

	public static void SetResolutionEmpity(Camera camera,bool isTop) //isTop 방향이 아래인가? 
	{
		int windowwidth = Screen.width;
		int windowheight = Screen.height;

		float ratio = (float)windowwidth / WIDTH * HEIGHT / windowheight;
		float y = (1.0f - ratio)/2;
	
		// Both rects are y high. isTop true puts the rect at the bottom starting at 0; false puts
		// it at the top starting at 1 - y.
		if(isTop)
		{
			camera.rect = new Rect(0, 0, 1, (1.0f - ratio) * 0.5f);
		}
		else
		{
			camera.rect = new Rect(0, (1 - y), 1, (1.0f - ratio) * 0.5f);
		}
	}
}
