using UnityEngine;

public class MiniGestureRecognizer : MonoBehaviour {
	public enum SwipeDirection { Up, Down, Right, Left };

	Vector2  lastPosition;
	 
	Vector2  firstPressPos;
	Vector2  secondPressPos;
	Vector2  currentSwipe;

	public static event System.Action<SwipeDirection> Swipe = delegate {};

	// Update is called once per frame
	void Update () {
		SwipeUpdate ();
	}

	//Compares the distance between the last two positions of mouse fingers, and fires the corresponding swipe
	public void SwipeUpdate ()
	{
		if (Input.GetMouseButtonDown (0)){
			firstPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		}
		if (Input.GetMouseButtonUp (0)){
			secondPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// After normalizing, the cross-axis bound of 0.5 allows about 30 degrees off each
			// axis. A tap with no movement stays zero and fires nothing.
			currentSwipe.Normalize();

			//swipe upwards
			if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f){
				Debug.Log("up swipe");
				Swipe(SwipeDirection.Up);
			}
			//swipe down
			if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f){
				Debug.Log("down swipe");
				Swipe(SwipeDirection.Down);
			}
			//swipe left
			if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
				Debug.Log("left swipe");
				Swipe(SwipeDirection.Left);
			}
			//swipe right
			if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
				Debug.Log("right swipe");
				Swipe(SwipeDirection.Right);
			}
		}
	}



}
