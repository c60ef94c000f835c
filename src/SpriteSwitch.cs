/*
 * Queues a sprite from list by index and applies it to the renderer on the next Update, so the
 * change lands inside the frame loop. Out-of-range indexes and null entries are ignored. A second
 * call before Update replaces the queued sprite.
 */
using UnityEngine;

public class SpriteSwitch : MonoBehaviour {
	public Sprite[] list;
	public SpriteRenderer render;
	Sprite sprToSet = null;

	// Use this for initialization
	void Start () {
		if(render == null)
			render = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(render == null)
			return;

		if(sprToSet != null){
			render.sprite = sprToSet;
			sprToSet = null;
		}
	}

	public void setFrame(int n){
		if(n < 0 || n >= list.Length)
			return;

		if(list[n] != null){
			sprToSet = list[n];
		}
	}
}
