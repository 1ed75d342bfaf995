/*
 * Animates a trailing-dots loading label on the same object's Text: the text present at Awake is
 * kept as the base, and while the object is enabled a coroutine adds one dot per pauseTime and
 * then starts over. OnEnable restarts the coroutine and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour 
{
    Text loadingText;
    CustomYieldInstruction pauseWaitRealtime;
    YieldInstruction pauseWait;
    
    //текст загрузки
    private string startText = string.Empty;
    private string loadText = string.Empty;
    //время через которое отображается следующая точка, в секундах
    [Range(0.1f, 5)]
    public float pauseTime = 1;
    //true - надпись "подождите..." отображается
    private bool isLoading = false;
    //корутина
    Coroutine loadCoroutine;

    void Awake()
    {
        loadingText = GetComponent<Text>();
        if (loadingText)
        {
            startText = loadingText.text;
        }
    }

    private void OnEnable()
    {
        if (loadingText)
        {
            // The wait objects are rebuilt on each enable, so a changed pauseTime takes effect
            // from the next enable.
            pauseWaitRealtime = new WaitForSecondsRealtime(pauseTime);
            pauseWait = new WaitForSeconds(pauseTime);

            isLoading = true;
            if (loadCoroutine != null)
            {
                StopCoroutine(loadCoroutine);
            }
            loadCoroutine = StartCoroutine(LoadText());
        }
    }

    private void OnDisable()
    {
        //если исчез текст загрузки - останавливаем корутину
        if (isLoading)
        {
                StopCoroutine(loadCoroutine);
                loadCoroutine = null;
                isLoading = false;
        }
    }

    IEnumerator LoadText()
    {
        int dotNums = 0;
        loadText = startText;
        loadingText.text = loadText;
        //Ждём время pauseTime, увеличиваем количество точек и снова ждём pauseTime
        bool isTimeScaleZero = Time.timeScale == 0;
        while (isLoading)
        {
            if (isTimeScaleZero)
                yield return pauseWaitRealtime;
            else
                yield return pauseWait;
            dotNums++;
            // Ticks 1 to 3 show one, two and three dots; tick 4 shows the bare base text and
            // resets the count.
            if (dotNums <= 3)
                loadText += ".";
            else
            {
                loadText = startText;
                dotNums = 0;
            }
            loadingText.text = loadText;
        }
    }
}
