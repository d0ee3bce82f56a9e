/*
 * Plays the chest-opening result dialog. SetWon picks the full or empty chest, loads a sprite
 * named "prize" or "loose" plus the category, restarts the timer and starts the drum roll. Update
 * then animates over about 4.2 seconds: the chest grows and turns, the lid opens in the last
 * quarter, and at the end the prize image appears with a success or fail sound. The close button
 * appears later, and CloseButtonPressed hides the canvas and tells the grid the dialog is closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeCanvas : MonoBehaviour
{
    public Transform chest;
    public Transform chestEmpty;
    public Transform chestCover;
    public Transform chestEmptyCover;
    private Transform button;

    private Image prizeImage;

    bool playerWonAPrize;
    float animationTimer = 0.0f;

    private Transform title;

    GroundGrid grid;

    AudioSource sfxDrumRoll;
    AudioSource sfxFail;
    AudioSource sfxSuccess;

    // Use this for initialization
    void Awake()
    {
        // These public fields are overwritten here by child lookups.
        chest = transform.Find("Chest");
        chestCover = chest.Find("Chest_cover");

        chestEmpty = transform.Find("Chestempty");
        chestEmptyCover = chestEmpty.Find("Chest_cover");

        button = transform.Find("Button");
        prizeImage = transform.Find("prizeimage").GetComponent<Image>();

        title = transform.Find("title");
        title.gameObject.SetActive(false);

        grid = GameObject.Find("grid").GetComponent<GroundGrid>();

        // The sounds are attached to the grid's object rather than to this canvas.
        sfxDrumRoll = DigUtils.CreateAudioSourceStatic(grid.gameObject, "sounds/drumroll");
        sfxFail = DigUtils.CreateAudioSourceStatic(grid.gameObject, "sounds/fail");
        sfxSuccess = DigUtils.CreateAudioSourceStatic(grid.gameObject, "sounds/success");

    }

    public void SetWon(bool didwin, int prizeCategory)
    {
        playerWonAPrize = didwin;

        chest.gameObject.SetActive(playerWonAPrize);
        chestEmpty.gameObject.SetActive(!playerWonAPrize);

        // Resetting the timer restarts the whole animation on each call.
        animationTimer = 0f;

        button.gameObject.SetActive(false);

        sfxDrumRoll.Play();

        if (didwin)
        {
            prizeImage.sprite = Resources.Load<Sprite>("prize" + prizeCategory);
        } else
        {
            prizeImage.sprite = Resources.Load<Sprite>("loose" + prizeCategory);
        }

        // Hidden so that Update's check at timer 1 shows it and plays the result sound exactly
        // once.
        prizeImage.gameObject.SetActive(false);

        title.gameObject.SetActive(true);
        // Applies the starting pose immediately instead of waiting for the next frame.
        Update();
    }

    public void CloseButtonPressed()
    {
        Debug.Log("TODO: PRIZE CANVAS CLOSE");
        gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        grid.ChestDialogClosing();
    }

    // Update is called once per frame
    void Update()
    {
        // Dividing by 4.2 makes the timer reach 1 after 4.2 seconds; it keeps growing past 1.
        animationTimer += Time.deltaTime / 4.2f;
        float animx = animationTimer;
        var chestgfx = playerWonAPrize ? chest : chestEmpty;
        var chestcovergfx = playerWonAPrize ? chestCover : chestEmptyCover;

        // The clamped value drives the pose, while the unclamped animx times the reveal and
        // button.
        float animx2 = (animx > 1f) ? 1f : animx;

        // No tilt for the first 20%, then it eases to 15 degrees; at animx2 = 0.6 the ease input
        // is 0.5.
        float rotateX = (animx2 < 0.2f) ? 0f : GroundGrid.EaseInEaseOut((animx2-0.2f) / 0.8f, 2) * 15f;
        float rotateY = 120f + 40f * GroundGrid.EaseInEaseOut((animx2), 2);
        float rotateZ = 0f;

        Vector3 eulerAngles = new Vector3(rotateX, rotateY, rotateZ);

        float scaleX = 120f + 30f * GroundGrid.EaseInEaseOut(animx2, 2);

        chestgfx.localScale = new Vector3(scaleX, scaleX, scaleX);
        chestgfx.localEulerAngles = eulerAngles;
        

        // The lid maps 0.75 to 1 onto 0 to 1, so at 0.875 it is halfway to -45 degrees.
        if (animx2 >= 0.75f)
        {
            float lidx = (animx2 - 0.75f) * 4f;

            float lidRotateX = (lidx < 1f) ? -GroundGrid.EaseInEaseOut(lidx, 2) * 45f : -45f;

            Vector3 eulerAngles2 = new Vector3(lidRotateX, 0f, 0f);

            chestcovergfx.localEulerAngles = eulerAngles2;
        } else
        {
            chestcovergfx.localEulerAngles = new Vector3(0, 0, 0);
        }

        // 1.2 on the timer is about 5 seconds after SetWon.
        if (animx>=1.2f &&!button.gameObject.activeSelf)
        {
            button.gameObject.SetActive(true);
        }

        if (animx>=1f && !prizeImage.gameObject.activeSelf)
        {
            prizeImage.gameObject.SetActive(true);
            if (playerWonAPrize) sfxSuccess.Play();
            else sfxFail.Play();
        }
    }
}
