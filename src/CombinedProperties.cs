/*
 * Applies ButtonCombined settings from the same object. In play mode this happens once at Start,
 * after which the component removes itself. In the editor it happens whenever ItemUpdate is
 * ticked, and the flag is cleared unless AlwaysItemUpdate keeps it running every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CombinedProperties : MonoBehaviour
{
	private ButtonCombined button;
	public SpriteDirection Direction;
	
	public bool AlwaysItemUpdate;
	public bool ItemUpdate;
	
	private void Start()
	{
		button = gameObject.GetComponent<ButtonCombined>();
		
		if(Application.isPlaying == true)
		{
			// UpdateParams runs before UpdateScale because UpdateScale uses the ItemScale it sets.
			button.UpdateParams();
			button.UpdateScale();
			
			button.Direction = Direction;
			
			Destroy(this);
		}
	}
	
	private void Update()
	{
		if(ItemUpdate == true)
		{
			if(AlwaysItemUpdate == false)
			{
				ItemUpdate = false;
			}
			
			button.UpdateParams();
			button.UpdateScale();
			
			button.Direction = Direction;
		}	
	}
}
