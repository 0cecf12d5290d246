// Stand-in for the EasyTouch library's Gesture (swipe and pickObject only); the library is not rebuilt.
using UnityEngine;

public class EasyTouch {
	public enum SwipeType { None, Left, Right }
}

public class Gesture {
	public EasyTouch.SwipeType swipe;
	public GameObject pickObject;
}
