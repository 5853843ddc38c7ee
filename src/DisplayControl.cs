/*
 * Blinks a list of GameObjects on and off a set number of times, then removes this component and
 * runs a callback. PlayTwinkle sets the timing and first shows every model. After that, each
 * Update adds the frame time and flips every model's active state whenever half a period has
 * passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayControl : MonoBehaviour
{
    System.Action CallBack;
    Transform[] Childs;
    int Times;
    int TimesCount;
    float Frequency;
    float FrequencyCount;
    bool isPlaying;
    List<GameObject> TotalModels;
    void Update()
    {
        _TwinkleUpdate();
    }

    public void PlayTwinkle(float frequency, int times, System.Action callback, List<GameObject> Models)
    {
        // Each blink is two toggles, each lasting half the given period. For example, frequency
        // 0.4 and times 3 give six toggles 0.2 seconds apart, so the models end up active.
        Frequency = frequency / 2f;
        FrequencyCount = 0;
        Times = times * 2;
        TimesCount = 0;
        isPlaying = true;
        CallBack = callback;
        TotalModels = Models;
        for (int i = 0; i < TotalModels.Count; i++)
        {
            TotalModels[i].SetActive(true);
        }
        // Childs is filled here, but the toggling only acts on the Models list passed in.
        Childs = GetComponentsInChildren<Transform>();
    }

    void _TwinkleUpdate()
    {
        if (isPlaying)
        {
            FrequencyCount += Time.deltaTime;
            if (FrequencyCount >= Frequency)
            {
                FrequencyCount = 0;
                TimesCount++;
                for (int i = 0; i < TotalModels.Count; i++)
                {
                    TotalModels[i].SetActive(!TotalModels[i].activeSelf);
                }
                if (TimesCount >= Times)
                {
                    isPlaying = false;
                }
            }
        }
        else
        {
            // This component removes itself after finishing and then runs the callback once. Since
            // it begins with isPlaying false, a PlayTwinkle call must come first.
            Destroy(this);
            if (CallBack != null)
            {
                CallBack();
            }
        }
    }
}
