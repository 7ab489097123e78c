/*
 * Drives the scroll monster's Animator with the Idle, Appear and Point triggers, playing a sound
 * for Appear and Point. It passes the end of the appear animation on to OnAppearFinished.
 */
using System;
using UnityEngine;

namespace QuavaRa.UI
{
    [RequireComponent(typeof(Animator))]
    public class ScrollMonster : MonoBehaviour
    {
        private Animator _animator;
        
        /// <summary>
        /// This is a public field rather than an event. Assigning it with = would drop other
        /// handlers, so subscribers use += and -=.
        /// </summary>
        public Action OnAppearFinished;
        
        void Awake()
        {
            // RequireComponent guarantees that an Animator is present on this object.
            _animator = GetComponent<Animator>();
        }
        
        // called from the animation
        private void OnAppearAnimationFinished()
        {
            if (OnAppearFinished != null)
            {
                // Invoked from the animation's event when the appear clip ends.
                OnAppearFinished();
            }
        }
        
        public void Idle()
        {
            _animator.SetTrigger("Idle");
        }
        
        public void Appear()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ScrollMonsterAppear");
        
            _animator.SetTrigger("Appear");
        }
        
        public void Point()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ScrollMonsterPoint");
            
            _animator.SetTrigger("Point");
        }
    }
}
