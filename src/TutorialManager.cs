/*
 * Holds a static instance field and, when started, has Unity unload assets no longer referenced.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager instance;
	
	public TutorialManager()
	{
	}
	
	void Awake()
	{
		const int N = 16;
		for( int count = 0; count < N; ++count )
		{
		}
	}
	
	void Start()
	{
		Resources.UnloadUnusedAssets();
	}
}
