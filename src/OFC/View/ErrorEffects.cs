/*
 * Plays an error sound and a camera shake driven by an Animator bool. Awake records the starting
 * height of the animator's first child and sets up the audio source. PlayShakeAndSoundEffect runs
 * both effects at once if that child is at its starting height, and otherwise after delayOnMobile
 * seconds.
 */
using UnityEngine;

namespace OFC.View
{
	[RequireComponent(typeof(AudioSource))]
	public class ErrorEffects : BaseObject
	{
		[SerializeField] private AudioClip errorSound;
		[SerializeField] private Animator cameraAnimator;
		[SerializeField] private string shakeCameraFlag;
		[SerializeField] private float shakeCameraTime;
		[SerializeField] private float delayOnMobile;

		private Transform cameraToMove;
		private float cameraStartPositionY;

		private void Awake()
		{
			// Without an animator that has at least one child, cameraToMove stays null and every
			// effect request takes the delayed path.
			if(cameraAnimator && cameraAnimator.transform.childCount>0)
			{
				cameraToMove = cameraAnimator.transform.GetChild(0);
				cameraStartPositionY = cameraToMove.position.y;
			}
			else
			{
				Debug.LogError("Camera animator not set right.");
			}

			if(audioSource == null)
			{
				Debug.LogError("Audio source not found.");
				return;
			}
			
			audioSource.playOnAwake = false;
			audioSource.loop = false;
		}

		public void PlayShakeAndSoundEffect()
		{
			if(cameraToMove !=null && cameraToMove.position.y.Approximately(cameraStartPositionY))
			{
				PlayErrorSound();
				ShakeCamera();
				return;
			}
				
			// Invoke finds the method by its name string, so renaming WaitCameraMoveDown or
			// TurnOffAnimation silently stops these delayed calls.
			Invoke("WaitCameraMoveDown",delayOnMobile);
		}

		public void ShakeCamera()
		{
			if(!cameraAnimator)
			{
				Debug.LogWarning("Camera animator not set.");
				return;
			}

			// If the flag is already true, a shake is running and this call leaves it alone rather
			// than restarting it.
			if(cameraAnimator.GetBool(shakeCameraFlag))
				return;

			cameraAnimator.SetBool(shakeCameraFlag,true);

			if(!errorSound)
				return;

			// Clears the flag after shakeCameraTime seconds; with no errorSound assigned this is
			// not scheduled, so the flag stays true.
			Invoke("TurnOffAnimation",shakeCameraTime);
		}

		public void PlayErrorSound()
		{
			if(audioSource == null || errorSound == null)
			{
				Debug.LogWarning("Audio is missing.");
				return;
			}

			// A sound that is already playing is not restarted, so quick repeated errors give one
			// sound.
			if(audioSource.isPlaying)
				return;

			if(audioSource.clip != errorSound)
				audioSource.clip = errorSound;

			audioSource.Play();
		}

		private void WaitCameraMoveDown()
		{
			PlayErrorSound();
			ShakeCamera();
		}

		private void TurnOffAnimation()
		{
			if(!cameraAnimator)
				return;
			
			cameraAnimator.SetBool(shakeCameraFlag,false);
		}
	}
}
