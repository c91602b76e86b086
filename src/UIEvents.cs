/*
 * Public handlers that hide the pause and reset objects, play the three star sounds, or destroy
 * this object or its parent.
 */
using UnityEngine;

public class UIEvents : MonoBehaviour
{
    
    public GameObject pause;

    public GameObject reset;

    public void InactivateObject()
    {
        pause.SetActive(false);
        // Time resumes only when no pop-up keeps the game paused; with fast-forward on it resumes
        // at double speed.
        if (!GameUI.i.pausePopUps)
        {
            if (!GameUI.i.isFastForward)
            {
                Time.timeScale = 1f;
            }
            else
            {
                Time.timeScale = 2f;
            }
            
        }
    }

    public void PlaySoundStar1()
    {
        SoundManager.i.PlayOneShot("hviezda1");
    }

    public void PlaySoundStar2()
    {
        SoundManager.i.PlayOneShot("hviezda2");
    }

    public void PlaySoundStar3()
    {
        SoundManager.i.PlayOneShot("hviezda3");
    }

    public void InactivateResetObject()
    {
        reset.SetActive(false);
    }

    public void DestroyOnAnimationEnd()
    {
        Destroy(gameObject);
    }

    public void DestroyParentOnAnimationEnd()
    {
        Destroy(transform.parent.gameObject);
    }
}
