/*
 * Wraps the hands Animator. Initialize caches the Animator found on the same object. The other
 * methods then set and reset triggers, drive the "Speed" float, look up clip lengths and pass
 * animation events to the current item controller, and most of them do nothing while no Animator
 * is cached.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers
{
	public class HandsController : MonoBehaviour
	{
		public string ItemControllerType;
		public BaseItemController ItemController { get; set; }
		public GameObject WeaponPlacer;
		protected Animator HandsAnimator;

		public void Initialize()
		{
			HandsAnimator = GetComponent<Animator>();
		}

		public void SetAnimationTrigger(string triggerName)
		{
			if (HandsAnimator != null)
			{
				HandsAnimator.SetTrigger(triggerName);
			}
		}

		public void ResetAnimationTrigger(string triggerName)
		{
			if (HandsAnimator != null)
			{
				HandsAnimator.ResetTrigger(triggerName);
			}
		}

		public void UpdateSpeedValueToAnimator(float speed, float deltaTime)
		{
			if (HandsAnimator != null)
			{
				// Speed is damped over 0.1 seconds, so repeated calls ease toward the target value
				// instead of jumping to it.
				HandsAnimator.SetFloat("Speed", speed, 0.1f, deltaTime);
			}
		}

		public void ResetSpeedValueInAnimator()
		{
			if (HandsAnimator != null)
			{
				HandsAnimator.SetFloat("Speed", 0);
			}
		}

		/// <summary>
		/// Returns the length of the first clip whose name matches exactly, or 0 if none matches.
		/// It reads the Animator directly, so Initialize must already have found one.
		/// </summary>
		public float GetAnimationLength(string clipName)
		{
			var clips = HandsAnimator.runtimeAnimatorController.animationClips;

			for (var i = 0; i < clips.Length; i++)
			{
				var clip = clips[i];

				if (clip.name == clipName)
				{
					return clip.length;
				}
			}

			return 0;
		}

		public void RandIdle()
		{
			// A random draw above 50 out of 100 fires "Idle2", so roughly half the calls trigger
			// it and the rest change nothing.
			if (HandsAnimator != null && Random.Range(0f, 100f) > 50)
			{
				HandsAnimator.SetTrigger("Idle2");
			}
		}

		/// <summary>
		/// Drops the event when no item controller is set.
		/// </summary>
		public void OnAnimationEvent(string arg)
		{
			if (ItemController != null)
			{
				ItemController.OnAnimationEvent(arg);
			}
		}
	}
}
