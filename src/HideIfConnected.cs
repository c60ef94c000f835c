/*
 * Each frame, hides the target while the network engine's SFServer reports a connection and shows
 * it otherwise.
 */
using UnityEngine;

public class HideIfConnected : MonoBehaviour
{
    public GameObject target;

    private void Start()
    {

    }

    private void Update()
    {
        if (target == null)
            return;

        if (NetworkEngine.Instance.SFServer.IsConnected)
            target.gameObject.SetActive(false);
        else
            target.gameObject.SetActive(true);
    }
}
