/*
 * Singleton that runs one round: Initialize resets the score, selects the main canvas, finds the
 * scene objects and applies the saved graphics options. Update freezes Jit and the Hibana
 * particles while Root.Pouse is set, switches to the jump camera once the man passes z = -15, and
 * tracks the score from his position until Landing. Landing waits five seconds before requesting
 * the result canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainSceneManager : SingletonMonoBehaviour<MainSceneManager>
{
    public float Score { get; set; }

    public float Speed { get; set; }

    public bool ScoreSended { get; set; }

    public bool Started { get; set; }

    public Camera MainCam;

    public ManManager Man;

    public JitterMotion Jit;

    public ParticleSystem Hibana;

    public bool Jumpped;

    public bool Initialized;

    public bool Landed;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        Score = 0f;

        Speed = 0f;

        Started = false;

        CanvasManager.Ins.SetNextCanvas(Canvases.MainCanvas);

        Man = GameObject.Find("Man").GetComponent<ManManager>();

        MainCam = GameObject.Find("MainCam").GetComponent<Camera>();

        Initialized = true;

        Jit = GameObject.Find("Jit").GetComponent<JitterMotion>();
        Hibana = GameObject.Find("Hibana").GetComponent<ParticleSystem>();

        DoSetting();
    }

    public void DoSetting()
    {
        if (DataManager.saveData.Shadow)
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.Hard;
        }
        else
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.None;
        }

        if (DataManager.saveData.Grass)
        {
            GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance = 250;
        }
        else
        {
            GameObject.Find("Terrain").GetComponent<Terrain>().detailObjectDistance = 1;
        }
    }


    void Update()
    {
        // While paused, Update returns early, so no camera or score work happens; Hibana is
        // resumed below only if it was paused.
        if (Root.Ins.Pouse)
        {
            Jit.enabled = false;
            Hibana.Pause();
            return;
        }
        else
        {
            if (!Jit.enabled)
            {
                Jit.enabled = true;
            }
        }

        if (Jumpped)
        {
            Jit.enabled = false;
        }

        if (Hibana.isPaused)
        {
            Hibana.Play();
        }

        //着地演出を入れないと速度で慣性が掛かる
        if (Man.transform.position.z > -15 && !Jumpped)
        {
            Jumpped = true;
            SetJumpScene();
        }

        if (Jumpped)
        {
            //描画コスト削減の為 注意して使う
            GameObject.Find("Waku2").GetComponent<Image>().enabled = false;
            GameObject.Find("TargetPoint2").GetComponent<Image>().enabled = false;

            MainCam.transform.LookAt(Man.Bip01.transform.position);
            // The camera eases toward a point 5 above and 1 back in z from Bip01, covering about
            // deltaTime*2 of the remaining gap each frame.
            Vector3 Nextpos = Man.Bip01.transform.position;
            Nextpos.y += 5f;
            Nextpos.z -= 1;
            MainCam.transform.position = Vector3.Lerp(MainCam.transform.position, Nextpos, Time.deltaTime * 2);

            //着地時はスコアの暴走が酷くなるのでロック
            if (!Landed)
            {
                // The score is that point's z, that is Bip01's z minus 1: a Bip01 at z = 40.5
                // gives 39.5.
                Score = Nextpos.z;
            }
        }
    }

    public void SetJumpScene()
    {
        Man.Die();
    }

    public void Landing()
    {
        // Repeated calls do nothing, so only one Wait coroutine is started.
        if (Landed)
        {
            return;
        }
        //カメラ制御
        Jit.enabled = false;
        Landed = true;
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5f);
        // audio is this component's AudioSource; its volume drops as the result canvas is
        // requested.
        audio.volume = 0.1f;
        CanvasManager.Ins.SetNextCanvas(Canvases.ResultCanvas);
    }
}
