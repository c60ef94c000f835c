/*
 * Starts TestFlight on Awake with the app ID set in the inspector.
 */
using UnityEngine;

public class TestFlightSupport : MonoBehaviour {
	
	public string applicationTestFlightID = "paste your app id here";
	
	void Awake ()
	{
		TestFlightUnity.TakeOff ( applicationTestFlightID );
	}
}
