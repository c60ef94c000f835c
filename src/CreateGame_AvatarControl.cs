/*
 * Draws one invite slot either as free, with the green and plus objects shown, or as taken, with
 * an avatar image and a short name. ShowGreen switches between the two looks. Offline, it builds
 * the avatar sprite from the bot's texture or from HandlerAI's other texture. Online, freeing the
 * slot clears the name. setName shows a name directly offline; online it loads the avatar through
 * BuddyItem and asks the buddy manager for the display name.
 */
using UnityEngine;

public class CreateGame_AvatarControl : MonoBehaviour
{
    public GameObject plus;
    public GameObject green;

	public TextMesh nameLabel;
    public SpriteRenderer avatarFB;
	public SpriteRenderer templateAvatar;

    /// <summary>
    /// show true means the slot is free; false means it is taken.
    /// </summary>
    public void ShowGreen(bool show)
    {
        EditorExtensions.SetActiveNotNull(green, show);

        EditorExtensions.SetActiveNotNull(plus, show);

        if ( AISelectGameMode.Instance.IsOffline)
        {
            if (show)
            {
                if (avatarFB != null)
                    avatarFB.gameObject.SetActive(false);

                if (templateAvatar != null)
                    templateAvatar.gameObject.SetActive(true);

                nameLabel.text = string.Empty;
            }
            else if (avatarFB != null)
            {
                if (AISelectGameMode.Instance.IsBot)
                {
                    // Textures 40 pixels or smaller on either side are skipped, which leaves the
                    // template avatar in place. Otherwise the sprite uses the whole texture with a
                    // centred pivot and 1.5 pixels per unit.
                    if (HandlerAI.Instance.txt.width > 40 && HandlerAI.Instance.txt.height > 40)
                    {
						if(templateAvatar != null)
							templateAvatar.gameObject.SetActive(false);
						avatarFB.gameObject.SetActive(true);
                        avatarFB.sprite = Sprite.Create(HandlerAI.Instance.txt, 
	                    	new Rect(0f, 0f, HandlerAI.Instance.txt.width, HandlerAI.Instance.txt.height), new Vector2(0.5f, 0.5f), 1.5f);
                    }
                }
                else
                {
                    if (HandlerAI.Instance.pap.width > 40 && HandlerAI.Instance.pap.height > 40)
                    {
						if(templateAvatar != null)
							templateAvatar.gameObject.SetActive(false);
						avatarFB.gameObject.SetActive(true);
                        avatarFB.sprite = Sprite.Create(HandlerAI.Instance.pap, 
	                    	new Rect(0f, 0f, HandlerAI.Instance.pap.width, HandlerAI.Instance.pap.height), new Vector2(0.5f, 0.5f), 1.5f);
                    }
                }
            }
        }
        else
        {
            if (show)
                setName(string.Empty);
        }
    }

    public void setName(string long_name)
    {
        if (null == nameLabel)
            return;
        // An empty name clears the label and resets the avatar.
        if (long_name != string.Empty)
        {
            if (AISelectGameMode.Instance.IsOffline)
            {
                nameLabel.text = HelpFunc.NameOnlyTreeWords(long_name);
            }
            else
            {
				BuddyItem.UpdateFBAvatar(long_name,avatarFB, templateAvatar.gameObject);
                // The label changes only when the lookup succeeds; on failure the earlier text
                // stays.
                Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName(long_name, (Engine.Wrapper.ErrorWrapper callback_error, string short_name) =>
                {
                    if (callback_error.IsSuccess)
                    {
                        nameLabel.text = HelpFunc.NameOnlyTreeWords(short_name);
                    }
                });
            }   
        }
        else
        {
            nameLabel.text = string.Empty;
			BuddyItem.UpdateFBAvatar(string.Empty, avatarFB, templateAvatar.gameObject);
        }
    }
}
