/*
 * Sets its object's scale to the SD or HD value every frame for about two seconds of accumulated
 * frame time, then removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScinObjectScale : MonoBehaviour
{
	public Vector3 ScaleSD;
	public Vector3 ScaleHD;
	
	private float _time = 0f;

	private void Update()
	{
		_time += Time.deltaTime;

		if(ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
		{
			gameObject.transform.localScale = ScaleHD;	
		}
		else
		{
			gameObject.transform.localScale = ScaleSD;
		}

		if(_time >= 2f)
		{
			Destroy(this);
		}
	}
}
