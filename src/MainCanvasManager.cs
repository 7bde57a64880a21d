/*
 * Drives the in-game HUD and the ready screen. Awake decides whether play waits paused behind the
 * ready panel; StartClick, a button handler, unpauses, starts the music and hands the man to
 * physics while Starter fades the ready elements out. Each frame Update copies
 * MainSceneManager.Score into ScoreText, and on the first frame Landed is true it fades the
 * setting button away. The pause lives in Root.Pouse, which MainSceneManager reads every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainCanvasManager : MonoBehaviour
{
    public Image SettingButton;
    public Text ScoreText;
    public Text SpeedText;
    public Image ReadyPanel;

    // Use this for initialization
    void Awake()
    {
        //ゲーム中の時間停止を解除
        SingletonMonoBehaviour<Root>.Ins.Pouse = false;

        // Resolved before the ReadyPanel check so Update can write the score and fade the setting
        // button even on the early-return path.
        ScoreText = transform.FindDeep("ScoreText").GetComponent<Text>();
        SettingButton = GameObject.Find("SettingButton").GetComponent<Image>();

        //ここのCanvas
        if (!GameObject.Find("ReadyPanel"))
        {
            //メインシーン用のCanvasが無かった
            SingletonMonoBehaviour<MainSceneManager>.Ins.Started = true;
            return;
        }

        ReadyPanel = transform.FindDeep("ReadyPanel").GetComponent<Image>();

        //スタート処理
        if (SingletonMonoBehaviour<MainSceneManager>.Ins.Started)
        {
            ReadyPanel.gameObject.SetActive(false);
            SingletonMonoBehaviour<Root>.Ins.Pouse = false;
        }
        else
        {
            SingletonMonoBehaviour<Root>.Ins.Pouse = true;
        }
    }

    public float score { get; set; }

    public bool SettingButtonDeleted;

    private IntervalSystem is1 = new IntervalSystem(0f, 1.0f);

    // Update is called once per frame
    void Update()
    {
        if (SingletonMonoBehaviour<MainSceneManager>.Ins)
        {
            // Format "00.00" pads to two integer digits, so a score of 3.5 reads "03.50 m".
            ScoreText.text = SingletonMonoBehaviour<MainSceneManager>.Ins.Score.ToString("00.00") + " m";
        }

        // SettingButtonDeleted makes this run once; the IgnoreRaycast component is added before
        // the fade starts.
        if (SingletonMonoBehaviour<MainSceneManager>.Ins.Landed && !SettingButtonDeleted)
        {
            SettingButton.gameObject.AddComponent<IgnoreRaycast>();
            SettingButtonDeleted = true;
            StartCoroutine(DeleteSetting());
        }
    }

    IEnumerator DeleteSetting()
    {
        float lerp = 0f;
        while (true)
        {
            // Each frame alpha moves a growing fraction lerp of the way to 0, so the fade speeds
            // up; once lerp reaches 1 Mathf.Lerp returns 0 and the loop ends, after about one
            // second.
            lerp += Time.deltaTime * 1f;
            Color c = SettingButton.color;
            c.a = Mathf.Lerp(c.a, 0f, lerp);
            SettingButton.color = c;

            if (lerp >= 1.0f) break;
            yield return 0;
        }
    }

    public void setScore(float value)
    {
    }

    public void StartClick()
    {
        SingletonMonoBehaviour<MainSceneManager>.Ins.Started = true;
        StartCoroutine(Starter());
        SingletonMonoBehaviour<Root>.Ins.Pouse = false;
        SingletonMonoBehaviour<MainSceneManager>.Ins.audio.Play();

        // Turning kinematic off lets the physics engine move the man's body from here on.
        SingletonMonoBehaviour<MainSceneManager>.Ins.Man.rigidbody.isKinematic = false;
    }

    //ボタンタップを捨てる用のオブジェクトを配置 ゲーム開始時に削除する
    public void AddIgnoreRaycast()
    {
        List<Text> listT = new List<Text>();
        listT.Add(transform.FindDeep("TextA").GetComponent<Text>());
        listT.Add(transform.FindDeep("TextB").GetComponent<Text>());
        listT.Add(transform.FindDeep("TextC").GetComponent<Text>());

        List<Image> listI = new List<Image>();
        listI.Add(transform.FindDeep("StartButton").GetComponent<Image>());
        listI.Add(transform.FindDeep("ReadyPanel").GetComponent<Image>());

        foreach (Text item in listT)
        {
            item.gameObject.AddComponent<IgnoreRaycast>();
        }

        foreach (Image item in listI)
        {
            item.gameObject.AddComponent<IgnoreRaycast>();
        }
    }

    IEnumerator Starter()
    {
        // IgnoreRaycast goes on first so the fading start button and panel take no further taps.
        AddIgnoreRaycast();

        List<Text> listT = new List<Text>();
        listT.Add(transform.FindDeep("TextA").GetComponent<Text>());
        listT.Add(transform.FindDeep("TextB").GetComponent<Text>());
        listT.Add(transform.FindDeep("TextC").GetComponent<Text>());

        List<Image> listI = new List<Image>();
        listI.Add(transform.FindDeep("StartButton").GetComponent<Image>());
        listI.Add(transform.FindDeep("ReadyPanel").GetComponent<Image>());

        float lerp = 0f;
        while (true)
        {
            lerp += Time.deltaTime * 1f;
            foreach (Text item in listT)
            {
                var c = item.color;
                c.a = Mathf.Lerp(c.a, 0, lerp);
                item.color = c;
            }
            foreach (Image item in listI)
            {
                var c = item.color;
                c.a = Mathf.Lerp(c.a, 0, lerp);
                item.color = c;
            }

            // Break only after the frame that used lerp of 1 or more, so every element ends at
            // alpha 0 before the panel is deactivated.
            if (lerp >= 1.0f) break;
            yield return 0;
        }
        ReadyPanel.gameObject.SetActive(false);
    }
}
