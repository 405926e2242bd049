/// <summary>
/// One hero level of the user level table (UserLevelList): the same row as LevelData (level, need,
/// all), under the name the hero level code uses.
/// </summary>
public class UserLevel : LevelData
{
}
