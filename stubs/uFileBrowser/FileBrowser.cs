// Stand-in for the uFileBrowser in-app file browser component (outside code: a current folder, bookmarks, submit and cancel).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace uFileBrowser
{
    public class FileBrowser : MonoBehaviour
    {
        [Serializable]
        public class FileBrowserSubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class BookMark
        {
            public enum BookMarkType
            {
                Custom,
            }

            public BookMark(string name, BookMarkType type, string path)
            {
            }
        }

        [Serializable]
        public class BookMarkList
        {
            public List<BookMark> MarkList = new List<BookMark>();

            public void AddBookMark(BookMark mark)
            {
                MarkList.Add(mark);
            }
        }

        public InputField m_NameInput;
        public FileBrowserSubmitEvent m_OnSubmit = new FileBrowserSubmitEvent();
        public UnityEvent m_OnCancel = new UnityEvent();
        public BookMarkList m_BookMarkList = new BookMarkList();
        public Dropdown m_FileTypeDropDpwn;

        public string Title { get; set; }
        public string DefaultPath { get; set; }
        public string CurrentPath { get; private set; } = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        public void SetCurrentPath(string path)
        {
            CurrentPath = path;
        }

        public void SetLoadMode(bool loadMode)
        {
        }

        public void GoUpOneDirectory()
        {
            DirectoryInfo parent = Directory.GetParent(CurrentPath);
            if (parent != null)
            {
                CurrentPath = parent.FullName;
            }
        }

        // A name relative to the current folder, or a full path; the browser closes and reports the full path.
        public void Submit(string path)
        {
            gameObject.SetActive(false);
            m_OnSubmit.Invoke(Path.Combine(CurrentPath, path));
        }

        // Submits the name typed into the name box (save mode).
        public void SubmitName()
        {
            Submit(m_NameInput.text);
        }

        public void Cancel()
        {
            gameObject.SetActive(false);
            m_OnCancel.Invoke();
        }
    }
}
