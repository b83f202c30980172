/*
 * Drives the on-screen UI: a pulsing tap-to-play prompt, the live score, a delayed game-over panel
 * with current and best score, and the headshot flash and text. GameManager calls it when play
 * starts, on scoring, on headshots and on loss.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class UIManager : MonoBehaviour
{

    public GameObject pressPlayBTN;
    public Text txtTapToPlay;
    public Text score;
    public Text bestScoreText;


    // Game over ui
    public Text currentScoreGameOverText;
    public GameObject gameOverUI;


    public Image flashOverlay;
    public Text headShot;

    private Color initialFlashOverlayColor;
    private Color initialHeadShotColor;

    public Image Logo;


    void Start()
    {
        txtTapToPlay.DOFade(0.5f, 1.2f).SetLoops(-1).SetEase(Ease.InOutExpo);
        score.text = "0";

        // The starting colours are saved so each flash or headshot effect can reset to them before
        // fading again.
        initialFlashOverlayColor = flashOverlay.color;
        initialHeadShotColor = headShot.color;
    }


    public void pressedStartBTN()
    {
        pressPlayBTN.SetActive(false);
        score.gameObject.SetActive(true);
        score.DOFade(0, 1).From();
        txtTapToPlay.gameObject.SetActive(false);
        Logo.DOFade(0, 0.7f);
    }



    public void updateScore(int _score)
    {
        score.text = _score.ToString();
    }


    public void showGameOverUI()
    {
        score.gameObject.SetActive(false);
        // The panel appears 1.5 s after the loss.
        Invoke("showGameOverUIPart2", 1.5f);
    }

    public void showGameOverUIPart2()
    {
        // The score is copied from the live score text, so it shows whatever updateScore last
        // wrote. The best score is read after GameManager.lost has saved any new high score.
        currentScoreGameOverText.text = "Score: " + score.text;
        gameOverUI.SetActive(true);
        gameOverUI.transform.DOScaleY(0, 0.3f).From();
        bestScoreText.text = "Best: " + PlayerPrefs.GetInt("highscore");
    }

    public void doFlashScreen()
    {
        // Pausing the previous flash tween stops it partway, and its completion callback does not
        // run. A new headshot therefore restarts the flash from the saved colour.
        DOTween.Pause("flash");
        flashOverlay.color = initialFlashOverlayColor;
        flashOverlay.gameObject.SetActive(true);
        // From makes this fade up from alpha 0 to the saved colour in 0.1 s, then hides the
        // overlay.
        flashOverlay.DOFade(0, 0.1f).From().SetLoops(1).OnComplete(disableFlashOverlay).SetId("flash");
    }

    void disableFlashOverlay()
    {
        flashOverlay.gameObject.SetActive(false);
    }

    public void showHeadShotFX()
    {
        // Both earlier tweens are paused so an older fade-out cannot hide the text that is being
        // shown now.
        DOTween.Pause("headshot1");
        DOTween.Pause("headshot2");
        headShot.color = initialHeadShotColor;
        headShot.gameObject.SetActive(true);
        headShot.DOFade(1, 0.2f).SetId("headshot1");
        // The text fades in over 0.2 s, then after a 0.6 s delay fades out over 4 s and is hidden.
        headShot.DOFade(0, 4).SetDelay(0.6f).OnComplete(disableHeadShotTxt).SetId("headshot2");
    }

    void disableHeadShotTxt()
    {
        headShot.gameObject.SetActive(false);
    }

}
