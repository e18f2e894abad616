/*
 * Animates a UI element on five independent channels (position, angle, scale, color and fade),
 * each with its own enabled flag, counter, term and current effect. The starter methods fill a
 * channel and set enabled. Update then advances each active channel and calls its Update_ step.
 * When a counter reaches its term, Update restores the SetDefaultPosition snapshot and clears the
 * channel. Once no channel is active the component disables itself until the next starter call.
 */
using UnityEngine;
using UnityEngine.UI;



public class MyGuiEffect : MonoBehaviour
{
    /// <summary>
    /// The single-bit values can be combined, but Update's switches match exact values only. A
    /// channel therefore runs a step only for a value listed in its switch.
    /// </summary>
    public enum EFFECT
    {
        NOP = 0,

        VIBRATE = 1 << 0,
        SWING = 1 << 1,
        ROTATE = 1 << 2,
        BUBBLE = 1 << 3,
        SWELL = 1 << 4,

        BLINK = 1 << 5,
        SHINE = 1 << 6,

        FADE_IN = 1 << 7,
        FADE_OUT = 1 << 8,
        ZOOM = 1 << 9,
        POPUP = 1 << 10,

        POSITION = (VIBRATE),
        SCALE = (BUBBLE | SWELL),
        COLOR = (BLINK | SHINE),

        FADE_IN_ZOOM = (FADE_IN | ZOOM),
        FADE_IN_POPUP = (FADE_IN | POPUP),
        FADE_OUT_ZOOM = (FADE_OUT | ZOOM),
        FADE_OUT_POPUP = (FADE_OUT | POPUP),
    }


    public EFFECT posEffect = EFFECT.NOP;
    public EFFECT angEffect = EFFECT.NOP;
    public EFFECT sclEffect = EFFECT.NOP;
    public EFFECT colEffect = EFFECT.NOP;
    public EFFECT fadEffect = EFFECT.NOP;

    public bool autoStart;


    Vector2 defPos;
    Vector3 defAng;
    Vector2 defScl;
    Color defCol;


    //Viblate once effect
    bool posEnabled;
    float posCount;
    public float posTerm;
    public Vector2 posParam = new Vector2(2.0f, 2.0f);

    //Angle effect
    bool angEnabled;
    float angCount;
    public float angTerm;
    public float angSpeed = 1.0f;
    public float angParam = 30.0f;

    //Scale effect
    bool sclEnabled;
    float sclCount;
    public float sclTerm;
    public float sclSpeed = 1.0f;
    public Vector2 sclParam = new Vector2(1.0f, 1.0f);

    //Color effect
    bool colEnabled;
    float colCount;
    public float colTerm;
    public Color colA = Color.black;
    public Color colB = Color.white;
    public float colSpeed = 1.0f;

    //Fading effect
    bool fadEnabled;
    float fadCount;
    public float fadTerm = 0.5f;
    public float fadeInScale = 1.5f;
    public float fadeOutScale = 1.5f;




    Text cmpTxt;
    Image cmpImg;
    RawImage cmpRaw;
    RectTransform cmpRct;
    CanvasGroup cmpGrp;



    void Awake()
    {
        cmpTxt = GetComponent<Text>();
        cmpImg = GetComponent<Image>();
        cmpRaw = GetComponent<RawImage>();
        cmpRct = GetComponent<RectTransform>();
        cmpGrp = GetComponent<CanvasGroup>();

        SetDefaultPosition();
    }

    void Start()
    {
        if (!autoStart) {
            return;
        }

        // A term of 0 becomes float.MaxValue, so an auto-started effect runs practically forever.
        // When both bits of a channel are set, both starters run and the second replaces the
        // first, so SWING plus ROTATE ends as ROTATE.
        if ((posEffect & EFFECT.VIBRATE) != 0) {
            Viblate(posTerm != 0.0f ? posTerm : float.MaxValue, posParam);
        }
        if ((angEffect & EFFECT.SWING) != 0) {
            Swing(angTerm != 0.0f ? angTerm : float.MaxValue, angSpeed, angParam);
        }
        if ((angEffect & EFFECT.ROTATE) != 0) {
            Rotate(angTerm != 0.0f ? angTerm : float.MaxValue, angSpeed);
        }

        if ((sclEffect & EFFECT.BUBBLE) != 0) {
            Bubble(sclTerm != 0.0f ? sclTerm : float.MaxValue, sclSpeed, sclParam.x, sclParam.y);
        }
        if ((sclEffect & EFFECT.SWELL) != 0) {
            Swell(sclTerm != 0.0f ? sclTerm : float.MaxValue, sclSpeed, sclParam.x, sclParam.y);
        }

        if ((colEffect & EFFECT.BLINK) != 0) {
            Blink(colTerm != 0.0f ? colTerm : float.MaxValue, colSpeed, colA, colB);
        }
    }

    void Update()
    {
        if (posEnabled) {
            posCount += Time.deltaTime;

            switch (posEffect) {
                case EFFECT.VIBRATE: Update_Viblate(); break;
            }

            // Only the position and angle channels skip ending when their term is 0. Scale, color
            // and fade have no such check, so a term of 0 ends them after one frame.
            if ((posTerm != 0.0f) && (posTerm <= posCount)) {
                posCount = 0.0f;
                cmpRct.anchoredPosition = defPos;
                posEnabled = false;
                posEffect = EFFECT.NOP;
            }
        }
        if (angEnabled) {
            angCount += Time.deltaTime;

            switch (angEffect) {
                case EFFECT.SWING: Update_Swing(); break;
                case EFFECT.ROTATE: Update_Rotate(); break;
            }

            if ((angTerm != 0.0f) && (angTerm <= angCount)) {
                angCount = 0.0f;
                transform.localEulerAngles = defAng;
                angEnabled = false;
                angEffect = EFFECT.NOP;
            }
        }

        if (sclEnabled) {
            sclCount += Time.deltaTime;

            switch (sclEffect) {
                case EFFECT.BUBBLE: Update_Bubble(); break;
                case EFFECT.SWELL: Update_Swell(); break;
            }

            if (sclTerm <= sclCount) {
                sclCount = 0.0f;
                transform.localScale = defScl;
                sclEnabled = false;
                sclEffect = EFFECT.NOP;
            }
        }

        if (colEnabled) {
            // The color counter runs at 1/colSpeed of real time, so colTerm is in scaled units.
            // With colSpeed 2 and colTerm 1, the effect lasts two seconds.
            colCount += Time.deltaTime / colSpeed;

            switch (colEffect) {
                case EFFECT.BLINK: Update_Blink(); break;
                case EFFECT.SHINE: Update_Shine(); break;
            }

            if (colTerm <= colCount) {
                colCount = 0.0f;
                SetColor(defCol);
                colEnabled = false;
                colEffect = EFFECT.NOP;
            }
        }

        if (fadEnabled) {
            fadCount += Time.deltaTime;

            switch (fadEffect) {
                case EFFECT.FADE_IN: Update_FadeIn(); break;
                case EFFECT.FADE_IN_POPUP: Update_FadeInPopup(); break;
                case EFFECT.FADE_IN_ZOOM: Update_FadeInZoom(); break;
                case EFFECT.FADE_OUT: Update_FadeOut(); break;
                case EFFECT.FADE_OUT_POPUP: Update_FadeOutPopup(); break;
                case EFFECT.FADE_OUT_ZOOM: Update_FadeOutZoom(); break;
            }

            if (fadTerm <= fadCount) {
                fadCount = 0.0f;
                fadEnabled = false;
                // Only fades with the FADE_OUT bit hide the object at the end, which also stops
                // this component's Update.
                if ((fadEffect & EFFECT.FADE_OUT) != 0) {
                    gameObject.SetActive(false);
                }
                fadEffect = EFFECT.NOP;
            }
        }

        if (!posEnabled && !angEnabled && !sclEnabled && !colEnabled && !fadEnabled) {
            enabled = false;
        }
    }




    void Update_Viblate()
    {
        // Each frame picks a fresh random offset within plus or minus posParam around the default
        // position, so the element jitters rather than drifts.
        cmpRct.anchoredPosition = new Vector3(
            defPos.x + Random.Range(-posParam.x, posParam.x),
            defPos.y + Random.Range(-posParam.y, posParam.y),
            0);
    }

    void Update_Swing()
    {
        // rate is an envelope that eases from 0 to 1 over the first 0.5 s and back to 0 over the
        // last 0.5 s of angTerm. If angTerm is under 1 s the windows overlap, and the ease-out,
        // checked second, wins.
        float rate = 1.0f;

        if (angCount <= 0.5f) {
            rate = Mathf.SmoothStep(0.0f, 1.0f, angCount * 2);
        }
        if (angTerm - 0.5f <= angCount) {
            rate = Mathf.SmoothStep(1.0f, 0.0f, (0.5f - angTerm + angCount) * 2);
        }

        // The sine has a period of angSpeed seconds and peaks at angParam / 2 degrees, so angParam
        // 30 swings between -15 and 15. Only z is set from the swing; x and y are written as 0.
        float val = ((Mathf.Sin(angCount * 2.0f * Mathf.PI / angSpeed) * rate) * angParam) / 2.0f;
        transform.localEulerAngles = new Vector3(0, 0, val);
    }

    void Update_Rotate()
    {
        float val = transform.localEulerAngles.z + angSpeed;
        transform.localEulerAngles = new Vector3(0, 0, val);
    }

    void Update_Bubble()
    {
        float lgh = 1.0f;

        if (sclCount <= 0.5f) {
            lgh = Mathf.SmoothStep(0.0f, 1.0f, sclCount * 2);
        }
        if (sclTerm - 0.5f <= sclCount) {
            lgh = Mathf.SmoothStep(1.0f, 0.0f, (0.5f - sclTerm + sclCount) * 2);
        }

        // x follows a sine and y a cosine of period sclSpeed seconds, so the axes wobble out of
        // phase. The wobble is up to 10% times sclParam, shaped by the same envelope as Swing.
        float x = 1.0f + (Mathf.Sin(sclCount * 2.0f * Mathf.PI / sclSpeed) * 0.1f) * lgh * sclParam.x;
        float y = 1.0f + (Mathf.Cos(sclCount * 2.0f * Mathf.PI / sclSpeed) * 0.1f) * lgh * sclParam.y;
        transform.localScale = new Vector3(defScl.x * x, defScl.y * y, 1);
    }

    void Update_Swell()
    {
        float lgh = 1.0f;

        if (sclCount <= 0.5f) {
            lgh = Mathf.SmoothStep(0.0f, 1.0f, sclCount * 2);
        }
        if (sclTerm - 0.5f <= sclCount) {
            lgh = Mathf.SmoothStep(1.0f, 0.0f, (0.5f - sclTerm + sclCount) * 2);
        }

        // Both axes use the same cosine, so they pulse together. Its period is 2π/9 times
        // sclSpeed, about 0.7 s when sclSpeed is 1.
        float x = 1.0f + (Mathf.Cos(sclCount * 9.0f / sclSpeed) * 0.1f) * lgh * sclParam.x;
        float y = 1.0f + (Mathf.Cos(sclCount * 9.0f / sclSpeed) * 0.1f) * lgh * sclParam.y;
        transform.localScale = new Vector3(defScl.x * x, defScl.y * y, 1);
    }

    void Update_Blink()
    {
        // PingPong moves the colour from colA to colB and back every 2 counter units. Alpha is
        // kept from the current colour.
        float r = Mathf.Lerp(colA.r, colB.r, Mathf.PingPong(colCount, 1));
        float g = Mathf.Lerp(colA.g, colB.g, Mathf.PingPong(colCount, 1));
        float b = Mathf.Lerp(colA.b, colB.b, Mathf.PingPong(colCount, 1));
        SetColor(new Color(r, g, b, GetColor().a));
    }

    void Update_Shine()
    {
        float r = Mathf.Lerp(colA.r, colB.r, colCount / colTerm);
        float g = Mathf.Lerp(colA.g, colB.g, colCount / colTerm);
        float b = Mathf.Lerp(colA.b, colB.b, colCount / colTerm);
        float a = Mathf.Lerp(colA.a, colB.a, colCount / colTerm);
        SetColor(new Color(r, g, b, a));
    }

    void Update_FadeIn()
    {
        cmpGrp.alpha = Mathf.Lerp(0.0f, 1.0f, fadCount / fadTerm);
    }

    void Update_FadeOut()
    {
        cmpGrp.alpha = Mathf.Lerp(1.0f, 0.0f, fadCount / fadTerm);
    }

    void Update_FadeInPopup()
    {
        // rate is held at 1 because fadCount can pass fadTerm on the last frame. The scale 1 − sin
        // 110° + sin(40° + 70°·rate) starts near 0.70, overshoots to about 1.06 at rate 0.71
        // (angle 90°), and ends at exactly 1.
        float rate = (fadTerm <= fadCount) ? 1.0f : fadCount / fadTerm;
        cmpGrp.alpha = Mathf.SmoothStep(0.0f, 1.0f, rate);
        float size = Mathf.Sin(Mathf.PI / 2.0f) - Mathf.Sin(110.0f * Mathf.Deg2Rad) + Mathf.Sin((40.0f + 70.0f * rate) * Mathf.Deg2Rad);
        transform.localScale = new Vector3(size, size, 0);
    }

    void Update_FadeOutPopup()
    {
        // rate falls from 1 to 0, so the popup plays in reverse: a slight swell to about 1.06,
        // then a shrink toward 0.70 as alpha drops.
        float rate = 1.0f - ((fadTerm <= fadCount) ? 1.0f : fadCount / fadTerm);
        cmpGrp.alpha = Mathf.SmoothStep(0.0f, 1.0f, rate);
        float size = Mathf.Sin(Mathf.PI / 2.0f) - Mathf.Sin(110.0f * Mathf.Deg2Rad) + Mathf.Sin((40.0f + 70.0f * rate) * Mathf.Deg2Rad);
        transform.localScale = new Vector3(size, size, 0);
    }

    void Update_FadeInZoom()
    {
        float rate = (fadTerm <= fadCount) ? 1.0f : fadCount / fadTerm;
        cmpGrp.alpha = Mathf.Lerp(0.0f, 1.0f, rate);
        float size = Mathf.SmoothStep(fadeInScale, 1.0f, rate);
        transform.localScale = new Vector3(size, size, 1);
    }

    void Update_FadeOutZoom()
    {
        float rate = 1.0f - ((fadTerm <= fadCount) ? 1.0f : fadCount / fadTerm);
        cmpGrp.alpha = Mathf.Lerp(0.0f, 1.0f, rate);
        // As rate falls from 1 to 0, the element grows from 1 to fadeOutScale while it fades out.
        float size = Mathf.SmoothStep(fadeOutScale, 1.0f, rate);
        transform.localScale = new Vector3(size, size, 1);
    }




    /// <summary>
    /// Start effect of viblate once
    /// </summary>
    public void Viblate(float term, Vector2 wid)
    {
        // Calling again while the same vibration runs keeps its counter and parameters and only
        // extends it so that term seconds remain. For example, posTerm 2, posCount 1.5 and term 1
        // give 2 + 1 − 0.5 = 2.5. A counter of 0 means no Update has run yet, so the effect
        // restarts instead.
        if (posEffect == EFFECT.VIBRATE && posCount != 0.0f) {
            posTerm += term - (posTerm - posCount);
            return;
        }

        posEnabled = true;
        posCount = 0.0f;
        posTerm = term;
        posParam = wid;
        enabled = true;
        posEffect = EFFECT.VIBRATE;
    }

    /// <summary>
    /// Start effect of swing once
    /// </summary>
    public void Swing(float term, float spd, float wid)
    {
        // This uses the same extension rule as Viblate. A running Rotate is replaced, not
        // extended, because angEffect must match exactly.
        if (angEffect == EFFECT.SWING && angCount != 0.0f) {
            angTerm += term - (angTerm - angCount);
            return;
        }

        angEnabled = true;
        angCount = 0.0f;
        angTerm = term;
        angSpeed = spd;
        angParam = wid;
        enabled = true;
        angEffect = EFFECT.SWING;
    }

    /// <summary>
    /// Start effect of rotate once
    /// </summary>
    public void Rotate(float term, float spd)
    {
        if (angEffect == EFFECT.ROTATE && angCount != 0.0f) {
            angTerm += term - (angTerm - angCount);
            return;
        }

        angEnabled = true;
        angCount = 0.0f;
        angTerm = term;
        angSpeed = spd;
        enabled = true;
        angEffect = EFFECT.ROTATE;
    }

    public void AngleEffectRapidStart()
    {
        // This moves a running angle effect to half a second before its end, so Swing skips its
        // ease-in and only eases out. It does not set angEnabled, so an idle channel stays idle.
        angCount = 0.5f;
        angTerm = 1.0f;
    }






    /// <summary>
    /// Start effect of bubble once
    /// </summary>
    public void Bubble(float term, float spd, float vx, float vy)
    {
        Effect(EFFECT.BUBBLE, term, spd, vx, vy);
    }

    /// <summary>
    /// Start effect of Sine curve once
    /// </summary>
    public void Swell(float term, float spd, float vx, float vy)
    {
        Effect(EFFECT.SWELL, term, spd, vx, vy);
    }

    /// <summary>
    /// Shared starter for the scale channel. It uses the same extension rule as Viblate, keyed on
    /// the exact effect.
    /// </summary>
    void Effect(EFFECT eff, float term, float spd, float vx, float vy)
    {
        if (sclEffect == eff && sclCount != 0.0f) {
            sclTerm += term - (sclTerm - sclCount);
            return;
        }

        sclEnabled = true;
        sclCount = 0.0f;
        sclTerm = term;
        sclSpeed = spd;
        sclParam.x = vx;
        sclParam.y = vy;
        enabled = true;
        sclEffect = eff;
    }

    public void ScaleEffectRapidStart()
    {
        sclCount = 0.5f;
        sclTerm = 1.0f;
    }





    /// <summary>
    /// Start effect of blink once
    /// </summary>
    public void Blink(float term, float spd, Color ca, Color cb)
    {
        // Unlike the other channels, Blink and Shine always restart, even when the same effect is
        // running.
        colEnabled = true;
        colEffect = EFFECT.BLINK;
        colCount = 0.0f;
        colTerm = term;
        colSpeed = spd;
        colA = ca;
        colB = cb;
        enabled = true;
    }

    /// <summary>
    /// Start effect of shine once
    /// </summary>
    public void Shine(float term, float spd, Color col)
    {
        colEnabled = true;
        colEffect = EFFECT.SHINE;
        colCount = 0.0f;
        colTerm = term;
        colSpeed = spd;
        colA = col;
        colB = defCol;
        enabled = true;
    }




    public void FadeIn(EFFECT eff, float term)
    {
        // Only an exact FADE_IN blocks a repeat; a running FADE_IN_ZOOM or FADE_IN_POPUP is
        // restarted. The object is activated and alpha set to 0 before the first Update, so the
        // fade starts from transparent.
        if (fadEffect == EFFECT.FADE_IN) {
            return;
        }

        fadEnabled = true;
        fadEffect = eff;
        fadCount = 0.0f;
        fadTerm = term;
        gameObject.SetActive(true);
        cmpGrp.alpha = 0.0f;
        enabled = true;
    }

    public void FadeOut(EFFECT eff, float term)
    {
        if (fadEffect == EFFECT.FADE_OUT) {
            return;
        }

        // The object is not deactivated here; Update does that when the fade ends.
        fadEnabled = true;
        fadEffect = eff;
        fadCount = 0.0f;
        fadTerm = term;
        enabled = true;
    }







    public void SetDefaultPosition()
    {
        // Call this again after moving or restyling the element, since every channel resets to
        // these values. The colour comes from the last found of Text, Image and RawImage, while
        // GetColor and SetColor check Text first.
        defPos = cmpRct.anchoredPosition;
        defAng = transform.localEulerAngles;
        defScl = transform.localScale;
        if (cmpTxt != null) { defCol = cmpTxt.color; }
        if (cmpImg != null) { defCol = cmpImg.color; }
        if (cmpRaw != null) { defCol = cmpRaw.color; }
    }



    Color GetColor()
    {
        if (cmpTxt != null) { return cmpTxt.color; }
        if (cmpImg != null) { return cmpImg.color; }
        return cmpRaw.color;
    }

    void SetColor(Color col)
    {
        if (cmpTxt != null) { cmpTxt.color = col; }
        else if (cmpImg != null) { cmpImg.color = col; }
        else { cmpRaw.color = col; }
    }
}
