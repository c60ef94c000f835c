/*
 * Builds a grid of buddy items from a small or a large template, chosen by the menu width, and
 * sizes a clipped panel to fit below a header. SetBuddyItem creates the items, or restyles
 * existing ones, sets the grid cell height and the slide distance of the parent menu, then calls
 * MatchPanelSize. MatchPanelSize sets the clip height from the camera or the UIRoot and re-centres
 * the list when needed. When no UI camera is current, the sizing is retried in FixedUpdate.
 */
using UnityEngine;

public class SideMenuItemsList : MonoBehaviour {

    public UIPanel panel;
    public UIGrid grid;
    public OpenSideMenu rootMenu;
    public Transform topBar;
    public int headerHeight = 32;
    private bool updateLater = false;
    private bool initialResize = true;

    public bool useFixedCam = false;

    public GameObject buddyItemSmall;
    public GameObject buddyItemBig;
    public bool lastSetBuddySize = false;

    public string[] temporaryListOfBuddies;

    /// <summary>
    /// Widths above 200 pick the large template. The slide distance is set before the template
    /// check, so it changes even when the method returns early.
    /// </summary>
    public void SetBuddyItem(int buddyWidth)
    {
        bool useBigItems = buddyWidth > 200;

        rootMenu.menuSlideDistance = new Vector3(buddyWidth, 0, 0);
        GameObject sampleUsedForSetup;
        BuddyListItem setupSes = null;
        if (useBigItems)
        {
            sampleUsedForSetup = buddyItemBig;
        }
        else
        {
            sampleUsedForSetup = buddyItemSmall;
        }

        if (sampleUsedForSetup == null)
        {
            return;
        }

        if (lastSetBuddySize != useBigItems || grid.transform.childCount < 1)
        {
            // An empty grid gets one new item for each name in temporaryListOfBuddies. Existing
            // children are not rebuilt; they copy their settings from the new template.
            if (grid.transform.childCount < 1)
            {
                for (int i = 0; i < temporaryListOfBuddies.Length; i++)
                {
                    GameObject go = MonoBehaviour.Instantiate(sampleUsedForSetup) as GameObject;
                    go.Parent(grid.gameObject);
                    setupSes = go.GetComponent<BuddyListItem>();
                    if (setupSes)
                    {
                        setupSes.SetLabel(temporaryListOfBuddies[i]);
                        setupSes.sideMenu = rootMenu;
                    }
                }
            }
            else
            {
                for (int i = 0; i < grid.transform.childCount; i++)
                {
                    setupSes = grid.transform.GetChild(i).gameObject.GetComponent<BuddyListItem>();
                    setupSes.CopyFrom(sampleUsedForSetup.GetComponent<BuddyListItem>());
                }
            }
        }
        lastSetBuddySize = useBigItems;

        // setupSes is only set when items were created or restyled, so the cell height keeps its
        // old value when the size did not change.
        if (setupSes != null)
        {
            grid.cellHeight = setupSes.selfHeight;
        }
        initialResize = true;
        grid.Reposition();
        MatchPanelSize();
    }

    public void MatchPanelSize()
    {
        if (panel != null)
        {
            updateLater = false;
            if (UICamera.currentCamera != null)
            {
                Debug.Log("MatchPanelSize");
                Vector3 localPosition = panel.cachedTransform.localPosition;
                Vector4 clipRegion = panel.clipRange;
                if (!useFixedCam)
                {
                    // For example, a pixel height of 960 with headerHeight 32 gives a clip height
                    // of 928.
                    clipRegion.w = ((int)UICamera.currentCamera.pixelHeight) - headerHeight;
                }
                else
                {
                    UIRoot uIRoot = NGUITools.FindInParents<UIRoot>(gameObject);
                    clipRegion.w = uIRoot.manualHeight - headerHeight;
                }

                // The list is re-centred when the top bar sits more than half a header plus half a
                // cell above this object.
                if (topBar.transform.localPosition.y - transform.localPosition.y > headerHeight / 2f + grid.cellHeight / 2f)
                {
                    initialResize = true;
                }
                if (initialResize)
                {
                    initialResize = false;
                    // With w = 928, cell 66 and softness 4: y = -464 + 33 + 4 = -427, and the
                    // panel moves to 427 - 16 = 411, so the first row sits right under the header.
                    clipRegion.y = -clipRegion.w / 2f + grid.cellHeight / 2f + panel.clipSoftness.y;
                    localPosition.y = -clipRegion.y - headerHeight / 2f;
                }

                panel.clipRange = clipRegion;
                panel.cachedTransform.localPosition = localPosition;
            }
            else
            {
                updateLater = true;
            }
        }
    }

    void FixedUpdate()
    {
        if (updateLater)
        {
            updateLater = false;
            MatchPanelSize();
        }
    }
}
