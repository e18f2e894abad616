/*
 * Shows a scrolling text log. Each added line is a PfLin instance stored in a ring of maxLine
 * slots, and every scroll lowers each line's row by one. Update glides lines toward their row's
 * height, squashes lines entering the top band and destroys lines above the container. With
 * autoScroll, lines also rise every scrollTerm seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyScroll : MonoBehaviour
{
    [System.Serializable]
    public struct Line
    {
        public GameObject obj;
        public RectTransform rct;
        public int row;
        public Vector2 vel;
    }



    public GameObject PfLin;

    public bool autoScroll;
    public int maxLine = 10;
    public float smoothTime = 0.3f;
    public float maxSpeed = 100.0f;
    public float scrollTerm = 2.0f;
    public float stopTime = 3.0f;

    float countScroll;

    Line[] line;
    int index;

    float rowHeight;



    RectTransform cmpRct;



    void Awake()
    {
        cmpRct = GetComponent<RectTransform>();

        line = new Line[maxLine];
        rowHeight = PfLin.GetComponent<RectTransform>().sizeDelta.y;
    }

    void Update()
    {
        if (autoScroll) {
            countScroll += Time.deltaTime;

            if (scrollTerm <= countScroll) {
                countScroll = 0.0f;

                ScrollLine();
            }
        }


        for (int i = 0; i < line.Length; i++) {
            if (line[i].obj == null) continue;


            // The target y is (maxLine − 2 − row) × rowHeight. With maxLine 10 and rowHeight 20, a
            // new line at row 8 heads to 0, and after two scrolls it heads to 40.
            line[i].rct.anchoredPosition = Vector2.SmoothDamp(line[i].rct.anchoredPosition, new Vector2(0, (maxLine-2 - line[i].row) * rowHeight), ref line[i].vel, smoothTime, maxSpeed, Time.deltaTime);


            if (cmpRct.sizeDelta.y < line[i].rct.anchoredPosition.y) {
                Destroy(line[i].obj);
                line[i].obj = null;
            }
            if (cmpRct.sizeDelta.y - rowHeight < line[i].rct.anchoredPosition.y) {
                // Lines in the top rowHeight of the container are squashed by how much of them
                // still fits. For example, height 200 and y 190 give a y scale of 0.5.
                line[i].rct.localScale = new Vector3(1, Mathf.Max(0, (cmpRct.sizeDelta.y - line[i].rct.anchoredPosition.y)) / rowHeight, 1);
            }
        }
    }

    public void AddLine(string mes)
    {
        if (mes == string.Empty) {
            ScrollLine();
            return;
        }

        string[] str = mes.Split(new char[] { '\n' });

        for (int i = 0; i < str.Length; i++) {
            // When the ring wraps, the oldest line in that slot is destroyed to make room.
            if (line[index].obj != null) {
                Destroy(line[index].obj);
                line[index].obj = null;
            }

            line[index].obj = Instantiate(PfLin);
            line[index].obj.name = "Line_" + index.ToString("00");
            line[index].rct = line[index].obj.GetComponent<RectTransform>();
            line[index].obj.transform.parent = transform;
            line[index].rct.anchoredPosition = new Vector2(0.0f, -rowHeight);
            line[index].rct.localScale = Vector2.one;

            line[index].obj.GetComponent<Text>().text = str[i];
            // The line starts one row below the bottom; the ScrollLine call below lowers it and
            // every older line.
            line[index].row = maxLine-1;

            index = (index + 1) % line.Length;

            ScrollLine();
        }

        // This is set after the loop, overriding the 0 left by ScrollLine, so auto scrolling first
        // waits stopTime plus scrollTerm.
        countScroll = -stopTime;
    }

    public void ScrollLine()
    {
        for (int i = 0; i < line.Length; i++) {
            if (line[i].obj == null) continue;

            line[i].row--;
        }

        countScroll = 0.0f;
    }

    public void Reset()
    {
        if (line == null) return;    // the editor sends Reset before Awake
        for (int i = 0; i < line.Length; i++) {
            if (i < transform.childCount) {
                // Destroy takes effect after the frame, so child indices stay valid through this
                // loop.
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < line.Length; i++) {
            line[i].obj = null;
            line[i].row = 0;
        }
    }
}
