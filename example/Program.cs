// The engine's part: builds the scenes that the game's code looks up, calls the lifecycle methods and
// callbacks that Unity, the touch library and the physics engine would call, runs frames and prints
// what came out.
public static class Program
{
	public static void Main()
	{
		menu_scene.run();
		level_scene.run();
		terrain_scene.run();
	}
}
