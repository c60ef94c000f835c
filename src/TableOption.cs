/*
 * Exposes the scene's zone layout editors through a static Instance set in Awake.
 */
#pragma warning disable 0612
using UnityEngine;

public class TableOption : MonoBehaviour
{
	public static TableOption Instance;

	public CardZoneLayoutEditor[] ZonesSetup;

	private void Awake()
	{
		Instance = this;
	}
}
