/*
 * Shows a value against a maximum with two fill images and a label. The value image jumps straight
 * to value/max, while the trailing image waits prewait seconds and then slides to the same fill
 * over animationTime. Setup sets both fills at once. Change starts the slide, Damage calls Change
 * with value + dmg, and Update runs the slide while countStart is not negative.
 */
using UnityEngine;
using UnityEngine.UI;



public class MyGauge : MonoBehaviour
{
    public int max = 100;
    public int value = 100;
    public string format = string.Empty;
    public string unit = string.Empty;

    public float prewait = 0.5f;
    public float animationTime = 1.0f;


    float countStart = -1.0f;
    float count = -1.0f;
    float moveFr = 0.0f;
    float moveTo = 0.0f;


    Text cmpTxt;
    Image cmpImgVal;
    Image cmpImgAnm;



    void Awake()
    {
        cmpTxt = MyObject.GetChildFromAll(gameObject, "Text").GetComponent<Text>();
        cmpImgVal = MyObject.GetChildFromAll(gameObject, "ImageValue").GetComponent<Image>();
        cmpImgAnm = MyObject.GetChildFromAll(gameObject, "ImageAnime").GetComponent<Image>();
    }

    void Update()
    {
        if (countStart < 0.0f) {
            return;
        }

        if (prewait <= countStart) {
            // Clamping count to animationTime makes the last frame land exactly on moveTo.
            count = Mathf.Min(animationTime, count + Time.deltaTime);
            cmpImgAnm.fillAmount = Mathf.Lerp(moveFr, moveTo, count / animationTime);

            if (animationTime <= count) {
                countStart = -1.0f;
                count = -1.0f;
            }
        }
        else {
            countStart += Time.deltaTime;
            print("COUNTING...");
        }
    }



    public void Setup(int vl, int mx)
    {
        value = vl;
        max = mx;
        cmpImgAnm.fillAmount = cmpImgVal.fillAmount = (float)value / (float)max;
        cmpTxt.text = value.ToString(format) + " " + unit;
    }

    public void Damage(int dmg)
    {
        Change(Mathf.Clamp(value + dmg, 0, max));
    }

    public void Change(int val)
    {
        countStart = 0.0f;
        count = 0.0f;

        value = Mathf.Clamp(val, 0, max);
        cmpTxt.text = value.ToString(format) + " " + unit;

        // This is read from the trailing image, so a Change during a slide continues from where
        // that bar is.
        moveFr = cmpImgAnm.fillAmount;
        moveTo = (float)value / (float)max;

        cmpImgVal.fillAmount = moveTo;
    }
}
