/*
 * Drives the network layer from Unity's update loop. Each FixedUpdate advances NetworkEngine, then
 * processes the wrapper's non-GUID requests, the engine's GUID requests and Facebook avatar
 * fetches. These last three each sit in their own try/catch, so one throwing only logs its message
 * and stack trace, and the rest still run. Public bool fields act as one-shot switches from the
 * Inspector: each triggers its action once and resets itself. Update keeps adding frame time to
 * the engine's keep-alive counter and mirrors it into a visible field.
 */
using Engine.Wrapper;
using Facebook.MiniJSON;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using Engine.Connections;
using Engine.Serializations;
using UnityEngine;


public class NetworkEngine_MB: MonoBehaviour
{


	/// <summary>
	/// One-shot switch handled in FixedUpdate: it drops the server connection, then resets.
	/// </summary>
	public bool killConnectionSimulation = false;

	public bool unlink = false;

	public int pauseCount = 0;
	public bool ChangeAppWork = false;
	public bool SendLeepAlive = false;
	/// <summary>
	/// Starts true to match Start, which turns runInBackground on; ChangeAppWork flips both
	/// together.
	/// </summary>
	public bool ApplicationInBG = true;
	public float timeAfterLastKeep = 0;


	void Update()
{
		if (ChangeAppWork)
	{
			ChangeAppWork = false;
    ApplicationInBG= !ApplicationInBG;
    Application.runInBackground = ApplicationInBG;
}
		if (SendLeepAlive)
	{
			SendLeepAlive = false;
			NetworkEngine.Instance.SendKeepAlive();
}

		if (NetworkEngine.Instance != null)
		{
			// Adds frame time on every Update; the copy below only exposes the engine's counter in
			// the Inspector.
			NetworkEngine.Instance.TimeAfterLastKeep += Time.deltaTime;
			timeAfterLastKeep = NetworkEngine.Instance.TimeAfterLastKeep;
		}
    }

	void Start(){
		Application.runInBackground = true;
	}

	void OnApplicationQuit() {
		// Quitting the application forwards to the engine's OnDestroy.
		NetworkEngine.Instance.OnDestroy ();
	}



	void FixedUpdate ()
	{
		// Runs at the fixed timestep before the guarded request processing; an exception here
		// skips the rest of this FixedUpdate.
		NetworkEngine.Instance.FixedUpdate ();

        try
        {
            Engine.Wrapper.Wrapper.Instance.ProcessNonGUIDRequests();
        }
        catch (Exception e)
        {
            if (e != null)
            {
                UnityEngine.Debug.LogError(e.Message != null ? e.Message : "Message is null");
                UnityEngine.Debug.LogError(e.StackTrace != null ? e.StackTrace : "StackTrace is null");
            }
            else
            {
                UnityEngine.Debug.LogError("Engine.Wrapper.Wrapper.Instance.ProcessNonGUIDRequests(); - e is null");
            }
        }

        try
        {
            NetworkEngine.Instance.ProcessGUIDRequest();
        }
        catch (Exception e)
        {
            if (e != null)
            {
                UnityEngine.Debug.LogError(e.Message != null ? e.Message : "Message is null");
                UnityEngine.Debug.LogError(e.StackTrace != null ? e.StackTrace : "StackTrace is null");
            }
            else
            {
                UnityEngine.Debug.LogError("NetworkEngine.Instance.ProcessGUIDRequest(); - e is null");
            }
        }

        try
        {
            WrapperManager.Instance.FACEBOOK_MANAGER.ProcessGetAvatar();
        }
        catch (Exception e)
        {
            if (e != null)
            {
                UnityEngine.Debug.LogError(e.Message != null ? e.Message : "Message is null");
                UnityEngine.Debug.LogError(e.StackTrace != null ? e.StackTrace : "StackTrace is null");
            }
            else
            {
                UnityEngine.Debug.LogError("Engine.Wrapper.WrapperManager.Instance.FACEBOOK_MANAGER.ProcessGetAvatar(); - e is null");
            }
        }
       
        if (killConnectionSimulation) {
			killConnectionSimulation = false;
			NetworkEngine.Instance.SFServer.KillConnection ();
		}
		if (unlink) {
			unlink = false;
			// Sends the "user.unlnkfb" extension request with an empty parameter object.
			NetworkEngine.Instance.SFServer.Send (new ExtensionRequest ("user.unlnkfb", SFSObject.NewInstance()));
		}
	}


}
