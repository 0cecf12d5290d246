/*
 * Builds a paged level-select menu of 100 buttons and slides it one page at a time on swipes or
 * arrow taps. Start lays out ten grids of ten buttons named 1 to 100, and shows or hides parts of
 * each one by that level's star count in GameManager. A swipe or arrow tap moves the whole menu 88
 * units with iTween and changes page. ready then blocks input until wait has reset the arrows and
 * one second, the tween's time, has passed. Tapping a numbered button stores the level in
 * GameManager.inlevel and loads the scene for its group of ten.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MenuCreator : MonoBehaviour
{
	/// <summary>
	/// Input gate: cleared when a page move starts, set again by wait.
	/// </summary>
	public bool ready = true;
	/// <summary>
	/// Current page, 0 at start; the swipe checks stop it at 0 and pagecount, and wait hides the
	/// arrow at each end.
	/// </summary>
	public int page;
	public int pagecount = 9;
	public GameObject bt_droite;
	public GameObject bt_gauche;
	public virtual void  Start ()
{
// Each grid sits 90 units right of the last and numbers its buttons from page+1, so the ten calls
// make levels 1 to 100.
createGridMenu(14,15,5,10,-30,21,0);
createGridMenu(14,15,5,10,60,21,10);
createGridMenu(14,15,5,10,150,21,20);
createGridMenu(14,15,5,10,240,21,30);
createGridMenu(14,15,5,10,330,21,40);
createGridMenu(14,15,5,10,420,21,50);
createGridMenu(14,15,5,10,510,21,60);
createGridMenu(14,15,5,10,600,21,70);
createGridMenu(14,15,5,10,690,21,80);
createGridMenu(14,15,5,10,780,21,90);
	bt_gauche = GameObject.Find("Camera/gauche");
	bt_droite = GameObject.Find("Camera/droite");
	// Run once here so the arrows match page 0 before any input.
	StartCoroutine(wait());
}
public virtual void  Update ()
{
}
public virtual void  createGridMenu ( float largeurBT ,   float hauteurBT ,   float nbCol ,   float nbBt ,   float bx ,   float by ,   float page )
{
	int nbCol__ = (int)nbCol;
	for (uint i = 0; i < nbBt; i++) {
	// Button i goes to column i % 5 and row i / 5; e.g. i = 7 gives x = bx + 28 and y = 21 - 15 =
	// 6.
	float posX = (bx + largeurBT * (i % nbCol__));
	float posY = (by - hauteurBT * Mathf.RoundToInt(Mathf.Floor(i / nbCol__)));
	GameObject g = null;
	g = (GameObject)Instantiate(Resources.Load("BtContainer"), new Vector3(posX, posY, 0), Quaternion.identity);
		
		var j = i+1 + page;
		var g_name = j.ToString();
	g.name = g_name;
	TextMesh[] child = g.GetComponentsInChildren<TextMesh>();
		TextMesh tm= null;
		foreach (TextMesh ctm in child){
			if(ctm.gameObject.name.Contains("A_LevelText"))
			tm= ctm;
			}
	var _locked = GameObject.Find(g_name+"/Locked");
	var _starts = GameObject.Find(g_name+"/Stars");
		// Levels 1 to 50 read levelStars[j-1], higher ones read levelStars2[j-51]; a level with
		// stars loses its lock, and one without loses its stars and its number.
		if(j <= 50){
		if(GameManager.levelStars[(int)(j-1)] > 0){
				_locked.gameObject.SetActive(false);
				tm.gameObject.SetActive(true);
				
			}else{
				_starts.gameObject.SetActive(false);
				tm.gameObject.SetActive(false);
			}
		}else{
			if(GameManager.levelStars2[(int)(j-51)] > 0){
				_locked.gameObject.SetActive(false);
				tm.gameObject.SetActive(true);
			}else{
				_starts.gameObject.SetActive(false);
				tm.gameObject.SetActive(false);
			}
		}
	var texte_entier = GameObject.Find(g_name+"/BtBase");
	// The pickable base takes the level number as its name, which On_TouchStart parses.
	texte_entier.name =  g_name;
	tm.text = j.ToString();
	
	
}

}
public virtual void  On_SwipeEnd ( Gesture gesture )
{
	if (ready == true) {
		Debug.Log("" + gesture.swipe);
		// Left moves the menu +88 in x and goes to the next page; Right moves it back.
		if (gesture.swipe.ToString() == "Left") {
			if (page != pagecount) {
			 iTween.MoveTo(gameObject, iTween.Hash("x", this.gameObject.transform.position.x + 88, "y", 10, "z", 0, "delay", 0, "time", 1, "looptype" , "none", "easetype" , "EaseInOutBack"));
			 page++;
			ready = false;
			StartCoroutine(wait());
			}
		}
		else
		if (gesture.swipe.ToString() == "Right" && page != 0) {
			 iTween.MoveTo(gameObject, iTween.Hash("x", this.gameObject.transform.position.x - 88, "y", 10, "z", 0, "delay", 0, "time", 1, "looptype" , "none", "easetype" , "EaseInOutBack"));
			 page--;
			ready = false;
			StartCoroutine(wait());
		}
	}
}

public virtual void On_TouchStart ( Gesture gesture )
{
Debug.Log ("ok");
if (gesture.pickObject != null && ready == true) {
		if(gesture.pickObject.name == "droite"){
				iTween.MoveTo(gameObject, iTween.Hash("x", this.gameObject.transform.position.x + 88, "y", 10, "z", 0, "delay", 0, "time", 1, "looptype" , "none", "easetype" , "EaseInOutBack"));
				page++;
				ready = false;
				StartCoroutine(wait());
				}else if(gesture.pickObject.name == "gauche"){
				iTween.MoveTo(gameObject, iTween.Hash("x", this.gameObject.transform.position.x - 88, "y", 10, "z", 0, "delay", 0, "time", 1, "looptype" , "none", "easetype" , "EaseInOutBack"));
				page--;
				ready = false;
				StartCoroutine(wait());
				}else{
				// Any other picked object must have a numeric name, or int.Parse throws.
				GameManager.inlevel = int.Parse(gesture.pickObject.name);
				float path = -5000;
var v3 = gameObject.transform.position;
			v3.x=path;
gameObject.transform.position = v3;
Destroy(bt_droite);
Destroy(bt_gauche);
// Scene is levelN with N the level number over ten rounded up, e.g. 23 loads level3; above 100
// nothing loads.
if(int.Parse(gesture.pickObject.name) <= 10)
Application.LoadLevel("level1");
else if(int.Parse(gesture.pickObject.name) > 10 && int.Parse(gesture.pickObject.name) <= 20)
Application.LoadLevel("level2");
else if(int.Parse(gesture.pickObject.name) > 20 && int.Parse(gesture.pickObject.name) <= 30)
Application.LoadLevel("level3");
else if(int.Parse(gesture.pickObject.name) > 30 && int.Parse(gesture.pickObject.name) <= 40)
Application.LoadLevel("level4");
else if(int.Parse(gesture.pickObject.name) > 40 && int.Parse(gesture.pickObject.name) <= 50)
Application.LoadLevel("level5");
else if(int.Parse(gesture.pickObject.name) > 50 && int.Parse(gesture.pickObject.name) <= 60)
Application.LoadLevel("level6");
else if(int.Parse(gesture.pickObject.name) > 60 && int.Parse(gesture.pickObject.name) <= 70)
Application.LoadLevel("level7");
else if(int.Parse(gesture.pickObject.name) > 70 && int.Parse(gesture.pickObject.name) <= 80)
Application.LoadLevel("level8");
else if(int.Parse(gesture.pickObject.name) > 80 && int.Parse(gesture.pickObject.name) <= 90)
Application.LoadLevel("level9");
else if(int.Parse(gesture.pickObject.name) > 90 && int.Parse(gesture.pickObject.name) <= 100)
Application.LoadLevel("level10");
				}
		}
	}
/// <summary>
/// Hides the left arrow on page 0 and the right one on the last page, then re-enables input after
/// one second.
/// </summary>
public virtual IEnumerator wait ()	{
	if (page == 0) {
	bt_gauche.SetActive(false);
	} else {
	bt_gauche.SetActive(true);
	}
	if (page == pagecount) {
	bt_droite.SetActive(false);
	} else {
	bt_droite.SetActive(true);
	}
	yield return new WaitForSeconds(1);
	ready = true;
}
}
