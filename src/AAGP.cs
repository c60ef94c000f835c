using UnityEngine;
using Engine.Wrapper;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using Engine;
using Game;
using Dt = Constants.DTConsts;

/// <summary>
/// Scene-wide holder of animation settings reached through Instance.
/// </summary>
public class AAGP : BaseObject
{
	public static AAGP Instance;

	public ChipsAnim ChipsAnimation;

	public CardsAnim CardsAnimation;

	void Awake()
	{
		AAGP.Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
