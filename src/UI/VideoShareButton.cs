/*
 * Share button with four display states set through State. Active shows an enabled button whose
 * icon and reward image blink in turn, and InActive hides the whole object. Shared and TurnedOff
 * both show a disabled button with the disabler overlay, and differ only in whether the normal
 * icon or the off icon is visible. The blink runs as a coroutine started by name, so each state
 * change can stop it by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace QuavaRa.UI
{
    public class VideoShareButton : MonoBehaviour
    {
        public enum ShareState
        {
            Active,
            InActive,
            Shared,
            TurnedOff
        }

        #region Inspector Variables

        [SerializeField]
        private Button _button;

        [SerializeField]
        private GameObject _disabler;

        [SerializeField]
        private GameObject _offIcon;

        [SerializeField]
        private Text _valueLabel;

        [SerializeField]
        private GameObject _icon;

        [SerializeField]
        private GameObject _reward;

        [SerializeField]
        private float _animationInterval;

        #endregion

        #region Member Variables

        private ShareState _state;

        #endregion

        #region Properties

        public ShareState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;

                switch (_state)
                {
                    case ShareState.Active:

                        // The object is activated before the blink starts, because a coroutine
                        // cannot be started on an inactive object.
                        gameObject.SetActive(true);

                        _button.interactable = true;
                        _disabler.SetActive(false);

                        _offIcon.SetActive(false);
                        _icon.SetActive(true);
                        _reward.SetActive(false);

                        // The coroutine is started by name because StopCoroutine with a string
                        // only stops coroutines that were started with the same string.
                        // A blink already running is stopped first, so only one ever runs.
                        StopCoroutine("RewardAnimation");
                        StartCoroutine("RewardAnimation");

                        break;

                    case ShareState.InActive:

                        // Deactivating the object also halts a running blink, so no separate stop
                        // is needed here.
                        gameObject.SetActive(false);

                        break;

                    case ShareState.Shared:

                        // The blink is stopped so its next toggle cannot change the icon and
                        // reward images set below.
                        StopCoroutine("RewardAnimation");

                        gameObject.SetActive(true);

                        _button.interactable = false;
                        _disabler.SetActive(true);

                        _icon.SetActive(true);
                        _reward.SetActive(false);
                        _offIcon.SetActive(false);

                        break;

                    case ShareState.TurnedOff:

                        StopCoroutine("RewardAnimation");

                        gameObject.SetActive(true);

                        _button.interactable = false;
                        _disabler.SetActive(true);

                        _icon.SetActive(false);
                        _reward.SetActive(false);
                        _offIcon.SetActive(true);

                        break;

                    default:
                        break;
                }
            }
        }

        public string Value
        {
            get
            {
                return _valueLabel.text;
            }
            set
            {
                _valueLabel.text = value;
            }
        }

        #endregion

        #region Methods

        private IEnumerator RewardAnimation()
        {
            while (true)
            {
                // Both images flip together. Active leaves the icon on and the reward off, so the
                // first pass switches at once to showing the reward, and the two stay opposite
                // from then on.
                _icon.SetActive(!_icon.activeSelf);
                _reward.SetActive(!_reward.activeSelf);

                // Each image stays shown for _animationInterval seconds before the next swap.
                yield return new WaitForSeconds(_animationInterval);
            }
        }

        #endregion
    }
}
