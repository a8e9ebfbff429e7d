/*
 * Credits screen that draws one image and runs the End coroutine on a click or Escape.
 */
using UnityEngine;

public class Credits : MenuScreenObject
{
    public Texture CreditsImage;

    protected override void Update()
    {
        // Input counts only after the fade time plus 0.5 s, with this screen fully opaque and the
        // main menu faded out.
        if (Time.timeSinceLevelLoad - LastShowTime > chickenMenu.FadingDuration + 0.5f)
        {
            if (Input.GetMouseButtonDown(0) && curOpacity[0] == 1.0f && chickenMenu.curMenuOpacity == 0)
            {
                StartCoroutine("End");
            }

            if (Input.GetKeyDown(KeyCode.Escape) && curOpacity[0] == 1.0f && chickenMenu.curMenuOpacity == 0)
            {
                StartCoroutine("End");
            }
        }
    }

    protected override void DrawChannel(int index)
    {
        float screenPercent = .95f;

        // Height from the image aspect: a 1000×500 image on a 1920-wide screen gets 0.5 × 1920 ×
        // 0.95 = 912 pixels.
        float h = ((1.0f * CreditsImage.height) / (1.0f * CreditsImage.width)) * Screen.width * (screenPercent);
        // The image spans 95% of the screen width, with a 2.5% margin on each side, keeps its
        // aspect and is centred vertically.
        GUI.DrawTexture(new Rect((Screen.width - (Screen.width * screenPercent))/2, (Screen.height - h)/2, Screen.width * screenPercent, h), CreditsImage);
    }
}
