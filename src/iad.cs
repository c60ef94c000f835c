/*
 * Registers itself as the static instance on Awake, logs one of two banner type names picked at
 * random on Start, and logs banner click and load events.
 */
using UnityEngine;

public class iad : MonoBehaviour
{
	public static iad instance;
	
	void Awake()
	{
		instance = this;
	}
		
	public iad() {
	}
	
	void Start() {
		if ( UnityEngine.Random.value > 0.5f )
		{
			UnityEngine.Debug.Log( "Banner type: ADBannerView.Type.Banner" );
		}
		else
		{
			UnityEngine.Debug.Log( "Banner type: ADBannerView.Type.MediumRect" );
		}
	}
	
	void OnBannerClicked() {
		UnityEngine.Debug.Log("Clicked!\n");
	}
	
	void OnBannerLoaded() {
		UnityEngine.Debug.Log("Loaded!\n");
	}
	
	public static void Show() {
	}
	
	public static void Hide() {
	}	
}
