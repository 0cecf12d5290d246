using System.Collections;

/// <summary>
/// The game's progress, read and written statically by the menu and the levels. A level with
/// stars > 0 is unlocked in the menu.
/// </summary>
public static class GameManager
{
	// Stars of levels 1 to 50 and of levels 51 to 100.
	public static int[] levelStars = new int[50];
	public static int[] levelStars2 = new int[50];
	// The level picked in the menu.
	public static int inlevel;

	// A win gives the level played its star, indexed as MenuCreator reads it.
	public static IEnumerator wine ()
	{
		if (inlevel <= 50) {
			levelStars[inlevel - 1] = 1;
		} else {
			levelStars2[inlevel - 51] = 1;
		}
		yield break;
	}

	// A loss leaves the stars as they are.
	public static IEnumerator lose ()
	{
		yield break;
	}
}
