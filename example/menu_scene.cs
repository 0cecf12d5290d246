using System;
using UnityEngine;

// The level menu: built at Start, then a Left swipe, a tap on the right arrow and a tap on level 23.
public static class menu_scene
{
	static MenuCreator menu;

	static void frames(int count)
	{
		for (int i = 0; i < count; i++) Frame.advance(0.1f);
	}

	static void show(string what)
	{
		Console.WriteLine("  " + what + ": page " + menu.page + ", menu x " + menu.transform.position.x.ToString("0.##")
			+ ", gauche shown " + menu.bt_gauche.activeSelf + ", droite shown " + menu.bt_droite.activeSelf + ", ready " + menu.ready);
	}

	// The button's parts, "(hidden)" after those switched off.
	static string button(string level)
	{
		GameObject b = GameObject.Find("/" + level);
		string s = "  button " + level + ":";
		foreach (Transform c in b.transform) s += " " + c.name + (c.gameObject.activeSelf ? "" : "(hidden)");
		return s + ", text \"" + b.GetComponentsInChildren<TextMesh>(true)[0].text + "\"";
	}

	public static void run()
	{
		Console.WriteLine("== menu scene");
		Frame.reset();
		var cam = new GameObject("Camera");
		new GameObject("gauche").transform.parent = cam.transform;
		new GameObject("droite").transform.parent = cam.transform;
		// levels 1 to 5 and 60 already won
		for (int i = 0; i < 5; i++) GameManager.levelStars[i] = 1;
		GameManager.levelStars2[9] = 1;
		menu = new GameObject("Menu").AddComponent<MenuCreator>();
		menu.Start();
		frames(3);
		string origins = "";
		for (int p = 0; p < 10; p++) origins += " " + GameObject.Find("/" + (p * 10 + 1)).transform.position.x;
		Console.WriteLine("  10 pages of 10 buttons, first button x of each page:" + origins);
		Console.WriteLine(button("3"));
		Console.WriteLine(button("23"));
		Console.WriteLine(button("60"));
		show("after Start");

		menu.On_SwipeEnd(new Gesture { swipe = EasyTouch.SwipeType.Left });
		show("Left swipe");
		frames(10);
		show("1 s later");

		menu.On_TouchStart(new Gesture { pickObject = GameObject.Find("Camera/droite") });
		frames(10);
		show("droite tapped, 1 s later");

		GameObject arrow = menu.bt_droite;
		// a touch on level 23 hits its base, renamed "23" inside the button "23"
		menu.On_TouchStart(new Gesture { pickObject = GameObject.Find("23/23") });
		Console.WriteLine("  level 23 tapped: GameManager.inlevel " + GameManager.inlevel + ", menu x " + menu.transform.position.x
			+ ", arrows destroyed " + (arrow == null) + ", loaded level " + Application.loadedLevelName);
	}
}
