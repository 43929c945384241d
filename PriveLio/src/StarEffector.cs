/*
 * Each star snaps to full opacity, then fades to zero and back every 1.5 s, forever.
 */
using PriveLio;
using DG.Tweening;
using UnityEngine;

public class StarEffector : BMRecycler
{
    public tk2dSprite[] stars;

    public void Play()
    {
        for (int i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].DOFade(1f,0f);
            this.stars[i].DOFade(0f, 1.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
