/*
 * Collects every UIInput below uiParent once, in Awake, and reports whether any of them is
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInputManager : MonoBehaviour
{
    public List<UIInput> inputList;
    public static UIInputManager instance;
    public Transform uiParent;

    void Awake()
    {
        instance = this;

        inputList = new List<UIInput>();

        searchUIIput(uiParent);
    }

    /// <summary>
    /// Searches all descendants depth-first; uiParent itself is not checked, and inputs created
    /// later are never added.
    /// </summary>
    void searchUIIput(Transform parent)
    {
        foreach (Transform child in parent)
        {
            var phiInput = child.GetComponent<UIInput>();

            if (phiInput != null)
            {
                inputList.Add(phiInput);
            }

            searchUIIput(child);
        }
    }

    public bool isAnyOneSelected()
    {
        bool result = false;

        // Returns on the first selected input; an empty list gives false.
        foreach (var item in inputList)
        {
            if (item.isSelected == true)
                return true;
        }

        return result;
    }
}
