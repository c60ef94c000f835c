/*
 * Removes its own GameObject on its first Start.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour {

	void Start () {
        Destroy(gameObject);
	}

}
