/*
 * Handles menu buttons and fading between scenes. FadeToScene stores the target build index, shows
 * the black image and fires the "fadeOut" trigger. onFadeComplete loads the stored index and
 * onFadeIn hides the image again, so FadeToScene must run before onFadeComplete. The ending
 * methods wait three seconds before starting the same fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public GameObject controls;
    /// <summary>
    /// Stays 0 until FadeToScene sets it, so onFadeComplete before any fade loads build index 0.
    /// </summary>
    private int sceneToLoad;

    public Image blackImage;
    private Animator animator;
    private bool isControlsShow;

    // Start is called before the first frame update
    void Start()
    {
        // The controls panel is optional here, and it starts hidden when present.
        if(controls != null)
        {
            controls.SetActive(false);    
        }
        animator = GetComponent<Animator>(); 
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void startGame()
    {
        FadeToScene(1);
    }

    /// <summary>
    /// Toggles the controls panel on and off, using isControlsShow to remember its state.
    /// </summary>
    public void showCredits()
    {
        if (isControlsShow)
        {
            controls.SetActive(false);
            isControlsShow = false;
        }
        else
        {
            controls.SetActive(true);
            isControlsShow = true;
        }
    }

    public void quitGame()
    {
        Application.Quit();
    }

    public void FadeToScene(int sceneIndex)
    {
        blackImage.gameObject.SetActive(true);
        sceneToLoad = sceneIndex;
        animator.SetTrigger("fadeOut");
    }

    public void FadeToEnding1()
    {
        // Waits 3 seconds, then fades to build index 5. FadeToEnding2 does the same with index 6.
        StartCoroutine(loadNextScene(5));
    }

    public void FadeToEnding2()
    {
        StartCoroutine(loadNextScene(6));
    }

    IEnumerator loadNextScene(int sceneindex)
    {
        // Uses scaled time, so it never continues while Time.timeScale is 0.
        yield return new WaitForSeconds(3);

        FadeToScene(sceneindex);
    }

    public void onFadeComplete()
    {
        SceneManager.LoadScene(sceneToLoad);
    }

    public void onFadeIn()
    {
        blackImage.gameObject.SetActive(false);
    }

}
