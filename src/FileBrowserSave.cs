/*
 * Presents a uFileBrowser.FileBrowser that already sits in the scene as the FileDialog for both
 * loading and saving. The constructor takes the first browser it finds under any canvas, rewires
 * its up button and throws if there is none. ShowLoad and ShowSave reconfigure that same shared
 * browser each time they are called: name field, title, start path, mode, file-type dropdown and
 * the submit and cancel listeners. After that they activate it. Icons for the dropdown come from
 * the map passed to AssociateSpriteToFileType, so that map has to be set before a Show call for it
 * to take effect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FileBrowserSave : FileDialog
{
    /// <summary>
    /// Set once by the constructor and never null after it returns; every other method works on
    /// this one browser.
    /// </summary>
    uFileBrowser.FileBrowser savebrowser;

    /// <summary>
    /// Keys are looked up with the file type exactly as the caller passes it to Show, before any
    /// prefix is added.
    /// </summary>
    Dictionary<string, Sprite> fileSprites = new Dictionary<string, Sprite>();

    public FileBrowserSave()
    {
        // Inactive canvases are not returned. The browser itself may be inactive because the child
        // search below includes inactive objects.
        var canvases = GameObject.FindObjectsOfType<Canvas>();

        for (int i = 0; i < canvases.Length; i++)
        {
            savebrowser = canvases[i].GetComponentInChildren<uFileBrowser.FileBrowser>(true);
            if (savebrowser != null)
            {
                UpdateUpButton();
                break;
            }
        }

        if (savebrowser == null)
        {
            throw new MissingReferenceException("Cannot find FileBrowser in scene!");
        }
    }

    /// <summary>
    /// Replaces the listeners of the "up" button so that it goes up one directory from the current one.
    /// </summary>
    void UpdateUpButton()
    {
        // Inactive buttons are included because the browser is usually hidden at this point. If no
        // button is named exactly "UpButton", nothing is changed.
        var buttons = savebrowser.GetComponentsInChildren<Button>(true);
        Button upButton = null;
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name == "UpButton")
            {
                upButton = buttons[i];
                break;
            }
        }

        if (upButton != null)
        {
            // Clearing first makes a click go up exactly one directory, without any listeners the
            // button already had.
            upButton.onClick.RemoveAllListeners();
            upButton.onClick.AddListener(() =>
            {
                savebrowser.GoUpOneDirectory();
            });
        }
    }

    /// <summary>
    /// Set sprites to associate with a file type when showing the save window
    /// </summary>
    /// <param name="FileFiletypeSpriteMap">Filetypes with "*." prefix, ex: "*.mp4", mapped to their sprites</param>
    public void AssociateSpriteToFileType( Dictionary<string, Sprite> FileFiletypeSpriteMap)
    {
        // Keeps the caller's dictionary by reference, so later edits to it change the icons. It
        // must not be null, because UpdateFileTypeDropdown calls ContainsKey on it.
        fileSprites = FileFiletypeSpriteMap;
    }

    public override void ShowLoad(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        bool DirectorySelect,
        Action<string[]> onComplete)
    {
        // Load mode picks existing entries, so the name field is hidden.
        savebrowser.m_NameInput.gameObject.SetActive(false);
        savebrowser.Title = windowTitle;
        // With a null or empty SavePath, the browser keeps whatever path it showed last.
        if (!string.IsNullOrEmpty(SavePath))
        {
            savebrowser.DefaultPath = SavePath;
            savebrowser.SetCurrentPath(SavePath);
        }
        savebrowser.SetLoadMode(true);
        UpdateFileTypeDropdown(FileFiletypes);

        // The submit event may be unset on a fresh browser, so it is created before listeners are
        // attached.
        if (savebrowser.m_OnSubmit == null)
        {
            savebrowser.m_OnSubmit = new uFileBrowser.FileBrowser.FileBrowserSubmitEvent();
        }
        // The browser is shared, so callbacks from an earlier Show call are removed; otherwise
        // they would fire as well.
        savebrowser.m_OnSubmit.RemoveAllListeners();
        savebrowser.m_OnSubmit.AddListener(path =>
        {
            // The single chosen path is wrapped in a one-element array, while cancel passes null
            // rather than an empty array.
            onComplete(new string[] { path });
        });
        savebrowser.m_OnCancel.RemoveAllListeners();
        savebrowser.m_OnCancel.AddListener(() =>
        {
            onComplete(null);
        });
        // The browser is activated last so it first appears fully configured.
        savebrowser.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replace the browser's bookmarks with custom ones
    /// </summary>
    /// <param name="bookmarks">Entries of { name, path }</param>
    public void SetBookmarks(List<string[]> bookmarks)
    {
        // Every existing bookmark is removed, not only custom ones. Each entry needs at least two
        // elements, and entries with an empty name or path are skipped.
        savebrowser.m_BookMarkList.MarkList.Clear();
        for (int i = 0; i < bookmarks.Count; i++)
        {
            string name = bookmarks[i][0];
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(bookmarks[i][1]))
            {
                uFileBrowser.FileBrowser.BookMark mark = new uFileBrowser.FileBrowser.BookMark(name, uFileBrowser.FileBrowser.BookMark.BookMarkType.Custom, bookmarks[i][1]);
                savebrowser.m_BookMarkList.AddBookMark(mark);
            }
        }
    }

    public override void ShowSave(
        string windowTitle,
        string SavePath,
        string DefaultName,
        string[] FileFiletypes,
        Action<string> onComplete)
    {
        // The name input is shown so the user can type a new file name. The submitted path goes to
        // onComplete unchanged.
        savebrowser.SetLoadMode(false);
        savebrowser.m_NameInput.gameObject.SetActive(true);
        savebrowser.Title = windowTitle;
        if (!string.IsNullOrEmpty(SavePath))
        {
            savebrowser.DefaultPath = SavePath;
            savebrowser.SetCurrentPath(SavePath);
        }
        UpdateFileTypeDropdown(FileFiletypes);

        if (savebrowser.m_OnSubmit == null)
        {
            savebrowser.m_OnSubmit = new uFileBrowser.FileBrowser.FileBrowserSubmitEvent();
        }
        savebrowser.m_OnSubmit.RemoveAllListeners();
        savebrowser.m_OnSubmit.AddListener(path =>
        {
            onComplete(path);
        });
        savebrowser.m_OnCancel.RemoveAllListeners();
        savebrowser.m_OnCancel.AddListener(() =>
        {
            onComplete(null);
        });
        savebrowser.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the dropdown. The first current option's image is kept as the fallback icon for
    /// types without a mapped sprite, and it is null if the dropdown was empty.
    /// </summary>
    private void UpdateFileTypeDropdown(string[] filetypes)
    {
        Sprite defaultIconSprite = null;
        if (savebrowser.m_FileTypeDropDpwn.options.Count > 0)
        {
            defaultIconSprite = savebrowser.m_FileTypeDropDpwn.options[0].image;
        }

        savebrowser.m_FileTypeDropDpwn.ClearOptions();

        List<Dropdown.OptionData> optionData = new List<Dropdown.OptionData>();
        // A null or empty list yields the single option "*.*".
        if (filetypes != null && filetypes.Length > 0)
        {
            for (int i = 0; i < filetypes.Length; i++)
            {
                Sprite sp = defaultIconSprite;
                // This lookup uses the raw string, so a "*.mp4" key does not match a type passed
                // as "mp4".
                if (fileSprites.ContainsKey(filetypes[i]))
                {
                    sp = fileSprites[filetypes[i]];
                }

                string filter = filetypes[i];
                // Normalises to a "*." pattern: "mp4" becomes "*.mp4", ".mp4" becomes "*.mp4" and
                // "*.mp4" stays as is. An empty string here throws.
                if (filetypes[i][0] != '*' && filetypes[i][0] != '.')
                {
                    filter = "*." + filter;
                }
                else if (filetypes[i][0] == '.')
                {
                    filter = "*" + filter;
                }

                optionData.Add(new Dropdown.OptionData(filter, sp));
            }
        }
        else
        {
            optionData.Add(new Dropdown.OptionData("*.*", defaultIconSprite));
        }

        savebrowser.m_FileTypeDropDpwn.AddOptions(optionData);
    }
}
