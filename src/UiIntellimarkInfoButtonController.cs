/*
 * Creates one info button per mark as a copy of a template under the same parent, keeps them in a
 * list, and orders them in the layout by mark time. Clicking a button seeks by its mark time times
 * 1000, and SelectButton hands a URL to every listed button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiIntellimarkInfoButtonController : MonoBehaviour
{
    [SerializeField] IntellimarkInfoButton infoButtonPrefab;
    [SerializeField] MarkIconContainer icons;
    [SerializeField] VideoPanelController vpc;

    List<IntellimarkInfoButton> infoButtons = new List<IntellimarkInfoButton>();
    public void AddButton(float markTime, float videoTime, int videoId, string videoPath, MarkType type, UnityEngine.Events.UnityAction onRemove, UnityEngine.Events.UnityAction callback)
    {
        IntellimarkInfoButton newButton = Instantiate(infoButtonPrefab, infoButtonPrefab.transform.parent);
        Sprite icon = icons.GetIcon(type).icon;
        // The removal callback also drops the button from the list, so RemoveAll and SelectButton
        // no longer reach it.
        onRemove += () =>
        {
            infoButtons.Remove(newButton);
        };
        newButton.Set(icon, markTime, videoTime, videoId, videoPath, type, onRemove, callback);
        newButton.GetComponent<Button>().onClick.AddListener(() => {
            vpc.SeekAll(newButton.markTime * 1000f);
        });
        newButton.gameObject.SetActive(true);
        // The new button moves up one sibling place per listed button with a later mark time: with
        // times 2, 5 and 8 listed, a mark at 4 moves up two places.
        for (int i = 0; i < infoButtons.Count; i++)
        {
            if (newButton.markTime < infoButtons[i].markTime)
            {
                newButton.transform.SetSiblingIndex(newButton.transform.GetSiblingIndex()-1);
            }
        }
        infoButtons.Add(newButton);
        
    }

    public void RemoveAll()
    {
        for (int i = infoButtons.Count-1; i >= 0; i--)
        {
            if (infoButtons[i]!=null && infoButtons[i].gameObject != null)
            {
                Destroy(infoButtons[i].gameObject);
            }
        }
        infoButtons.Clear();
    }

    public void SelectButton(string url)
    {
        for (int i = 0; i < infoButtons.Count; i++)
        {
            infoButtons[i].UpdateVideoNameText(url);
        }
    }
}
