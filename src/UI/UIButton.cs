/*
 * Wraps a Button and its title label, tinting the title by interactable state, and can turn the
 * title into a countdown. Awake fetches the Button and reads the localized hour, minute and second
 * suffixes, so the properties and the time formatting depend on Awake having run. ApplyTimer runs
 * a coroutine that lowers a seconds count and rewrites the title on each tick, and StopTimer ends
 * the routine whose handle was kept.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using QuavaRa;
using System.Collections;

namespace QuavaRa.UI
{
    public class UIButton : MonoBehaviour
    {
        #region HardCoded Constants

        private const int _timerTick = 1;

        #endregion

        #region Inspector variables

        [SerializeField]
        protected Color _enabledColor;

        [SerializeField]
        protected Color _disabledColor;

        #endregion

        #region Component References

        [SerializeField]
        protected Text _titleLabel;

        protected Button _button;

        #endregion

        #region Member variables

        private Coroutine _timerRoutine;
        private string _hourFL;
        private string _minuteFL;
        private string _secondFL;

        #endregion

        #region Properties

        public string TitleText
        {
            get
            {
                return _titleLabel.text;
            }
            set
            {
                _titleLabel.text = value;
            }
        }

        public bool Interactable
        {
            get
            {
                return _button.interactable;
            }
            set
            {
                _button.interactable = value;
                _titleLabel.color = _button.interactable ? _enabledColor : _disabledColor;
            }
        }

        public bool Active
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        #endregion

        #region Protected Methods

        protected virtual void Awake()
        {
            _button = GetComponent<Button>();

            _hourFL = ScriptLocalization.HourFL;
            _minuteFL = ScriptLocalization.MinuteFL;
            _secondFL = ScriptLocalization.SecondFL;
        }

        #endregion

        #region Timer Methods

        public void ApplyTimer(int time)
        {
            // The handle is kept so that StopTimer can end this countdown.
            _timerRoutine = StartCoroutine(TimerRoutine(time));
        }

        public void StopTimer()
        {
            if (_timerRoutine != null)
            {
                StopCoroutine(_timerRoutine);

                // Clearing the handle makes a second StopTimer call do nothing.
                _timerRoutine = null;
            }
        }

        private IEnumerator TimerRoutine(int time)
        {
            int timeLeft = time;

            // The title is written before the first wait, so a time of 0 or less is shown once and
            // the loop never runs.
            TitleText = PrintTimeSpan(timeLeft);

            while (timeLeft > 0)
            {
                // Each pass waits _timerTick seconds through the helper, then lowers the count by
                // the same amount.
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(_timerTick));

                timeLeft -= _timerTick;

                TitleText = PrintTimeSpan(timeLeft);
            }
        }

        /// <summary>
        /// Picks the shortest format that fits. 45 gives 45 plus the second suffix; 125 gives 2
        /// plus the minute suffix, then ":05" plus the second suffix; 3725 gives 1, ":02" and
        /// ":05", each with its suffix. Minutes and seconds are padded to two digits only when a
        /// larger unit comes before them.
        /// </summary>
        public string PrintTimeSpan(int secs)
        {
            System.TimeSpan span = System.TimeSpan.FromSeconds(secs);
            string text;

            if (span.TotalMinutes < 1)
            {
                text = string.Format("{0}{1}",
                    span.Seconds,
                    _secondFL);
            }
            else if (span.TotalHours < 1)
            {
                text = string.Format("{0}{1}:{2:D2}{3}",
                    span.Minutes,
                    _minuteFL,
                    span.Seconds,
                    _secondFL);
            }
            else
            {
                text = string.Format("{0}{1}:{2:D2}{3}:{4:D2}{5}",
                    (int)span.TotalHours,
                    _hourFL,
                    span.Minutes,
                    _minuteFL,
                    span.Seconds,
                    _secondFL);
            }

            return text;
        }

        #endregion
    }
}
