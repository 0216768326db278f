/*
 * Drives the on-screen UI with DOTween: the pulsing tap-to-play prompt, the score counter, a
 * delayed game-over panel, and short flash and headshot effects that restart from colours saved in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    public GameObject pressPlayBTN;
    public Text txtTapToPlay;
    public Text score;
    public Text bestScoreText;
    public Text currentScoreGameOverText;
    public GameObject gameOverUI;
    public Image flashOverlay;
    public Text headShot;
    private Color initialFlashOverlayColor;
    private Color initialHeadShotColor;
    public Image Logo;

    private void Start()
    {
        txtTapToPlay.DOFade(0.5f, 1.2f).SetLoops(-1).SetEase(Ease.InOutExpo);
        score.text = "0";
        initialFlashOverlayColor = flashOverlay.color;
        initialHeadShotColor = headShot.color;
    }

    public void pressedStartBTN()
    {
        pressPlayBTN.SetActive(false);
        score.gameObject.SetActive(true);
        // From() fades the score text in from fully transparent to its set alpha over 1 s.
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
        // The panel appears 1.5 s later, reading the score text and the high score that
        // GameManager.lost saved before calling this.
        Invoke("showGameOverUIPart2", 1.5f);
    }

    public void showGameOverUIPart2()
    {
        currentScoreGameOverText.text = "Score: " + score.text;
        gameOverUI.SetActive(true);
        gameOverUI.transform.DOScaleY(0, 0.3f).From();
        bestScoreText.text = "Best: " + PlayerPrefs.GetInt("highscore").ToString();
    }

    public void doFlashScreen()
    {
        // Pausing the tagged tween and resetting the colour lets a new flash start cleanly even if
        // the last one is still running.
        DOTween.Pause("flash");
        flashOverlay.color = initialFlashOverlayColor;
        flashOverlay.gameObject.SetActive(true);
        flashOverlay.DOFade(0, 0.1f).From().SetLoops(1).OnComplete(disableFlashOverlay).SetId("flash");
    }

    void disableFlashOverlay()
    {
        flashOverlay.gameObject.SetActive(false);
    }

    public void showHeadShotFX()
    {
        DOTween.Pause("headshot1");
        DOTween.Pause("headshot2");
        headShot.color = initialHeadShotColor;
        headShot.gameObject.SetActive(true);
        headShot.DOFade(1, 0.2f).SetId("headshot1");
        // The text fades to full over 0.2 s, then after 0.6 s fades out over 4 s and is hidden.
        headShot.DOFade(0, 4f).SetDelay(0.6f).OnComplete(disableHeadShotTxt).SetId("headshot2");

    }

    void disableHeadShotTxt()
    {
        headShot.gameObject.SetActive(false);
    }
}
