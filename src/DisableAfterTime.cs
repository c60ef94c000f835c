using UnityEngine;

public class DisableAfterTime : BaseObject {

    CTimer _timer;

    public float timeDelay = 5f;

	// Use this for initialization
	void Awake ()
	{
	    // After timeDelay seconds the object hides itself and the table zones are installed.
	    _timer = new CTimer(() =>
	    {
	        gameObject.SetActive(false);
            //Add Zones Start
	         Table3D.Instance.InstallZones();
	    });
	}

    void Start()
    {
	        gameObject.SetActive(true);
	    _timer.Start(timeDelay);
        
	}

	// Update is called once per frame
	void Update ()
	{
        if (_timer.enabled)
        _timer.Update(Time.deltaTime);
    }

}
