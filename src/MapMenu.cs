/*
 * Drives a menu screen: Start caches child UI elements and their rest positions, Update animates
 * them each frame, and the public handlers step the screen from play button to buy menu to map
 * selection. The logo, ukko and map bob by sine offsets added to stored rest positions, clouds
 * drift right and wrap, and waves sway, tilt and shift tint. ShowBuyMenu swaps the play button for
 * the buy menu. BuyPressed hides the buy menu, logo and ukko and reveals map points and choosedig.
 * MapPointSelected loads the game scene. Every field is filled in Start, so Update and the
 * handlers rely on it having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapMenu : MonoBehaviour
{
    private Transform buyMenu;
    private Transform playButton;
    private Transform mappoint;
    private RectTransform logo;
    private RectTransform ukko;

    private Transform choosedig;
    private RectTransform map;

    /// <summary>
    /// Rest positions read once in Start; Update adds offsets to these rather than to the current
    /// positions, so the bobbing never drifts.
    /// </summary>
    private Vector3 logopos;
    private Vector3 mappos;
    private Vector3 ukkopos;

    private RectTransform[] clouds;
    private RectTransform[] waves;
    private Vector3[] wavepos;

    // Use this for initialization
    void Start()
    {
        clouds = new RectTransform[4];

        var cloudsparent = transform.Find("clouds");
        for (int i = 0; i < 4; ++i)
        {
            clouds[i] = cloudsparent.Find("cloud"+i).GetComponent<RectTransform>();
        }

        buyMenu = transform.Find("buymenu");
        playButton = transform.Find("playbutton");
        logo = transform.Find("logo").GetComponent<RectTransform>();
        map = transform.Find("map").GetComponent<RectTransform>();
        ukko = transform.Find("ukko").GetComponent<RectTransform>();

        mappoint = map.transform.Find("mappoints");
        // Map points stay hidden until BuyPressed.
        mappoint.gameObject.SetActive(false);

        waves = new RectTransform[4];
        wavepos = new Vector3[4];

        var wavesParent = map.transform.Find("aallot");

        for(int i = 0; i<4; ++i)
        {
            var aalto = wavesParent.Find("aalto" + i).GetComponent<RectTransform>();
            wavepos[i] = aalto.anchoredPosition;
            waves[i] = aalto;
        }

        logopos = logo.anchoredPosition;
        mappos = map.anchoredPosition;
        ukkopos = ukko.anchoredPosition;

        choosedig = transform.Find("choosedig");
        choosedig.gameObject.SetActive(false);    
    }

    // Update is called once per frame
    void Update()
    {
        float s = Mathf.Sin(Time.time * 3f);
        // Same frequency as s but shifted by 6.8 seconds, so ukko bobs out of step with the logo.
        float c = Mathf.Sin((Time.time-6.8f) * 3f);

        {
            var p = logopos;
            p.y = logopos.y + s * 4f;
            logo.anchoredPosition = p;
        }

        {
            var p = ukkopos;
            p.y = p.y + c * 5f;
            ukko.anchoredPosition = p;
        }

        // Slower, unequal x and y frequencies make the map wander up to 5 units on each axis.
        float mx = Mathf.Sin(Time.time * 0.7f);
        float my = Mathf.Sin((Time.time + 25f) * 0.55f);

        {
            var p = mappos;
            p.x = p.x + mx * 5f;
            p.y = p.y + my * 5f;
            map.anchoredPosition = p;
        }


        for (int i = 0; i < 4; ++i)
        {
            var rt = clouds[i];
            Vector2 pos = rt.anchoredPosition;

            // Clouds, unlike the other elements, move from their current position; speed rises
            // with index, from 4 units per second for cloud0 to 10 for cloud3.
            pos.x += (4f + i * 2f) * Time.deltaTime;

            // Past x = 825 a cloud jumps back to -180 and drifts across again.
            if (pos.x > 1650f / 2f)
                pos.x = -180f;

            rt.anchoredPosition = pos;
        }

        for(int i=0; i<4; ++i)
        {
            var rt = waves[i];
            var pos = wavepos[i];

            // Index-dependent phase and frequency keep the four waves out of sync, e.g. the sway
            // frequency is 1.8 for i = 0 and 1.56 for i = 3.
            float mix = Mathf.Sin((Time.time + (4f * i)) * (1.8f - 0.08f * i)) ;
            float mixy = Mathf.Sin((Time.time + (6f * i)) * (0.35f + 0.08f *i));
            float mix3 = Mathf.Sin((Time.time + (4f * i)) * (2.25f + 0.08f * i));

            pos.x += mix * 6f;
            pos.y += mixy * 2f;
            
            rt.anchoredPosition = pos;
            rt.eulerAngles = new Vector3(0, 0, mix3 * 2f); 

            var img = rt.GetComponent<UnityEngine.UI.Image>();
            // cmix runs from 0 to 0.3, so red ranges 0.7 to 1, green 0.82 to 1 and blue stays 1,
            // pulsing the wave toward blue.
            float cmix = (Mathf.Sin((Time.time + (7f * i)) * (3.1f + 0.04f * i)) + 1f) * 0.15f;
            img.color = new Color(1f-cmix, 1f-cmix * 0.6f, 1f);
        }
    }

    public void ShowBuyMenu()
    {
        buyMenu.gameObject.SetActive(true);
        playButton.gameObject.SetActive(false);
    }

    public void BuyPressed()
    {
        buyMenu.gameObject.SetActive(false);
        mappoint.gameObject.SetActive(true);
        logo.gameObject.SetActive(false);
        ukko.gameObject.SetActive(false);

        choosedig.gameObject.SetActive(true);
    }

    /// <summary>
    /// The point argument is not used; any selection loads the same scene.
    /// </summary>
    public void MapPointSelected(int point)
    {
        Application.LoadLevel("gamescene");
    }
}
