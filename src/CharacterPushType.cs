using System;

/// <summary>
/// How far and how hard one attack animation of a hero pushes what it hits: one line of the push
/// table that gamemanager.loadcharacterpushtype reads (three header lines, then one line per job
/// and animation). Columns: job, action (the animation name), stiff time (seconds the attacker's
/// animation pauses on a hit), distance (knock-back distance), blow chance (0..1, compared with a
/// roll in [0, 1]).
/// The job column is the Job_Type number or its name (IS_JOB_GUARDIAN ...).
/// </summary>
public class CharacterPushType
{
	public gamemanager.Job_Type job;
	public string Action;
	public float StiffTime;
	public float Distance;
	public float BlowChance;

	public void read(string line)
	{
		char[] delimiterChars = { ',', '\t' };
		string[] words = line.Split(delimiterChars);

		job = ParseJob(words[0].Trim());
		Action = words[1].Trim();
		StiffTime = ParseFloat(words, 2);
		Distance = ParseFloat(words, 3);
		BlowChance = ParseFloat(words, 4);
	}

	static gamemanager.Job_Type ParseJob(string word)
	{
		int code;
		if (int.TryParse(word, out code))
			return (gamemanager.Job_Type)code;

		return (gamemanager.Job_Type)Enum.Parse(typeof(gamemanager.Job_Type), word, true);
	}

	static float ParseFloat(string[] words, int index)
	{
		if (index >= words.Length || words[index].Trim().Length == 0)
			return 0f;
		return float.Parse(words[index].Trim(), System.Globalization.CultureInfo.InvariantCulture);
	}
}
