/*
 * Hides its object at startup and shows it again once preloading finishes.
 */
using UnityEngine;

public class EnableOnPreloadFinish : MonoBehaviour {

	void Awake ()
	{
		Preloader.instance.OnPreloadFinish += () => 
		{
			gameObject.SetActive(true);
			Destroy(this);
		};

		gameObject.SetActive(false);
	}
}
