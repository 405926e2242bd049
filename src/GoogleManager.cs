using UnityEngine;

/// <summary>
/// The game's side of Google Play games (sign-in, achievements, leaderboards) over the
/// AndroidGooglePlus plugin. Off Android there is no plugin: sign-in reports failure at once and
/// the rest does nothing.
/// </summary>
public class GoogleManager
{
	public delegate void _onLoginScucess(bool isScucess, int type, string accountID);

	/// <summary>Told the sign-in result, with the Google account type and the player id.</summary>
	public _onLoginScucess m_onLoginScucess;

	/// <summary>The signed-in player's id; empty until a sign-in succeeds.</summary>
	public string AccountID = string.Empty;

	static GoogleManager instance;

	public static GoogleManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GoogleManager();
			return instance;
		}
	}

	static bool HasPlugin
	{
		get { return Application.platform == RuntimePlatform.Android && AndroidGooglePlus.GetJavaInstance() != null; }
	}

	/// <summary>
	/// Starts the sign-in; the plugin answers through OnAuthenticated.
	/// </summary>
	public void Authenticate()
	{
		if (!HasPlugin || !AndroidGooglePlus.GetInstance().IsValid())
		{
			OnAuthenticated(false, string.Empty);
			return;
		}
		AndroidGooglePlus.GetInstance().Login();
	}

	/// <summary>
	/// The sign-in result: keeps the player id and tells m_onLoginScucess.
	/// </summary>
	public void OnAuthenticated(bool isSuccess, string playerId)
	{
		AccountID = isSuccess ? (playerId ?? string.Empty) : string.Empty;
		if (m_onLoginScucess != null)
			m_onLoginScucess(isSuccess, (int)LoginUI.E_LoginType.Google, AccountID);
	}

	public void SignOut()
	{
		AccountID = string.Empty;
		if (HasPlugin)
			AndroidGooglePlus.GetInstance().Logout();
	}

	public void ShowAchievementsUI()
	{
		if (HasPlugin)
			AndroidGooglePlus.GetInstance().DisplayAchievement();
	}

	public void ShowLeaderboardUI()
	{
		if (HasPlugin)
			AndroidGooglePlus.GetInstance().DisplayAllLeaderboard();
	}

	public void UnlockAchievement(string achievementId)
	{
		if (HasPlugin && !string.IsNullOrEmpty(achievementId))
			AndroidGooglePlus.GetInstance().UnlockAchievement(achievementId);
	}

	public void SubmitScore(string leaderboardId, int score)
	{
		if (HasPlugin)
			AndroidGooglePlus.GetInstance().SubmitScore(leaderboardId, score);
	}
}
