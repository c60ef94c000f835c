/*
 * Exposes inspector-set version numbers through a static instance assigned in Awake.
 */
using UnityEngine;

public class ManagerVersion : BaseObject
{
	public static ManagerVersion Instance;

	[SerializeField]
	private int LastVersion;

	public int CurrentVersion;

	void Awake()
	{
		ManagerVersion.Instance = this;
	}
}
