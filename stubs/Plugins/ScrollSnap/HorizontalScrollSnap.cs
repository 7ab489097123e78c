// Stand-in for the UI Extensions plug-in's HorizontalScrollSnap (UnityEngine.UI.Extensions), written for this project's calls only.
using System;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A row of pages (its child objects) showing one at a time, the first at start. A swipe is a
    /// ChangeScreen call; OnPageChanged is raised once for each move to a different page.
    /// </summary>
    public class HorizontalScrollSnap : MonoBehaviour
    {
        private int _defaultPage = -1;
        private int _currentPage;

        public event Action<int> OnPageChanged;

        /// <summary>-1 until set; setting it moves to that page.</summary>
        public int DefaultPage
        {
            get { return _defaultPage; }
            set
            {
                _defaultPage = value;
                ChangeScreen(value, false);
            }
        }

        public int CurrentScreen() { return _currentPage; }

        /// <summary>Moves to the page (kept inside the pages there are); smooth only changes the look.</summary>
        public void ChangeScreen(int page, bool smooth = true)
        {
            page = Math.Clamp(page, 0, Math.Max(transform.childCount - 1, 0));
            if (page == _currentPage) return;
            _currentPage = page;
            if (OnPageChanged != null) OnPageChanged(page);
        }
    }
}
