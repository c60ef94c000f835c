/*
 * Animates waiting text: every Speed seconds it moves a grey dot one step along DotsCount dots
 * placed after Text.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class DotsByLabel : MonoBehaviour 
{
	private TextMesh Label;
	public string Text;
	public float Speed;
	public int DotsCount;

	private float _currentTime;
	private int _currentDot;

	private void Awake()
	{
		Label = gameObject.GetComponent<TextMesh>();
	}

	private void Update()
	{
		_currentTime += Time.deltaTime;
		
		if(_currentTime >= Speed)
		{
			_currentTime = 0;
			NextDot();
		}
	}

	private void NextDot()
	{
		// Wraps to 0 after the last position. With DotsCount 3, successive calls give 1, 2, 0, 1,
		// and so on.
		_currentDot = (_currentDot >= DotsCount - 1) ? (_currentDot = 0) : ++_currentDot;

		// With DotsCount 3 and _currentDot 1 the result is Text, then ".", then a grey ".", then
		// ".". The color tag is TextMesh rich text.
		Label.text = Text + new string('.', _currentDot) + "<color=grey>.</color>" + new string('.', DotsCount - _currentDot - 1);
	}
}
