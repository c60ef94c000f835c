/*
 * Shows a one-time tutorial overlay. It shifts tutorialObject by -512 in Z, turns on the
 * background, and 0.2 seconds later shows the arrow and caption. A click on the tutorialEvent
 * collider calls Hide, which restores the position, destroys the overlay parts and stores 1 under
 * tutorialPrefName, so the tutorial is not shown again. A Show call that arrives before Awake is
 * remembered and replayed there.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialItem : MonoBehaviour
{
	public string tutorialPrefName = "tutorial_1";
	public Transform tutorialObject;
	public Collider tutorialEvent;
	public GameObject arrow;
	public GameObject background;
	public TextMesh caption;

	private Vector3 initialLocalPos;
	private Vector3 tutorialLocalPos = new Vector3(0,0,-512);
	private int canBeShown;
	private CTimer tShowDelay;
	public bool showOnPreloadFinish;
	public bool testTutorial;

	private float showDelay = 0.2f;

	private bool initialized;
	private bool needToShow;
	private bool hidden;

	void Awake()
	{
		// A stored 0, or a missing key, means the tutorial may still be shown.
		canBeShown = PlayerPrefs.GetInt (tutorialPrefName, 0);

		initialLocalPos = tutorialObject.localPosition;

		if (tutorialObject == null)
			Debug.LogError("No tutorial assigned");

		if (arrow == null)
			Debug.LogError("No arrow assigned");
		
		if (background == null)
			Debug.LogError("No background assigned");
		
		if (caption == null)
			Debug.LogError("No caption assigned");

		if (Application.isPlaying)
		{
			if (tutorialEvent != null)
			{
				UIButtonEvent uie = tutorialEvent.GetComponent<UIButtonEvent>();
				if (uie == null)
					uie = tutorialEvent.gameObject.AddComponent<UIButtonEvent>();
				
				// The handler is bound to Hide by method name.
				uie.onClick.Add(new EventDelegate(this, "Hide"));
			}
			else
				Debug.LogError("No tutorialEvent assigned");
		}

		if (tShowDelay != null)
            tShowDelay = new CTimer(ShowInternal);

		initialized = true;
		if (needToShow)
			Show();

		needToShow = false;
	}

	void Start()
	{
		// The handler is attached only if the preloader already exists when Start runs.
		if (showOnPreloadFinish && Preloader.instance != null)
		{
			Preloader.instance.OnPreloadFinish += ()=>
			{
				Show();
			};
		}
	}

	public void Show()
	{
		if (!initialized)
		{
			needToShow = true;
			return;
		}

		if (canBeShown == 0)
		{
			// The offset is added to the current position, not assigned. Hide returns the object
			// to the position saved in Awake.
			tutorialObject.localPosition = tutorialObject.localPosition + tutorialLocalPos;
			background.SetActive (true);
            // The timer is created with ShowInternal on first use and advanced each frame by
            // Update.
            if (tShowDelay == null) tShowDelay = new CTimer(ShowInternal);
            tShowDelay.Start(showDelay);
		}
	}

	void ShowInternal()
	{
		arrow.SetActive (true);
		caption.gameObject.SetActive (true);
	}

	public void Hide()
	{
		// The hidden flag stops later clicks from reaching the parts destroyed below.
		if (hidden)
			return;

		tutorialObject.localPosition = initialLocalPos;
		background.SetActive (false);
		arrow.SetActive (false);
		caption.gameObject.SetActive (false);
		
		Destroy (background);
		Destroy (arrow);
		Destroy (caption);

		canBeShown = 1;
		// Saving 1 makes Awake in later runs read a nonzero value, so Show does nothing.
		PlayerPrefs.SetInt (tutorialPrefName, canBeShown);
		PlayerPrefs.Save ();

		hidden = true;
	}
	
	void Update()
	{
		// The delay timer advances only in play mode, not in the editor.
		if(Application.isPlaying && tShowDelay != null)
            tShowDelay.Update(Time.deltaTime);

		// testTutorial flips the visibility of background, arrow and caption once, for previewing
		// the layout.
		if (testTutorial)
		{
			testTutorial = false;

			background.SetActive(!background.activeSelf);
			arrow.SetActive(!arrow.activeSelf);
			caption.gameObject.SetActive(!caption.gameObject.activeSelf);
		}
	}
}
