/*
 * Keeps a single performance checker alive and lowers the physics rate when the game runs slowly.
 * Instance finds an existing checker or creates one. Start loads the saved grade, applies it, and
 * starts a loop that counts frames between checks, raising and saving the grade each time too few
 * frames were rendered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerfomanceChecker : MonoBehaviour
{
    private static PerfomanceChecker instance;

    public static PerfomanceChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PerfomanceChecker>();

                if (instance == null)
                {
                    instance = new GameObject("PerfomanceChecker").AddComponent<PerfomanceChecker>();
                }
            }
            return instance;
        }
    }

    public static int PerfomanceGrade
    {
        get
        {
            return Instance.perfomanceGrade;
        }
    }

    public bool isLowFps;
    public bool isVeryLowFps;

    [SerializeField]
    int perfomanceGrade;

    private void Start()
    {
        transform.parent = null;
        Application.targetFrameRate = 200;
        perfomanceGrade = PlayerPrefs.GetInt("PerfomanceGrade", 0);
        UpdatePerfomanceGrade();
        StartCoroutine(CheckPerfomanceGrade());
    }

    IEnumerator CheckPerfomanceGrade()
    {
        yield return new WaitForSeconds(3);
        float frames = Time.frameCount;
        // Starting 10000 frames back makes the first difference far above 290, so the first pass
        // never raises the grade.
        float lastFramesCount = Time.frameCount - 10000;
        while (true)
        {
            frames = Time.frameCount;
            if (frames - lastFramesCount < 290)
            {
                Debug.Log((frames - lastFramesCount).ToString() + " frames per 10 seconds");
                perfomanceGrade++;
                PlayerPrefs.SetInt("PerfomanceGrade", perfomanceGrade);
                UpdatePerfomanceGrade();
                yield return new WaitForSeconds(3);
            }
            lastFramesCount = Time.frameCount;
            yield return new WaitForSeconds(10);
        }


    }

    void UpdatePerfomanceGrade()
    {
        // Each case from 0 up to the grade is applied in turn, so the last matching one wins:
        // grade 0 gives 0.02, and any grade of 1 or more ends at 0.03.
        for (int i = 0; i <= perfomanceGrade; i++)
        {
            switch (i)
            {
                case 0:
                    Time.fixedDeltaTime = 0.02f;
                    break;
                case 1:
                    Time.fixedDeltaTime = 0.03f;
                    break;
            }
        }
    }
}
