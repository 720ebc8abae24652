/// <summary>
/// Serializable holder for saved level progress: per-level star counts and unlock flags, a high
/// score and a first-start flag; its array getters and setters pass the arrays themselves, not
/// copies.
/// </summary>
[System.Serializable]
public class LevelData
{
	private int[] stars;
	private int highScore;
	private bool[] levels;
	private bool isGameStartedFirstTime;

	public int[] getStars() { return stars; }
	public void setStars(int[] value) { stars = value; }
	public int getHighScore() { return highScore; }
	public void setHighScore(int value) { highScore = value; }
	public bool[] getLevels() { return levels; }
	public void setLevels(bool[] value) { levels = value; }
	public bool getIsGameStartedFirstTime() { return isGameStartedFirstTime; }
	public void setIsGameStartedFirstTime(bool value) { isGameStartedFirstTime = value; }
}
