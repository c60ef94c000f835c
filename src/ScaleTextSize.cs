/*
 * Shrinks or grows a TextMesh font in steps as its text gets longer or shorter, but only while the
 * buddy menu is open. max_character is a moving threshold: each shrink raises it by
 * defaul_max_character / countScale, and each grow undoes one step. The font size never goes below
 * 15.
 */
using UnityEngine;

public class ScaleTextSize : MonoBehaviour {
    public bool specialLength;
    public int specialSize;
    public float step;
    public int max_character;
    public int defaul_max_character;
    public int defaultSize;
    public TextMesh text;
    private int countScale = 0;
    private int prevSize;
    
	void Start () {
        this.countScale = 1;
	}
	void FixedUpdate () {
        // The component stays idle while the buddy side menu is closed, so changes made then are
        // handled only after the menu opens.
        if (BuddiesMenuSetup.Instance.MenuWithBuddy.menuOpened == false)
        {
            return;
        }

        int size = this.text.text.Length;
        // prevSize holds the raw text length, taken before specialSize is subtracted, so work
        // happens only when the length changes.
        if (size == this.prevSize)
        {
            return;
        }
        this.prevSize = size;
        if (this.specialLength)
        {
            size = this.text.text.Length - this.specialSize;
        }
        // Example: default 20, step 0.1, fontSize 40. A length of 25 gives countScale 2, fontSize
        // 40 - 4 = 36, and max_character 20 + 10 = 30. Growing back needs a length below 30 - 10 =
        // 20, and a length under 20 resets everything.
        if (size > this.max_character)
        {
            this.countScale++;
            this.text.fontSize -= (int)((float)this.text.fontSize * this.step);
            this.max_character += this.defaul_max_character / this.countScale;
        }
        else
        {
            if (size < this.defaul_max_character)
            {
                this.max_character = this.defaul_max_character;
                this.text.fontSize = this.defaultSize;
                this.countScale = 1;
            }
            else
            {
                if (size < this.max_character - this.defaul_max_character / this.countScale)
                {
                    this.text.fontSize += (int)((float)this.text.fontSize * this.step);
                    this.max_character -= this.defaul_max_character / this.countScale;
                    this.countScale--;
                }
            }
        }
        if (this.text.fontSize < 15)
        {
            this.text.fontSize = 15;
        }
	}

    public void DefaultLabelSize(int s)
    {
        this.defaultSize = s;
    }
}
