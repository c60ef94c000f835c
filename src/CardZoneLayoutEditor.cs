/*
 * Holds the zone transforms and a center transform assigned in the inspector; it has no behaviour.
 */
using UnityEngine;

public class CardZoneLayoutEditor : MonoBehaviour {

	public Transform[] zones;
	public Transform center;

}
