using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// One per scene. Owns the windows under it and keeps the open ones as a stack: a Fullscreen
    /// window replaces every open window, a Popup opens on top of them.
    /// </summary>
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        #region Member Variables

        private List<Window> _windows = new List<Window>();

        // Open windows in opening order; the last one is the active (top) window.
        private List<Window> _openedWindows = new List<Window>();

        #endregion

        #region Events

        /// <summary>
        /// Raised by CloseActiveWindow with the window it closed.
        /// </summary>
        public event Action<Window> OnWindowClose;

        #endregion

        #region Unity Methods

        /// <summary>
        /// Windows are collected here, before any Start, so GetWindow works in other scripts'
        /// Start (GameEngine.Start reads its windows there).
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _windows.AddRange(GetComponentsInChildren<Window>(true));

            // Every window starts hidden; only OpenWindow shows one.
            for (int i = 0; i < _windows.Count; i++)
            {
                _windows[i].gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            switch (GameManager.Instance.ActiveScene)
            {
                case GameScenes.Forest:
                case GameScenes.Castle:
                case GameScenes.Cave:
                    OpenWindow(GetWindow<HUDMenu>());
                    break;

                default:
                    switch (GameManager.Instance.DefaultMenu)
                    {
                        case MenuType.WorldSelect:
                            OpenWindow(GetWindow<WorldSelect>());
                            break;

                        case MenuType.LevelSelect:
                            OpenWindow(GetWindow<LevelSelect>());
                            break;

                        default:
                            OpenWindow(GetWindow<MainMenu>());
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The first window under this manager of type T, or null when there is none.
        /// </summary>
        public T GetWindow<T>() where T : Window
        {
            for (int i = 0; i < _windows.Count; i++)
            {
                T window = _windows[i] as T;

                if (window != null)
                {
                    return window;
                }
            }

            return null;
        }

        public void OpenWindow(Window window)
        {
            if (window == null)
            {
                return;
            }

            if (window.Mode == WindowMode.Fullscreen)
            {
                // Closed top first, the reverse of the order they were opened in.
                while (_openedWindows.Count > 0)
                {
                    HideWindow(_openedWindows[_openedWindows.Count - 1]);
                }
            }
            else if (_openedWindows.Contains(window))
            {
                // A popup opened again is closed first and moves to the top, so its Open and
                // Close stay paired.
                HideWindow(window);
            }

            _openedWindows.Add(window);

            // Showing it first runs Awake on its children, which Open may rely on.
            window.gameObject.SetActive(true);
            window.Open();
        }

        public void CloseActiveWindow()
        {
            if (_openedWindows.Count == 0)
            {
                return;
            }

            Window window = _openedWindows[_openedWindows.Count - 1];

            HideWindow(window);

            if (OnWindowClose != null)
            {
                OnWindowClose(window);
            }
        }

        #endregion

        #region Private Methods

        private void HideWindow(Window window)
        {
            _openedWindows.Remove(window);

            window.Close();
            window.gameObject.SetActive(false);
        }

        #endregion
    }
}
